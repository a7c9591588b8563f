/*
 * A labelled text-entry control that wraps an inner entry, a caption label, a bordered frame, a
 * clear button and a helper icon and message, all reached through generated fields. Bindable
 * properties push their values onto those inner views through static change callbacks. The Text
 * property is kept in step with the inner entry in both directions. While the inner entry has
 * focus, Entry_TextChanged is subscribed and reshapes typed text according to Type: phone input
 * gets separator characters inserted at fixed positions, and other types are cut to MaxLength.
 * Focus and unfocus recolor the label and border, and a non-empty error message switches both to
 * the error color.
 */
using System;
using System.Collections.Generic;
using GalneRio.Core.Behaviors;
using GalneRio.Core.Resources;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TALDARENFormEntry : ContentView
    {
        #region Properties
        /// <summary>
        /// Two-way, so typing in the inner entry flows back to a bound source through
        /// Entry_TextChanged, and a value set from outside reaches the inner entry through
        /// TextChangedHandler, with null turned into an empty string.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(TALDARENFormEntry), "", BindingMode.TwoWay, null, TextChangedHandler, null, null, null);
        public static readonly BindableProperty LabelTextProperty = BindableProperty.Create("LabelText", typeof(string), typeof(TALDARENFormEntry), "", BindingMode.OneWay, null, LabelTextChangedHandler, null, null, null);
        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create("PlaceholderText", typeof(string), typeof(TALDARENFormEntry), "", BindingMode.OneWay, null, PlaceholderTextChangedHandler, null, null, null);
        public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Create("PlaceholderColor", typeof(Color), typeof(TALDARENFormEntry), Color.Default, BindingMode.OneWay, null, PlaceholderColorChangedHandler, null, null, null);
        /// <summary>
        /// Zero means no limit. Only Entry_TextChanged reads this value; it is not passed to the
        /// inner entry.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create("MaxLength", typeof(int), typeof(TALDARENFormEntry), 0, BindingMode.OneWay, null, null, null, null, null);
        /// <summary>
        /// Has no change callback, so setting it does not reach the inner entry; PlaceholderText is
        /// the property that sets the inner entry's placeholder.
        /// </summary>
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(TALDARENFormEntry), null, BindingMode.OneWay, null, null, null, null, null);
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }
        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }
        public Color PlaceholderColor
        {
            get { return (Color)GetValue(PlaceholderColorProperty); }
            set { SetValue(PlaceholderColorProperty, value); }
        }
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }
        /// <summary>
        /// Computed from the platform on every read: false on UWP and iOS, true elsewhere. It
        /// decides whether the clear button gets its tap gesture in the constructor and whether it
        /// is ever made visible.
        /// </summary>
        public bool ShowCancelButton
        {
            get
            {
                if (Device.RuntimePlatform.Equals(Device.UWP)
                    || Device.RuntimePlatform.Equals(Device.iOS))
                {
                    return false;
                }
                return true;
            }
        }
        public static readonly BindableProperty LabelFontSizeProperty = BindableProperty.Create("LabelFontSize", typeof(double), typeof(TALDARENFormEntry), 14.0, BindingMode.OneWay, null, LabelFontSizeChangedHandler, null, null, null);
        public static readonly BindableProperty LabelColorProperty = BindableProperty.Create("LabelColor", typeof(Color), typeof(TALDARENFormEntry), Color.FromHex("#9a9a9a"), BindingMode.OneWay, null, LabelColorChangedHandler, null, null, null);
        /// <summary>
        /// Registered under the name ShowErrorMessage, while the CLR wrapper is ErrorMessage. Any
        /// non-empty value shows the helper icon and message and switches to the error color.
        /// </summary>
        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create("ShowErrorMessage", typeof(string), typeof(TALDARENFormEntry), "", BindingMode.OneWay, null, ErrorMessageChangedHandler, null, null, null);
        public static readonly BindableProperty FocusColorProperty = BindableProperty.Create("FocusColor", typeof(Color), typeof(TALDARENFormEntry), Color.FromHex("#0095D0"), BindingMode.OneWay, null, FocusColorChangedHandler, null, null, null);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(TALDARENFormEntry), Color.FromHex("#B1B1B1"), BindingMode.OneWay, null, BorderColorChangedHandler, null, null, null);
        public static readonly BindableProperty InputHeightRequestProperty = BindableProperty.Create("InputHeightRequest", typeof(int), typeof(TALDARENFormEntry), 0, BindingMode.OneWay, null, InputHeightRequestChangedHandler, null, null, null);
        public static readonly BindableProperty InputColorProperty = BindableProperty.Create("InputColor", typeof(Color), typeof(TALDARENFormEntry), Color.Black, BindingMode.OneWay, null, InputColorChangedHandler, null, null, null);
        /// <summary>
        /// Its change callback picks the keyboard, and Entry_TextChanged branches on it to choose a
        /// masking rule.
        /// </summary>
        public static readonly BindableProperty TypeProperty = BindableProperty.Create("Type", typeof(TALDARENFormEntryType), typeof(TALDARENFormEntry), TALDARENFormEntryType.General, BindingMode.OneWay, null, TypeChangedHandler);
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create("IsPassword", typeof(bool), typeof(TALDARENFormEntry), false, BindingMode.OneWay, null, IsPasswordChangedHandler, null, null, null);
        public Color FocusColor
        {
            get { return (Color)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set
            {
                SetValue(BorderColorProperty, value);
                // On iOS the frame border stays transparent whatever color is stored; the stored
                // value is still kept for restoring after focus or error.
                EntryBorder.BorderColor = Device.RuntimePlatform == Device.iOS ? Color.Transparent : value;
            }
        }
        public Color LabelColor
        {
            get { return (Color)GetValue(LabelColorProperty); }
            set 
            { 
                SetValue(LabelColorProperty, value);
                Label.TextColor = value;
            }
        }
        /// <summary>
        /// Exposes the generated inner entry. Replacing it does not move the Focused and Unfocused
        /// handlers attached in the constructor, which stay on the entry that was in place then.
        /// </summary>
        public CustomEntry Entry
        {
            get { return _Entry; }
            set { this._Entry = value; }
        }
        public Label Label 
        {
            get { return _Label; }
            set
            {
                _Label = value;
            }
        }
        public Frame EntryBorder 
        {
            get { return _EntryBorder; }
            set
            {
                _EntryBorder = value;
            }
        }
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }
        public double LabelFontSize 
        {
            get { return (double)GetValue(LabelFontSizeProperty); }
            set 
            { 
                SetValue(LabelFontSizeProperty, value);
                Label.FontSize = value;
            }
        }
        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }
        public bool IsPassword
        {
            get { return (bool)GetValue(IsPasswordProperty); }
            set
            {
                SetValue(IsPasswordProperty, value);
                Entry.IsPassword = value;
            }
        }
        public static readonly BindableProperty HeightProperty = BindableProperty.Create("Height", typeof(double), typeof(TALDARENFormEntry), 0.0, BindingMode.OneWay, null, HeightChangedHandler, null, null, null);
        public static readonly BindableProperty WidthProperty = BindableProperty.Create("Width", typeof(double), typeof(TALDARENFormEntry), 0.0, BindingMode.OneWay, null, WidthChangedHandler, null, null, null);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(TALDARENFormEntry), Color.Black, BindingMode.OneWay, null, BackgroundColorChangedHandler, null, null, null);
        /// <summary>
        /// The setter both stores the value and applies it as the inner entry's HeightRequest;
        /// HeightChangedHandler calls back into this setter, so bound values reach the entry too.
        /// </summary>
        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set 
            { 
                SetValue(HeightProperty, value);
                Entry.HeightRequest = value;
            }
        }
        /// <summary>
        /// Applies the width to both the inner entry and its surrounding frame so the border
        /// matches the input.
        /// </summary>
        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set
            {
                SetValue(WidthProperty, value);
                Entry.WidthRequest = value;
                EntryBorder.WidthRequest = value;
            }
        }
        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set
            {
                SetValue(BackgroundColorProperty, value);
                Entry.BackgroundColor = value;
            }
        }
        public TALDARENFormEntryType Type
        {
            get { return (TALDARENFormEntryType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }
        /// <summary>
        /// Not stored in a bindable property; it reads and writes the inner entry directly, and
        /// TypeChangedHandler overwrites it whenever Type changes.
        /// </summary>
        public Keyboard Keyboard
        {
            get { return _Entry.Keyboard; }
            set { _Entry.Keyboard = value; }
        }
        public Label HelperIcon
        {
            get
            {
                return _HelperIcon;
            }
        }
        public Label HelperMessage
        {
            get
            {
                return _HelperMessage;
            }
        }
        #endregion

        /// <summary>
        /// Maps an index in the phone mask to the literal character that must sit there. With the
        /// mask below it holds 0 '(', 4 ')', 5 ' ' and 9 '-'.
        /// </summary>
        private IDictionary<int, char> _positions;
        private TALDARENFormEntryType _type;
        private string _phoneMask = "(XXX) XXX-XXXX";
        private string _loanNumberMask = "XXXXXXXXXX";
        private string _ZipMask = "XXXXX-XXXX";
        /// <summary>
        /// Last phone text that passed masking; restored when a non-digit is typed.
        /// </summary>
        private string _prevValue = string.Empty;

        #region PUBLIC METHODS 
        /// <summary>
        /// Wires up the generated child views, then sets the border padding, the focus handlers,
        /// the clear button and the mask positions.
        /// </summary>
        public TALDARENFormEntry()
        {
            InitializeComponent();

            // iOS gets no padding and a transparent border; other platforms get a 1-unit padding
            // so the frame's border color shows around the entry.
            EntryBorder.Padding = Device.RuntimePlatform == Device.iOS ? 0 : (Thickness)1;
            EntryBorder.BorderColor = Device.RuntimePlatform == Device.iOS ? Color.Transparent : BorderColor;

            Entry.Focused += Entry_Focused;
            Entry.Unfocused += Entry_Unfocused; 
            if (ShowCancelButton)
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                // Clearing the text triggers Entry_TextChanged, which hides the clear button again
                // because the text is empty.
                tapGestureRecognizer.Command = new Command(() =>
                {
                    // Runs on the main thread because it changes the text and focus of a native
                    // control.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _Entry.Text = "";
                        _Entry.Focus();
                    });
                });
                this._Cancel.GestureRecognizers.Add(tapGestureRecognizer);
            }
            // Must run before any phone masking, since Entry_TextChanged returns early while
            // _positions is null.
            SetPositions();
        }
        #endregion

        #region EVENTS
        /// <summary>
        /// Subscribers attach directly to the inner entry, so they see raw keystrokes, including
        /// the intermediate texts produced while masking.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged
        {
            add { _Entry.TextChanged += value; }
            remove { _Entry.TextChanged -= value; }
        }

        /// <summary>
        /// Subscribed only between focus and unfocus, so programmatic changes to the inner entry
        /// while it is unfocused neither get masked nor flow back into Text. Setting entryMask.Text
        /// inside a branch raises TextChanged again and re-enters this method; each pass must reach
        /// a stable text for the re-entry to stop.
        /// </summary>
        public void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Xamarin.Forms.Entry)sender;
            var Text = entry.Text;

            var match = Regex.Match(Text, @"^[0-9-]*$");

            // Copies typed text into the bindable Text. TextChangedHandler then writes the same
            // string back to the entry, which raises no further event because the value is
            // unchanged.
            if (this.Text != Text)
            {
                this.Text = Text;
                if (String.IsNullOrEmpty(this.Text))
                {
                    _Cancel.IsVisible = false;
                }
                else
                {
                    if (ShowCancelButton)
                        _Cancel.IsVisible = true;
                }
            }

            // Phone branch: keeps the text within the mask length, rejects non-digits, and inserts
            // separators where the mask has them.
            if (Type == TALDARENFormEntryType.Phone)
            {
                Entry entryMask = sender as Entry;

                var textMask = entryMask.Text;

                if (string.IsNullOrWhiteSpace(textMask) || _positions == null)
                    return;

                // One character too many is dropped and the method returns; the assignment
                // re-enters with the shortened text, which is masked on that pass.
                if (textMask.Length > _phoneMask.Length)
                {
                    entryMask.Text = textMask.Remove(textMask.Length - 1);
                    return;
                }

                // Strips the mask's own separators so only the user's characters are checked for
                // digits.
                var txtNoMask = textMask.Replace(")", "").Replace("(", "").Replace("-", "").Replace(" ", "");
                int.TryParse(txtNoMask, out var digit);
                var match2 = Regex.Match(txtNoMask, @"^[0-9]*$");
                // Any other character restores the previous accepted value rather than deleting
                // just the bad character.
                if (match2.Success == false)
                {
                    entryMask.Text = _prevValue;
                    return;
                }

                // Inserts a missing separator wherever the text already reaches that index. Typing
                // 1234 and taking positions 0, 4, 5, 9 in turn: index 0 gives (1234, index 4 gives
                // (123)4, index 5 gives (123) 4, and index 9 is skipped because the text is only 7
                // long.
                foreach (var position in _positions)
                {
                    if (textMask.Length >= position.Key + 1)
                    {
                        var charAtPosition = textMask.Substring(position.Key, 1);
                        if (charAtPosition != position.Value.ToString())
                        {
                            textMask = textMask.Insert(position.Key, position.Value.ToString());
                        }
                    }
                }

                // Assigning only when the text differs lets the re-entered pass find a masked text
                // and stop.
                if (entryMask.Text != textMask)
                {
                    entryMask.Text = textMask;
                }

                // Text here is the local variable declared above, so this line leaves the bindable
                // Text property unchanged; that property is updated by the re-entered pass.
                Text = entryMask.Text;
                _prevValue = entryMask.Text;
            }
            // Cuts only one trailing character per pass, but the assignment re-enters, so a paste
            // over the limit shrinks step by step. With MaxLength 5, 1234567 becomes 123456 and
            // then 12345, where the assignment no longer changes the text.
            if (Type == TALDARENFormEntryType.General || Type == TALDARENFormEntryType.Numeric)
            {
                Entry entryMask = sender as Entry;

                string text = entryMask.Text;

                if (string.IsNullOrWhiteSpace(text) || _positions == null)
                    return;

                if (MaxLength > 0 && text.Length > MaxLength)
                {
                    text = text.Remove(text.Length - 1);
                }

                entryMask.Text = text;
            }
            // Same one-character trimming rule as General and Numeric.
            if (Type == TALDARENFormEntryType.LoanNumber)
            {
                Entry entryMask = sender as Entry;

                string text = entryMask.Text;

                if (string.IsNullOrWhiteSpace(text) || _positions == null)
                    return;

                if (MaxLength > 0 && text.Length > MaxLength)
                {
                    text = text.Remove(text.Length - 1);
                }

                entryMask.Text = text;
            }
            // Zip branch: drops the last character if the whole text does not parse as an int,
            // then applies the MaxLength rule.
            if (Type == TALDARENFormEntryType.ZipCode)
            {
                Entry entryMask = sender as Entry;

                string text = entryMask.Text;

                if (string.IsNullOrWhiteSpace(text) || _positions == null)
                    return;

                // A trailing letter such as 1234a fails to parse, so the a is removed; the check
                // covers the whole text, so a dash anywhere also makes the last character go.
                if (!int.TryParse(entryMask.Text, out var digit))
                {
                    text = text.Remove(text.Length - 1);
                }

                if (MaxLength > 0 && text.Length > MaxLength)
                {
                    text = text.Remove(text.Length - 1);
                }

                entryMask.Text = text;
            }
        }

        /// <summary>
        /// Builds _positions from every non-X character of the phone mask; an empty mask leaves it
        /// null, which turns phone masking off.
        /// </summary>
        private void SetPositions()
        {
            if (string.IsNullOrEmpty(_phoneMask))
            {
                _positions = null;
            }
            else
            {
                var positions = new Dictionary<int, char>();
                for (var i = 0; i < _phoneMask.Length; i++)
                {
                    if (_phoneMask[i] != 'X')
                    {
                        positions.Add(i, _phoneMask[i]);
                    }
                }

                _positions = positions;
            }
        }

        /// <summary>
        /// Colors the label and border with FocusColor and starts listening for text changes, which
        /// turns masking on for this focus session.
        /// </summary>
        public void Entry_Focused(object sender, FocusEventArgs e)
        {
            Label.TextColor = FocusColor;
            EntryBorder.BorderColor = Device.RuntimePlatform == Device.iOS ? Color.Transparent : FocusColor;
            Entry.TextChanged += Entry_TextChanged;
            // Shows the clear button at once if text is already present, instead of waiting for
            // the next keystroke.
            if (!string.IsNullOrEmpty(_Entry.Text) && ShowCancelButton)
            {
                _Cancel.IsVisible = true;
            }
        }

        /// <summary>
        /// Stops masking and hides the clear button. A visible helper message keeps the error
        /// color, so losing focus does not hide an active error.
        /// </summary>
        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            Entry.TextChanged -= Entry_TextChanged;
            if (_HelperMessage.IsVisible)
            {
                Label.TextColor = Color.FromHex("#dc1400");
                EntryBorder.BorderColor = Device.RuntimePlatform == Device.iOS ? Color.Transparent : Color.FromHex("#dc1400");
            }
            else
            {
                Label.TextColor = LabelColor;
                EntryBorder.BorderColor = Device.RuntimePlatform == Device.iOS ? Color.Transparent : BorderColor;
            }
            _Cancel.IsVisible = false;
        }

        /// <summary>
        /// Does the same work as Entry_Unfocused: unsubscribes masking, restores error or normal
        /// colors and hides the clear button.
        /// </summary>
        private void SetFocus()
        {
            Entry.TextChanged -= Entry_TextChanged;
            if (_HelperMessage.IsVisible)
            {
                Label.TextColor = Color.FromHex("#dc1400");
                EntryBorder.BorderColor = Device.RuntimePlatform == Device.iOS ? Color.Transparent : Color.FromHex("#dc1400");
            }
            else
            {
                Label.TextColor = LabelColor;
                EntryBorder.BorderColor = Device.RuntimePlatform == Device.iOS ? Color.Transparent : BorderColor;
            }
            _Cancel.IsVisible = false;
        }

        #endregion

        #region Bindable Property Changed Callbacks
        /// <summary>
        /// This callback and the ones below run after a bindable property receives a value
        /// different from its old one, and cast the bindable back to this control.
        /// </summary>
        public static void LabelColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            formEntry.Label.TextColor = (Color)newValue;
        }
        public static void LabelFontSizeChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            formEntry.Label.FontSize = (double)newValue;
        }
        /// <summary>
        /// Assigning the property back stores the same value, so no second change fires; the new
        /// color takes effect on the next focus.
        /// </summary>
        public static void FocusColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            formEntry.FocusColor = (Color)newValue;
        }
        /// <summary>
        /// Routes through the BorderColor setter so the iOS transparency rule is applied to bound
        /// values too.
        /// </summary>
        public static void BorderColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            formEntry.BorderColor = (Color)newValue;
        }
        /// <summary>
        /// Null becomes an empty string before it reaches the inner entry.
        /// </summary>
        public static void TextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            if (formEntry == null) return;

            formEntry.Entry.Text = newValue?.ToString() ?? "";
        }
        public static void LabelTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            if (formEntry == null) return;

            formEntry.Label.Text = newValue?.ToString() ?? "";
        }
        public static void PlaceholderTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            if (formEntry == null) return;

            formEntry.Entry.Placeholder = newValue?.ToString() ?? "";
        }
        public static void PlaceholderColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            if (formEntry == null) return;

            formEntry.Entry.PlaceholderColor = (Color)newValue;
        }
        public static void InputHeightRequestChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
        }
        public static void IsPasswordChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            formEntry.Entry.IsPassword = (bool)newValue;
        }
        public static void EnabledChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            formEntry.Entry.IsEnabled = (bool)newValue;
        }
        public static void InputColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            formEntry.Entry.TextColor = (Color)newValue;
        }
        /// <summary>
        /// Calls the Height setter so the value is applied as the inner entry's HeightRequest; the
        /// repeated SetValue stores an equal value and raises nothing.
        /// </summary>
        public static void HeightChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            formEntry.Height = (double)newValue;
        }
        /// <summary>
        /// Likewise routes through the Width setter to size both the inner entry and the frame.
        /// </summary>
        public static void WidthChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            formEntry.Width = (double)newValue;
        }
        public static void BackgroundColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            formEntry.Entry.BackgroundColor = (Color)newValue;
        }
        /// <summary>
        /// Any non-empty message shows the helper views with the message and switches the label and
        /// border to the error color; null or empty hides them and restores LabelColor and
        /// BorderColor.
        /// </summary>
        public static void ErrorMessageChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENFormEntry formEntry = (TALDARENFormEntry)bindable;
            if (formEntry == null) return;
            if(newValue != null && (string)newValue != "")
            {
                formEntry.HelperIcon.IsVisible = true;
                formEntry.HelperMessage.IsVisible = true;
                formEntry.HelperMessage.Text = (string)newValue;

                formEntry.Label.TextColor = Color.FromHex("#dc1400");
                formEntry.EntryBorder.BorderColor = Device.RuntimePlatform == Device.iOS ? Color.Transparent : Color.FromHex("#dc1400");
            }
            else
            {
                formEntry.HelperIcon.IsVisible = false;
                formEntry.HelperMessage.IsVisible = false;
                formEntry.Label.TextColor = formEntry.LabelColor;
                formEntry.EntryBorder.BorderColor = Device.RuntimePlatform == Device.iOS ? Color.Transparent : formEntry.BorderColor;
            }
        }

        /// <summary>
        /// Chooses the inner entry's keyboard from the new type. General, LoanNumber and ZipCode
        /// fall to the default keyboard.
        /// </summary>
        static void TypeChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (TALDARENFormEntry)bindable;

            switch ((TALDARENFormEntryType)newValue)
            {
                case TALDARENFormEntryType.Email:
                    view.Entry.Keyboard = Keyboard.Email;
                    break;
                case TALDARENFormEntryType.Numeric:
                    view.Entry.Keyboard = Keyboard.Numeric;
                    break;
                case TALDARENFormEntryType.Phone:
                    view.Entry.Keyboard = Keyboard.Telephone;
                    // A new PhoneMaskBehavior instance is added each time Type changes to Phone;
                    // nothing here removes it when the type changes again.
                    view.Entry.Behaviors.Add(new PhoneMaskBehavior());
                    break;
                case TALDARENFormEntryType.Url:
                    view.Entry.Keyboard = Keyboard.Url;
                    break;
                default:
                    view.Entry.Keyboard = Keyboard.Default;
                    break;
            }
        }
        #endregion
    }
}
