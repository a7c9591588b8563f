// Stand-in for Xamarin.Forms (not served by NuGet here): NavigableElement, VisualElement, View, gestures, behaviors, animations (no-ops) and AutomationProperties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class NavigableElement : Element
    {
        /// <summary>
        /// Only an explicitly set Style reaches an element in this stub; unlike Xamarin.Forms, no
        /// implicit style keyed by the type's full name and no StyleClass style is looked up from
        /// Resources.
        /// </summary>
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement), null,
            propertyChanged: (b, o, n) =>
            {
                (o as Style)?.Unapply(b);
                (n as Style)?.Apply(b);
            });

        INavigation _navigation;

        /// <summary>Resolved at call time to the nearest enclosing NavigationPage (so it can be captured before the page is pushed).</summary>
        public INavigation Navigation => _navigation ?? (_navigation = new NavigationProxy(this));

        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }

        public IList<string> StyleClass { get; set; } = new List<string>();
        public IList<string> @class { get => StyleClass; set => StyleClass = value; }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement ?? throw new ArgumentNullException(nameof(visualElement));
            IsFocused = isFocused;
        }

        public bool IsFocused { get; }
        public VisualElement VisualElement { get; }
    }

    public partial class VisualElement : NavigableElement
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d,
            coerceValue: (b, v) => Math.Min(1, Math.Max(0, (double)v)));
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty ScaleXProperty = BindableProperty.Create(nameof(ScaleX), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty ScaleYProperty = BindableProperty.Create(nameof(ScaleY), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty RotationXProperty = BindableProperty.Create(nameof(RotationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty RotationYProperty = BindableProperty.Create(nameof(RotationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty AnchorXProperty = BindableProperty.Create(nameof(AnchorX), typeof(double), typeof(VisualElement), .5d);
        public static readonly BindableProperty AnchorYProperty = BindableProperty.Create(nameof(AnchorY), typeof(double), typeof(VisualElement), .5d);
        public static readonly BindableProperty FlowDirectionProperty = BindableProperty.Create(nameof(FlowDirection), typeof(FlowDirection), typeof(VisualElement), FlowDirection.MatchParent);

        static readonly BindablePropertyKey XPropertyKey = BindableProperty.CreateReadOnly(nameof(X), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty XProperty = XPropertyKey.BindableProperty;
        static readonly BindablePropertyKey YPropertyKey = BindableProperty.CreateReadOnly(nameof(Y), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty YProperty = YPropertyKey.BindableProperty;
        static readonly BindablePropertyKey WidthPropertyKey = BindableProperty.CreateReadOnly(nameof(Width), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthProperty = WidthPropertyKey.BindableProperty;
        static readonly BindablePropertyKey HeightPropertyKey = BindableProperty.CreateReadOnly(nameof(Height), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightProperty = HeightPropertyKey.BindableProperty;
        static readonly BindablePropertyKey IsFocusedPropertyKey = BindableProperty.CreateReadOnly(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty IsFocusedProperty = IsFocusedPropertyKey.BindableProperty;

        ResourceDictionary _resources;
        readonly BehaviorCollection _behaviors;

        public VisualElement()
        {
            _behaviors = new BehaviorCollection(this);
        }

        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double ScaleX { get => (double)GetValue(ScaleXProperty); set => SetValue(ScaleXProperty, value); }
        public double ScaleY { get => (double)GetValue(ScaleYProperty); set => SetValue(ScaleYProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double RotationX { get => (double)GetValue(RotationXProperty); set => SetValue(RotationXProperty, value); }
        public double RotationY { get => (double)GetValue(RotationYProperty); set => SetValue(RotationYProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public double AnchorX { get => (double)GetValue(AnchorXProperty); set => SetValue(AnchorXProperty, value); }
        public double AnchorY { get => (double)GetValue(AnchorYProperty); set => SetValue(AnchorYProperty, value); }
        public FlowDirection FlowDirection { get => (FlowDirection)GetValue(FlowDirectionProperty); set => SetValue(FlowDirectionProperty, value); }

        public double X => (double)GetValue(XProperty);
        public double Y => (double)GetValue(YProperty);
        public double Width => (double)GetValue(WidthProperty);
        public double Height => (double)GetValue(HeightProperty);
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public Rectangle Bounds => new Rectangle(X, Y, Width, Height);

        /// <summary>Created on first read.</summary>
        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set
            {
                if (ReferenceEquals(_resources, value)) return;
                OnPropertyChanging();
                _resources = value;
                RefreshDynamicResources();
                OnPropertyChanged();
            }
        }

        internal override ResourceDictionary ResourcesIfAny => _resources;

        public IList<Behavior> Behaviors => _behaviors;
        public IList<TriggerBase> Triggers { get; } = new List<TriggerBase>();

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler SizeChanged;
        public event EventHandler MeasureInvalidated;
        public event EventHandler ChildrenReordered;

        /// <summary>Gives the element focus: IsFocused becomes true and Focused is raised.</summary>
        public bool Focus()
        {
            // Focus is granted and true returned with no platform involved, whereas Xamarin.Forms
            // raises a focus-change request and returns false when nothing handles it.
            if (IsFocused) return true;
            SetValue(IsFocusedPropertyKey, true);
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            // IsFocused is cleared and Unfocused raised directly here, whereas Xamarin.Forms only
            // asks the platform to unfocus through a focus-change request.
            if (!IsFocused) return;
            SetValue(IsFocusedPropertyKey, false);
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        /// <summary>Headless layout: records the bounds it is given.</summary>
        public void Layout(Rectangle bounds)
        {
            bool sizeChanged = bounds.Width != Width || bounds.Height != Height;
            SetValue(XPropertyKey, bounds.X);
            SetValue(YPropertyKey, bounds.Y);
            SetValue(WidthPropertyKey, bounds.Width);
            SetValue(HeightPropertyKey, bounds.Height);
            if (sizeChanged)
            {
                OnSizeAllocated(bounds.Width, bounds.Height);
                SizeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void OnSizeAllocated(double width, double height) { }

        /// <summary>
        /// The constraints and flags are ignored and OnMeasure overrides are never called: the
        /// result is WidthRequest and HeightRequest with negatives floored to 0, so WidthRequest 50
        /// with HeightRequest left at -1 measures 50 by 0. Xamarin.Forms calls OnMeasure and
        /// applies minimums and margins.
        /// </summary>
        public virtual SizeRequest Measure(double widthConstraint, double heightConstraint, MeasureFlags flags = MeasureFlags.None)
            => new SizeRequest(new Size(Math.Max(0, WidthRequest), Math.Max(0, HeightRequest)));

        protected virtual SizeRequest OnMeasure(double widthConstraint, double heightConstraint) => Measure(widthConstraint, heightConstraint);

        public void InvalidateMeasure() => MeasureInvalidated?.Invoke(this, EventArgs.Empty);
        protected virtual void InvalidateMeasureOverride() => InvalidateMeasure();
        protected virtual void OnChildrenReordered() => ChildrenReordered?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Both bodies are empty in this stub, whereas Xamarin.Forms counts nested batches and
        /// raises BatchCommitted when the outermost one is committed.
        /// </summary>
        public void BatchBegin() { }
        public void BatchCommit() { }

        sealed class BehaviorCollection : ObservableCollection<Behavior>
        {
            readonly VisualElement _owner;
            public BehaviorCollection(VisualElement owner) { _owner = owner; }

            protected override void InsertItem(int index, Behavior item)
            {
                if (item == null) throw new ArgumentNullException(nameof(item));
                base.InsertItem(index, item);
                ((IAttachedObject)item).AttachTo(_owner);
            }

            protected override void RemoveItem(int index)
            {
                Behavior item = this[index];
                ((IAttachedObject)item).DetachFrom(_owner);
                base.RemoveItem(index);
            }

            protected override void SetItem(int index, Behavior item)
            {
                RemoveItem(index);
                InsertItem(index, item);
            }

            protected override void ClearItems()
            {
                foreach (Behavior b in this.ToList()) ((IAttachedObject)b).DetachFrom(_owner);
                base.ClearItems();
            }
        }
    }

    [Flags]
    public enum MeasureFlags { None = 0, IncludeMargins = 1 }

    public abstract class TriggerBase : BindableObject
    {
    }

    public interface IGestureRecognizer : System.ComponentModel.INotifyPropertyChanged { }

    public class GestureRecognizer : Element, IGestureRecognizer { }

    public sealed class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter) { Parameter = parameter; }
        public object Parameter { get; }
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer), null);
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }

        public event EventHandler Tapped;

        /// <summary>A tap on the element that carries this recognizer: runs Command (if it can execute) and raises Tapped.</summary>
        public void SendTapped(View sender)
        {
            ICommand cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }

    /// <summary>A collection whose items become logical children of the owner.</summary>
    public class ElementChildren<T> : ObservableCollection<T>
    {
        readonly Element _owner;
        internal ElementChildren(Element owner) { _owner = owner; }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (item is Element e) _owner.AddLogicalChild(e);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            if (item is Element e && !Contains(item)) _owner.RemoveLogicalChild(e);
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            if (old is Element o && !Contains(old)) _owner.RemoveLogicalChild(o);
            if (item is Element e) _owner.AddLogicalChild(e);
        }

        protected override void ClearItems()
        {
            List<T> old = this.ToList();
            base.ClearItems();
            foreach (T item in old) if (item is Element e) _owner.RemoveLogicalChild(e);
        }
    }

    public class GestureElement : Element
    {
        public GestureElement() { GestureRecognizers = new ElementChildren<IGestureRecognizer>(this); }
        public IList<IGestureRecognizer> GestureRecognizers { get; }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

        public View() { GestureRecognizers = new ElementChildren<IGestureRecognizer>(this); }

        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers { get; }
    }

    public interface IAttachedObject
    {
        void AttachTo(BindableObject bindable);
        void DetachFrom(BindableObject bindable);
    }

    public abstract class Behavior : BindableObject, IAttachedObject
    {
        internal Behavior(Type associatedType) { AssociatedType = associatedType ?? throw new ArgumentNullException(nameof(associatedType)); }

        protected Type AssociatedType { get; }
        internal BindableObject AssociatedObject { get; private set; }

        void IAttachedObject.AttachTo(BindableObject bindable)
        {
            if (bindable == null) throw new ArgumentNullException(nameof(bindable));
            if (!AssociatedType.IsInstanceOfType(bindable)) throw new InvalidOperationException("bindable not an instance of AssociatedType");
            AssociatedObject = bindable;
            OnAttachedTo(bindable);
        }

        void IAttachedObject.DetachFrom(BindableObject bindable)
        {
            OnDetachingFrom(bindable);
            AssociatedObject = null;
        }

        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T)) { }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            OnAttachedTo((T)bindable);
        }

        protected virtual void OnAttachedTo(T bindable) { }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            OnDetachingFrom((T)bindable);
            base.OnDetachingFrom(bindable);
        }

        protected virtual void OnDetachingFrom(T bindable) { }
    }

    /// <summary>Animations do not run headless: each sets its end value and completes at once.</summary>
    public static class ViewExtensions
    {
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            // No animation runs: the end value is set at once and a finished task holding true is
            // returned, while in Xamarin.Forms a true result means the animation was cancelled, so
            // a caller that tests the result reads every call here as cancelled.
            view.Opacity = opacity;
            return Task.FromResult(true);
        }

        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            view.Scale = scale;
            return Task.FromResult(true);
        }

        public static Task<bool> RelScaleTo(this VisualElement view, double dscale, uint length = 250, Easing easing = null) => view.ScaleTo(view.Scale + dscale, length, easing);

        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
        {
            view.Rotation = rotation;
            return Task.FromResult(true);
        }

        public static Task<bool> RelRotateTo(this VisualElement view, double drotation, uint length = 250, Easing easing = null) => view.RotateTo(view.Rotation + drotation, length, easing);

        public static Task<bool> RotateXTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
        {
            view.RotationX = rotation;
            return Task.FromResult(true);
        }

        public static Task<bool> RotateYTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
        {
            view.RotationY = rotation;
            return Task.FromResult(true);
        }

        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null)
        {
            view.TranslationX = x;
            view.TranslationY = y;
            return Task.FromResult(true);
        }

        public static Task<bool> LayoutTo(this VisualElement view, Rectangle bounds, uint length = 250, Easing easing = null)
        {
            view.Layout(bounds);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Empty because no animation is ever left running in this stub; Xamarin.Forms aborts the
        /// element's running animations here.
        /// </summary>
        public static void CancelAnimations(this VisualElement view) { }
    }

    public static class AutomationProperties
    {
        public static readonly BindableProperty HelpTextProperty = BindableProperty.CreateAttached("HelpText", typeof(string), typeof(AutomationProperties), null);
        public static readonly BindableProperty IsInAccessibleTreeProperty = BindableProperty.CreateAttached("IsInAccessibleTree", typeof(bool?), typeof(AutomationProperties), null);
        public static readonly BindableProperty LabeledByProperty = BindableProperty.CreateAttached("LabeledBy", typeof(VisualElement), typeof(AutomationProperties), null);
        public static readonly BindableProperty NameProperty = BindableProperty.CreateAttached("Name", typeof(string), typeof(AutomationProperties), null);

        public static string GetHelpText(BindableObject bindable) => (string)bindable.GetValue(HelpTextProperty);
        public static void SetHelpText(BindableObject bindable, string value) => bindable.SetValue(HelpTextProperty, value);
        public static bool? GetIsInAccessibleTree(BindableObject bindable) => (bool?)bindable.GetValue(IsInAccessibleTreeProperty);
        public static void SetIsInAccessibleTree(BindableObject bindable, bool? value) => bindable.SetValue(IsInAccessibleTreeProperty, value);
        public static VisualElement GetLabeledBy(BindableObject bindable) => (VisualElement)bindable.GetValue(LabeledByProperty);
        public static void SetLabeledBy(BindableObject bindable, VisualElement value) => bindable.SetValue(LabeledByProperty, value);
        public static string GetName(BindableObject bindable) => (string)bindable.GetValue(NameProperty);
        public static void SetName(BindableObject bindable, string value) => bindable.SetValue(NameProperty, value);
    }
}
