// Stands in for Mono.Android's Android.Views, Android.Views.InputMethods, Android.Widget and Android.Text, and the
// support library's Android.Support.V4.View/V4.Content/V7.App/V7.Widget (Xamarin.Android, not served): views that keep their
// values (padding, layout parameters, background, IME options), the editor action an input method raises, and toasts.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Views
{
    public class View : IDisposable
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public Drawable Background { get; set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public bool IsFocused { get; private set; }

        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
        }

        /// <summary>
        /// This stub always succeeds and leaves other views focused, unlike Android, which can
        /// refuse an unfocusable view and keeps one focused view per window.
        /// </summary>
        public bool RequestFocus()
        {
            IsFocused = true;
            return true;
        }

        public virtual void ClearFocus()
        {
            IsFocused = false;
        }

        /// <summary>
        /// This stub does nothing, unlike Xamarin.Android, where disposing releases the handle to
        /// the Java object.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context)
            : base(context)
        {
        }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source)
                : this((source ?? throw new ArgumentNullException(nameof(source))).Width, source.Height)
            {
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height)
                : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source)
                : base(source)
            {
                if (source is MarginLayoutParams margins)
                    SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        ImeNull = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context)
            : base(context)
        {
            // Android's default text size: 14sp, in pixels for this context's screen.
            var metrics = (context ?? Android.App.Application.Context).Resources.DisplayMetrics;
            Paint = new Paint { AntiAlias = true, TextSize = 14f * metrics.ScaledDensity };
        }

        public Paint Paint { get; }

        public Typeface Typeface
        {
            get { return Paint.Typeface; }
            set { Paint.Typeface = value; }
        }

        public string Text { get; set; } = "";

        public ImeAction ImeOptions { get; set; }

        public string ImeActionLabel { get; private set; }

        public int ImeActionId { get; private set; }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetImeActionLabel(string label, ImeAction actionId)
        {
            ImeActionLabel = label;
            ImeActionId = (int)actionId;
        }

        // What the input method calls when the user presses the action key of the keyboard.
        public virtual void OnEditorAction(ImeAction actionCode)
        {
            // This stub raises EditorAction with Handled false and stops there, unlike Android,
            // which runs a default action, such as moving focus, when no handler handles it.
            EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode));
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId)
            {
                Handled = handled;
                ActionId = actionId;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context)
            : base(context)
        {
            // the theme's underline and its padding, until a renderer sets others
            Background = new ColorDrawable(Color.Black);
            // This stub uses a fixed 12 pixels on each side, unlike Android, where the theme's
            // padding scales with screen density.
            SetPadding(12, 12, 12, 12);
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        // Texts of the toasts shown, in order.
        public static readonly List<string> Shown = new List<string>();

        Toast(Context context, string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; }

        public ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(context, text, duration);
        }

        /// <summary>
        /// This stub only records the text in Shown, unlike Android, which shows the toast on
        /// screen for the given duration.
        /// </summary>
        public void Show()
        {
            lock (Shown)
                Shown.Add(Text);
        }
    }
}

namespace Android.Text
{
    // Only imported by the app; this keeps the namespace in the assembly.
    static class NamespaceMarker
    {
    }
}

namespace Android.Support.V4.View
{
    public static class ViewCompat
    {
        public static void SetBackground(Android.Views.View view, Drawable background)
        {
            view.Background = background;
        }
    }
}

namespace Android.Support.V4.Content
{
    // Only imported by the app; this keeps the namespace in the assembly.
    static class NamespaceMarker
    {
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
        // An AppCompat theme has no framework action bar; the support action bar is the toolbar set with SetSupportActionBar.
        public override Android.App.ActionBar ActionBar => null;

        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            // This stub keeps a new ActionBar that ignores the toolbar, unlike AppCompat, which
            // wraps the toolbar itself.
            SupportActionBar = toolbar == null ? null : new ActionBar();
        }
    }

    public class ActionBar
    {
        public Drawable BackgroundDrawable { get; private set; }

        public void SetBackgroundDrawable(Drawable d)
        {
            BackgroundDrawable = d;
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context)
            : base(context)
        {
        }
    }
}
