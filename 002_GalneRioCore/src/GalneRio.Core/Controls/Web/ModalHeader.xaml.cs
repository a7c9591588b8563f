/*
 * Header view with a title label and a back button. The title reaches lblGenericPageTitle both
 * from the property setter and from the bindable property's change callback, so bindings that skip
 * the setter still update the label. Back pops the current page unless DisableBackButtonNavigation
 * is true. BackButtonClicked is raised in both cases.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalHeader : ContentView
    {
        public static readonly BindableProperty TitleProperty =
           BindableProperty.Create(propertyName: nameof(Title),
                                    returnType: typeof(string),
                                    declaringType: typeof(ModalHeader),
                                    defaultValue: "Label",
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: TextChangedHandler);

        private bool _disableBackButtonNavigation = false;

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set
            {
                SetValue(TitleProperty, value);
                lblGenericPageTitle.Text = value;
            }
        }

        public bool DisableBackButtonNavigation
        {
			get => _disableBackButtonNavigation;
			set => _disableBackButtonNavigation = value;
        }

        public event EventHandler BackButtonClicked;

        public ModalHeader()
        {
            InitializeComponent();
        }

        public virtual void Back_Clicked(object sender, EventArgs e)
        {
            if(DisableBackButtonNavigation == false)
            {
                // PopAsync is not awaited, so BackButtonClicked below fires before the pop has
                // finished.
                Navigation.PopAsync();
            }
            BackButtonClicked?.Invoke(this, e);
        }

        /// <summary>
        /// Runs on every Title change, including those made by bindings that never call the CLR
        /// setter.
        /// </summary>
        private static void TextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            ModalHeader txt = (ModalHeader)bindable;
            txt.lblGenericPageTitle.Text = (string)newValue;
        }
    }
}
