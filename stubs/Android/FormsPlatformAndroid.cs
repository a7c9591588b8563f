// Stands in for Xamarin.Forms.Platform.Android (the Android assembly of Xamarin.Forms, not served): Forms.Init,
// FormsAppCompatActivity, the renderer base classes (an element attached with SetElement raises OnElementChanged;
// nothing draws), the [assembly: ExportRenderer] registry, Platform (the renderers of the shown pages' elements),
// Color.ToAndroid and Context.ToPixels.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using AEditText = Android.Widget.EditText;
using ATextView = Android.Widget.TextView;
using XApplication = Xamarin.Forms.Application;

namespace Xamarin.Forms
{
    public static class Forms
    {
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// This stub only keeps the context and registers the ExportRenderer attributes of the
        /// assemblies loaded so far. Unlike Xamarin.Forms, it sets up no device or platform
        /// services, and it never scans an assembly loaded later.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity ?? throw new ArgumentNullException(nameof(activity));
            RendererRegistry.RegisterAll(AppDomain.CurrentDomain.GetAssemblies());
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>
        /// This stub makes a bare Toolbar the support action bar, unlike Xamarin.Forms, which
        /// inflates ToolbarResource.
        /// </summary>
        protected internal override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // the toolbar of ToolbarResource becomes the support action bar
            SetSupportActionBar(new global::Android.Support.V7.Widget.Toolbar(this));
        }

        public override void OnUserInteraction()
        {
            base.OnUserInteraction();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        // The activity now shows the application: it becomes current, and starts.
        protected void LoadApplication(XApplication application)
        {
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before this");
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            XApplication.Current = application;
            application.PageAppearing += (sender, page) => Platform.ShowPage(page, this);
            if (application.MainPage != null)
                Platform.ShowPage(application.MainPage, this);
            // This stub sends start at once and sets no content view, unlike Xamarin.Forms, which
            // sets the content view here and sends start from the activity's OnStart.
            application.SendStart();
        }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self)
        {
            return new AColor(Channel(self.R), Channel(self.G), Channel(self.B), Channel(self.A));
        }

        static byte Channel(double value)
        {
            return (byte)Math.Max(0, Math.Min(255, Math.Round(255 * value)));
        }
    }

    public static class ContextExtensions
    {
        public static float ToPixels(this Context self, double dp)
        {
            return (float)Math.Round(dp * self.Resources.DisplayMetrics.Density);
        }

        public static double FromPixels(this Context self, double pixels)
        {
            return pixels / self.Resources.DisplayMetrics.Density;
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public class FormsViewGroup : AViewGroup
    {
        public FormsViewGroup(Context context)
            : base(context)
        {
        }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context)
            : base(context)
        {
        }

        public TElement Element { get; private set; }

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        // Attaches the element this renderer shows (the platform does this when the element appears).
        public void SetElement(TElement element)
        {
            var oldElement = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            SetElement((TElement)element);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
            ElementChanged?.Invoke(this, e);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context)
            : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            // This stub only gives the control match-parent layout parameters, unlike
            // Xamarin.Forms, which also adds it as a child of the renderer view.
            control.LayoutParameters = new AViewGroup.LayoutParams(AViewGroup.LayoutParams.MatchParent, AViewGroup.LayoutParams.MatchParent);
            Control = control;
        }
    }

    public class FormsTextView : ATextView
    {
        public FormsTextView(Context context)
            : base(context)
        {
        }
    }

    public class FormsEditText : AEditText
    {
        public FormsEditText(Context context)
            : base(context)
        {
        }
    }

    public class LabelRenderer : ViewRenderer<Label, ATextView>
    {
        public LabelRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            if (e.NewElement != null)
            {
                if (Control == null)
                    SetNativeControl(new FormsTextView(Context));
                // As in the entry and date picker renderers, this stub copies the text once when
                // an element is attached, unlike Xamarin.Forms, which also applies colours and
                // fonts and follows later property changes.
                Control.Text = e.NewElement.Text ?? "";
            }
            base.OnElementChanged(e);
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            if (e.NewElement != null)
            {
                if (Control == null)
                    SetNativeControl(new FormsEditText(Context));
                Control.Text = e.NewElement.Text ?? "";
            }
            base.OnElementChanged(e);
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, AEditText>
    {
        public DatePickerRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            if (e.NewElement != null)
            {
                if (Control == null)
                    SetNativeControl(new AEditText(Context));
                Control.Text = e.NewElement.Date.ToString(string.IsNullOrEmpty(e.NewElement.Format) ? "d" : e.NewElement.Format, CultureInfo.CurrentCulture);
            }
            base.OnElementChanged(e);
        }
    }

    public class NavigationRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationRenderer(Context context)
            : base(context)
        {
        }
    }

    // The renderers named by [assembly: ExportRenderer] in the loaded assemblies, by the element type they show.
    public static class RendererRegistry
    {
        static readonly Dictionary<Type, Type> handlers = new Dictionary<Type, Type>();

        public static void RegisterAll(IEnumerable<Assembly> assemblies)
        {
            foreach (var assembly in assemblies)
            {
                if (assembly.IsDynamic)
                    continue;
                // [assembly: ExportRenderer(typeof(element), typeof(renderer))]: the first is named "handler"
                foreach (var attribute in assembly.GetCustomAttributes<ExportRendererAttribute>())
                    Register(attribute.Handler, attribute.Target);
            }
        }

        public static void Register(Type elementType, Type rendererType)
        {
            lock (handlers)
                handlers[elementType] = rendererType;
        }

        // The renderer registered for the element's type or its nearest base type.
        public static Type GetHandlerType(Type elementType)
        {
            lock (handlers)
            {
                for (var type = elementType; type != null; type = type.BaseType)
                {
                    if (handlers.TryGetValue(type, out var handler))
                        return handler;
                }
            }
            return null;
        }

        // Creates the registered renderer for an element and attaches the element, as the platform does when it appears.
        public static IVisualElementRenderer CreateRenderer(VisualElement element, Context context)
        {
            var handler = GetHandlerType(element.GetType());
            // This stub returns null when no renderer is registered, so Platform keeps none,
            // unlike Xamarin.Forms, which falls back to a default renderer.
            if (handler == null)
                return null;
            var withContext = handler.GetConstructor(new[] { typeof(Context) });
            var renderer = (IVisualElementRenderer)(withContext != null ? withContext.Invoke(new object[] { context }) : Activator.CreateInstance(handler));
            renderer.SetElement(element);
            return renderer;
        }
    }

    // What the platform does for the pages that show: the registered renderer of each of their elements, and of each
    // element added to them later, made once and kept for GetRenderer.
    public class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static readonly ConditionalWeakTable<Page, Context> shownPages = new ConditionalWeakTable<Page, Context>();

        public static IVisualElementRenderer GetRenderer(VisualElement bindable)
        {
            return renderers.TryGetValue(bindable, out var renderer) ? renderer : null;
        }

        internal static void ShowPage(Page page, Context context)
        {
            if (!shownPages.TryGetValue(page, out _))
            {
                shownPages.Add(page, context);
                page.DescendantAdded += (sender, e) => CreateRenderers(e.Element, context);
            }
            CreateRenderers(page, context);
        }

        static void CreateRenderers(Element element, Context context)
        {
            if (element is VisualElement visual && !renderers.TryGetValue(visual, out _))
            {
                var renderer = RendererRegistry.CreateRenderer(visual, context);
                if (renderer != null)
                    renderers.Add(visual, renderer);
            }
            foreach (var child in element.LogicalChildren)
                CreateRenderers(child, context);
        }
    }
}
