/*
 * Combines a XAML-defined CustomEntry, Label and bottom BoxView into one labelled input field. The
 * label floats up and shrinks when an empty field gains focus or the label is tapped, and drops
 * back when the field loses focus while still empty. Each bindable property stores a value, and
 * its static change handler copies that value onto an inner view, either directly or through the
 * matching CLR setter. Text is kept in step by listening to PropertyChanged on both the visible
 * entry and a second Entry held in a field. The constructor runs InitializeComponent first because
 * every later step uses the XAML-generated fields.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TALDARENEntry : ContentView
    {
        /// <summary>
        /// Used as the registered name of ReturnKeyTypeProperty, so it must match the ReturnKeyType
        /// property name.
        /// </summary>
        public const string ReturnKeyPropertyName = "ReturnKeyType";

        /// <summary>
        /// Stored by ReturnKeyType, whose default is Done; nothing in this class reads the stored
        /// value.
        /// </summary>
        public enum ReturnKeyTypes
        {
            Default,
            Go,
            Google,
            Join,
            Next,
            Route,
            Search,
            Send,
            Yahoo,
            Done,
            EmergencyCall,
            Continue,
        }

        /// <summary>
        /// A separate Entry created in the constructor and not added to any layout here;
        /// HandleTextChanged writes Text into it, and its PropertyChanged feeds back into Text.
        /// </summary>
        protected Entry entry;
        #region constructor
        public TALDARENEntry()
        {
            // Configure component
            this.InitializeComponent();

            // Bind to View Model (hack because markup cant use code defined commands...
            TALDARENEntryContainer.BindingContext = this;

            // Bind to View Model (for internal use)
            _Entry.BindingContext = this;

            // Environment Configuration
            entry = new Entry();
            // Both subscriptions share one handler, so text typed into the visible entry and text
            // pushed into the field entry both end up in Text.
            entry.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EntryPropertyChanged);
            Entry.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EntryPropertyChanged);

            //Set the default command
            Command = TransitionCommand;

            //Set Tap Events
            var labelTap = new TapGestureRecognizer();
            labelTap.Tapped += Label_Tapped;
            _Label.GestureRecognizers.Add(labelTap);

            // These handlers drive the floating-label animation, so they only work once
            // InitializeComponent has created _Label.
            Entry.Focused += Entry_Focused;
            Entry.Unfocused += Entry_Unfocused;
        }
        #endregion

        //Events
        public event EventHandler Completed;
        #region commands 
        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Does nothing for a null command, and only runs the command when CanExecute(null) returns
        /// true.
        /// </summary>
        public static void Execute(ICommand command)
        {
            if (command == null)
                return;

            if (command.CanExecute(null))
                command.Execute(null);
        }
        #endregion
        #region BindableProperties
        public ReturnKeyTypes ReturnKeyType
        {
            get
            {
                return (ReturnKeyTypes)GetValue(ReturnKeyTypeProperty);
            }
            set
            {
                SetValue(ReturnKeyTypeProperty, value);
            }
        }
        public ReturnType ReturnType
        {
            get { return (ReturnType)GetValue(ReturnTypeProperty); }
            set { SetValue(ReturnTypeProperty, value); }
        }
        #endregion

        #region methods

        /// <summary>
        /// Raises Completed with null event args; when there are no subscribers nothing happens.
        /// </summary>
        public void InvokeCompleted()
        {
            if (Completed != null)
                Completed(this, null);
        }


        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        #endregion

        #region accessors
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }
        /// <summary>
        /// Copies the new value into the field entry; a null value stays null through the ?. call.
        /// The round trip ends on its own: typing "a" sets Text to "a", this writes "a" into entry,
        /// entry reports a Text change, and Text is set to "a" again, which is unchanged and fires
        /// no further callback.
        /// </summary>
        static void HandleTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TALDARENEntry)bindable;
            control.entry.Text = newValue?.ToString();
        }
        /// <summary>
        /// Reacts only to "Text" changes and casts sender to Entry. It then raises PropertyChanged
        /// for Text explicitly, so listeners are notified even when SetValue found the value
        /// unchanged.
        /// </summary>
        void EntryPropertyChanged(object sender,
                                           System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Text")
            {
                Text = ((Entry)sender).Text;
                OnPropertyChanged(nameof(Text));
            }
        }
        /// <summary>
        /// Bindings call SetValue and skip this setter, so the static change handler repeats the
        /// write to the inner entry; the same pattern applies to the other styled properties.
        /// </summary>
        public bool IsPassword
        {
            get
            {
                return (bool)GetValue(IsPasswordProperty);
            }
            set
            {
                SetValue(IsPasswordProperty, value);
                Entry.IsPassword = value;
            }
        }

        public string LabelText
        {
            get
            {
                return (string)GetValue(LabelTextProperty);
            }
            set
            {
                SetValue(LabelTextProperty, value);
                Label.Text = value;
            }
        }

        public Color InputColor
        {
            get
            {
                return (Color)GetValue(InputColorProperty);
            }
            set
            {
                SetValue(InputColorProperty, value);
            }
        }

        public Color LabelColor
        {
            get
            {
                return (Color)GetValue(LabelColorProperty);
            }
            set
            {
                SetValue(LabelColorProperty, value);
            }
        }
        public double LabelFontSize
        {
            get
            {
                return (double)GetValue(LabelFontSizeProperty);
            }
            set
            {
                SetValue(LabelFontSizeProperty, value);
                Label.FontSize = value;
            }
        }

        /// <summary>
        /// Hides the inherited Height, so reading it on this type returns the stored value (default
        /// 0), not the laid-out height; only the inner entry's HeightRequest is changed.
        /// </summary>
        public double Height
        {
            get
            {
                return (double)GetValue(HeightProperty);
            }
            set
            {
                SetValue(HeightProperty, value);
                Entry.HeightRequest = value;
            }
        }
        /// <summary>
        /// Applies one width to both the inner entry and the bottom border so the underline matches
        /// the input.
        /// </summary>
        public double Width
        {
            get
            {
                return (double)GetValue(WidthProperty);
            }
            set
            {
                SetValue(WidthProperty, value);
                Entry.WidthRequest = value;
                BottomBorder.WidthRequest = value;
            }
        }

        /// <summary>
        /// Hides the inherited BackgroundColor and paints only the inner entry; the default is
        /// Black.
        /// </summary>
        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set
            {
                SetValue(BackgroundColorProperty, value);
                Entry.BackgroundColor = value;
            }
        }
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set
            {
                SetValue(BorderColorProperty, value);
                BottomBorder.BackgroundColor = value;
            }
        }
        /// <summary>
        /// The setters swap the backing field, but event subscriptions made in the constructor stay
        /// on the view that was there at construction.
        /// </summary>
        public CustomEntry Entry
        {
            get { return _Entry; }
            set { _Entry = value; }
        }
        public Label Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public BoxView BottomBorder
        {
            get { return _BottomBorder; }
            set { _BottomBorder = value; }
        }
        public Keyboard Keyboard
        {
            get { return _Entry.Keyboard; }
            set { _Entry.Keyboard = value; }
        }
        /// <summary>
        /// Forwards subscriptions straight to the inner entry's TextChanged event.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged
        {
            add { _Entry.TextChanged += value; }
            remove { _Entry.TextChanged -= value; }
        }
        #endregion

        /// <summary>
        /// Builds a new Command on every read; running it raises Completed.
        /// </summary>
        private ICommand TransitionCommand
        {
            get
            {
                return new Command(async () =>
                {
                    InvokeCompleted();

                });
            }
        }

        #region events
        /// <summary>
        /// Floats the label only when the text is null or whitespace. The label's translation
        /// animates to its layout X minus 10 and Y minus 30 over 150 ms, then it scales to 0.7; for
        /// a label at X 0 and Y 20, the translation becomes (-10, -10).
        /// </summary>
        public void Entry_Focused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_Entry.Text))
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await _Label.TranslateTo(_Label.X - 10, _Label.Y - 30, 150);
                    await _Label.ScaleTo(.7, 150);
                });

            }
        }
        /// <summary>
        /// Uses IsNullOrEmpty, unlike the focus handler, so whitespace-only text leaves the label
        /// floated after focus is lost. Otherwise the translation goes to X and Y minus 5, and the
        /// scale returns to 1.
        /// </summary>
        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(_Entry.Text))
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await _Label.TranslateTo(_Label.X, _Label.Y - 5, 150);
                    await _Label.ScaleTo(1, 150);
                });
            }
        }
        /// <summary>
        /// The translate is not awaited, so it runs alongside the scale. When Focus succeeds it
        /// raises Focused, which re-runs the float animation because the text is still empty.
        /// </summary>
        private void Label_Tapped(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_Entry.Text))
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    _Label.TranslateTo(_Label.X - 10, _Label.Y - 30, 150);
                    await _Label.ScaleTo(.7, 150);
                    _Entry.Focus();
                });
            }
        }
        #endregion

        #region statics
        /// <summary>
        /// Defaults: label text "Label", black label, 14-point label font.
        /// </summary>
        public static readonly BindableProperty LabelTextProperty =
            BindableProperty.Create(nameof(LabelText), typeof(string), typeof(TALDARENEntry), "Label", BindingMode.OneWay, null, LabelTextChangedHandler);
        public static readonly BindableProperty LabelColorProperty =
            BindableProperty.Create(nameof(LabelColor), typeof(Color), typeof(TALDARENEntry), Color.Black, BindingMode.OneWay, null, LabelColorChangedHandler);
        public static readonly BindableProperty LabelFontSizeProperty =
            BindableProperty.Create(nameof(LabelFontSize), typeof(double), typeof(TALDARENEntry), 14.0, BindingMode.OneWay, null, LabelFontSizeChangedHandler);

        /// <summary>
        /// Height and Width default to 0 and route through their CLR setters, which apply the
        /// request sizes.
        /// </summary>
        public static readonly BindableProperty HeightProperty =
            BindableProperty.Create(nameof(Height), typeof(double), typeof(TALDARENEntry), 0.0, BindingMode.OneWay, null, HeightChangedHandler);
        public static readonly BindableProperty WidthProperty =
            BindableProperty.Create(nameof(Width), typeof(double), typeof(TALDARENEntry), 0.0, BindingMode.OneWay, null, WidthChangedHandler);
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(TALDARENEntry), Color.Black, BindingMode.OneWay, null, BackgroundColorChangedHandler);
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(TALDARENEntry), Color.FromHex("#B1B1B1"), BindingMode.OneWay, null, BorderColorChangedHandler);
        public static readonly BindableProperty InputColorProperty =
            BindableProperty.Create(nameof(InputColor), typeof(Color), typeof(TALDARENEntry), Color.Black, BindingMode.OneWay, null,
                InputColorChangedHandler);
        public static readonly BindableProperty IsPasswordProperty =
            BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(TALDARENEntry), false, BindingMode.OneWay, null, IsPasswordChangedHandler);

        public static void IsPasswordChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TALDARENEntry)bindable;
            control.Entry.IsPassword = (bool)newValue;
        }
        public static void LabelTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TALDARENEntry)bindable;
            control.Label.Text = (string)newValue;
        }
        public static void LabelFontSizeChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TALDARENEntry)bindable;
            control.Label.FontSize = (double)newValue;
        }
        /// <summary>
        /// Sets the CLR property so its setter updates HeightRequest; that setter's SetValue sees
        /// an equal value, so this handler is not re-entered.
        /// </summary>
        public static void HeightChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TALDARENEntry)bindable;
            control.Height = (double)newValue;
        }
        public static void WidthChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TALDARENEntry)bindable;
            control.Width = (double)newValue;
        }
        public static void BackgroundColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TALDARENEntry)bindable;
            control.Entry.BackgroundColor = (Color)newValue;
        }
        /// <summary>
        /// Goes through the BorderColor setter, which paints the bottom border.
        /// </summary>
        public static void BorderColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TALDARENEntry)bindable;
            control.BorderColor = (Color)newValue;
        }
        public static void LabelColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TALDARENEntry)bindable;
            control.Label.TextColor = (Color)newValue;
        }
        public static void InputColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TALDARENEntry)bindable;
            control.Entry.TextColor = (Color)newValue;
        }
        /// <summary>
        /// Each value assigned to this property is cast to a handler and subscribed to the inner
        /// entry's TextChanged through the TextChanged event accessor.
        /// </summary>
        public static readonly BindableProperty TextChangedProperty = BindableProperty.Create(
            propertyName: "TextChanged",
            returnType: typeof(EventHandler<TextChangedEventArgs>),
            declaringType: typeof(TALDARENEntry),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: TextChangedHandler);
        public static void TextChangedHandler(BindableObject bindable, Object oldValue, Object newValue)
        {
            var control = (TALDARENEntry)bindable;
            control.TextChanged += (EventHandler<TextChangedEventArgs>)newValue;
        }
        /// <summary>
        /// refers to the entry on the entry control not the entire control
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: nameof(Text),
            returnType: typeof(string),
            declaringType: typeof(TALDARENEntry),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: HandleTextChanged);
        /// <summary>
        /// Has no change handler, so setting ReturnType only stores the value; the default is Done.
        /// </summary>
        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(
            propertyName: "ReturnType",
            returnType: typeof(ReturnType),
            declaringType: typeof(CustomEntry),
            defaultValue: ReturnType.Done,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ReturnKeyTypeProperty = BindableProperty.Create(
            propertyName: ReturnKeyPropertyName,
            returnType: typeof(ReturnKeyTypes),
            declaringType: typeof(TALDARENEntry),
            defaultValue: ReturnKeyTypes.Done,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Defaults to null, but the constructor assigns TransitionCommand right after
        /// InitializeComponent.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            propertyName: nameof(Command),
            returnType: typeof(ICommand),
            declaringType: typeof(TALDARENEntry),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);
        #endregion
    }
}
