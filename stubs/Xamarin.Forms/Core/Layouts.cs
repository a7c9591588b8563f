// Stand-in for Xamarin.Forms (not served by NuGet here): layouts and containers (children, attached properties, constraints); nothing is measured.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);
        public static readonly BindableProperty CascadeInputTransparentProperty = BindableProperty.Create(nameof(CascadeInputTransparent), typeof(bool), typeof(Layout), true);

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
        public bool CascadeInputTransparent { get => (bool)GetValue(CascadeInputTransparentProperty); set => SetValue(CascadeInputTransparentProperty, value); }

        public event EventHandler LayoutChanged;

        /// <summary>
        /// Only raises LayoutChanged in this stub. Xamarin.Forms instead reruns the layout pass and
        /// positions the children; here nothing is measured or arranged.
        /// </summary>
        public void ForceLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);
        protected virtual void LayoutChildren(double x, double y, double width, double height) { }
        /// <summary>
        /// Raises LayoutChanged without laying anything out. In Xamarin.Forms this recomputes where
        /// the children go.
        /// </summary>
        protected void UpdateChildrenLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// LowerChild and RaiseChild have empty bodies here, so the order of Children never
        /// changes. Xamarin.Forms moves the view to the back (LowerChild) or the front (RaiseChild)
        /// of the drawing order.
        /// </summary>
        public void LowerChild(View view) { }
        public void RaiseChild(View view) { }
    }

    /// <summary>
    /// The Children of a layout. Besides Add(T) it has the Grid (left/top/right/bottom), RelativeLayout (constraints) and
    /// AbsoluteLayout (bounds) overloads, which set the matching attached properties on the view.
    /// </summary>
    public class LayoutChildren<T> : ElementChildren<T> where T : View
    {
        readonly Action<T> _added;
        readonly Action<T> _removed;

        internal LayoutChildren(Element owner, Action<T> added, Action<T> removed) : base(owner)
        {
            _added = added;
            _removed = removed;
        }

        public new void Add(T view) => base.Add(view);

        public void Add(T view, int left, int top)
        {
            if (left < 0) throw new ArgumentOutOfRangeException(nameof(left));
            if (top < 0) throw new ArgumentOutOfRangeException(nameof(top));
            Add(view, left, left + 1, top, top + 1);
        }

        public void Add(T view, int left, int right, int top, int bottom)
        {
            if (left < 0) throw new ArgumentOutOfRangeException(nameof(left));
            if (top < 0) throw new ArgumentOutOfRangeException(nameof(top));
            if (left >= right) throw new ArgumentOutOfRangeException(nameof(right));
            if (top >= bottom) throw new ArgumentOutOfRangeException(nameof(bottom));
            if (view == null) throw new ArgumentNullException(nameof(view));
            Grid.SetRow(view, top);
            Grid.SetRowSpan(view, bottom - top);
            Grid.SetColumn(view, left);
            Grid.SetColumnSpan(view, right - left);
            Add(view);
        }

        public void AddHorizontal(T view)
        {
            int col = this.Select(v => Grid.GetColumn(v) + Grid.GetColumnSpan(v)).DefaultIfEmpty(0).Max();
            Add(view, col, 0);
        }

        public void AddHorizontal(IEnumerable<T> views) { foreach (T v in views.ToList()) AddHorizontal(v); }

        public void AddVertical(T view)
        {
            int row = this.Select(v => Grid.GetRow(v) + Grid.GetRowSpan(v)).DefaultIfEmpty(0).Max();
            Add(view, 0, row);
        }

        public void AddVertical(IEnumerable<T> views) { foreach (T v in views.ToList()) AddVertical(v); }

        public void Add(T view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            RelativeLayout.SetXConstraint(view, xConstraint);
            RelativeLayout.SetYConstraint(view, yConstraint);
            RelativeLayout.SetWidthConstraint(view, widthConstraint);
            RelativeLayout.SetHeightConstraint(view, heightConstraint);
            Add(view);
        }

        public void Add(T view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            AbsoluteLayout.SetLayoutBounds(view, bounds);
            AbsoluteLayout.SetLayoutFlags(view, flags);
            Add(view);
        }

        public void Add(T view, Point position)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            AbsoluteLayout.SetLayoutBounds(view, new Rectangle(position.X, position.Y, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            Add(view);
        }

        protected override void InsertItem(int index, T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            base.InsertItem(index, item);
            _added?.Invoke(item);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            _removed?.Invoke(item);
        }

        protected override void ClearItems()
        {
            List<T> old = this.ToList();
            base.ClearItems();
            foreach (T item in old) _removed?.Invoke(item);
        }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout()
        {
            Children = new LayoutChildren<T>(this, OnAdded, OnRemoved);
        }

        public LayoutChildren<T> Children { get; }

        protected virtual void OnAdded(T view) { }
        protected virtual void OnRemoved(T view) { }
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    public sealed class RowDefinition : BindableObject
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), new GridLength(1, GridUnitType.Star),
            propertyChanged: (b, o, n) => ((RowDefinition)b).SizeChanged?.Invoke(b, EventArgs.Empty));
        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
        public event EventHandler SizeChanged;
    }

    public sealed class ColumnDefinition : BindableObject
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), new GridLength(1, GridUnitType.Star),
            propertyChanged: (b, o, n) => ((ColumnDefinition)b).SizeChanged?.Invoke(b, EventArgs.Empty));
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public event EventHandler SizeChanged;
    }

    public class DefinitionCollection<T> : ObservableCollection<T> where T : BindableObject
    {
        internal Element Owner;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (Owner != null) BindableObject.SetInheritedBindingContext(item, Owner.BindingContext);
        }
    }

    public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition> { }
    public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition> { }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0, validateValue: (b, v) => (int)v >= 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1, validateValue: (b, v) => (int)v >= 1);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0, validateValue: (b, v) => (int)v >= 0);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1, validateValue: (b, v) => (int)v >= 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid), null,
            propertyChanged: (b, o, n) => { if (n is RowDefinitionCollection c) { c.Owner = (Grid)b; foreach (var d in c) SetInheritedBindingContext(d, b.BindingContext); } },
            defaultValueCreator: b => new RowDefinitionCollection { Owner = (Grid)b });
        public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid), null,
            propertyChanged: (b, o, n) => { if (n is ColumnDefinitionCollection c) { c.Owner = (Grid)b; foreach (var d in c) SetInheritedBindingContext(d, b.BindingContext); } },
            defaultValueCreator: b => new ColumnDefinitionCollection { Owner = (Grid)b });

        public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty); set => SetValue(RowDefinitionsProperty, value); }
        public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); set => SetValue(ColumnDefinitionsProperty, value); }
        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }

        internal override IEnumerable<BindableObject> BindingContextInheritors()
            => RowDefinitions.Cast<BindableObject>().Concat(ColumnDefinitions).ToList();

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);
    }

    public class AbsoluteLayout : Layout<View>
    {
        public const double AutoSize = -1;
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, AutoSize, AutoSize));

        public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable) => (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
        public static Rectangle GetLayoutBounds(BindableObject bindable) => (Rectangle)bindable.GetValue(LayoutBoundsProperty);
        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
    }

    public class RelativeLayout : Layout<View>
    {
        public static readonly BindableProperty XConstraintProperty = BindableProperty.CreateAttached("XConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty YConstraintProperty = BindableProperty.CreateAttached("YConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty WidthConstraintProperty = BindableProperty.CreateAttached("WidthConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty HeightConstraintProperty = BindableProperty.CreateAttached("HeightConstraint", typeof(Constraint), typeof(RelativeLayout), null);

        public static Constraint GetXConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(XConstraintProperty);
        public static void SetXConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(XConstraintProperty, value);
        public static Constraint GetYConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(YConstraintProperty);
        public static void SetYConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(YConstraintProperty, value);
        public static Constraint GetWidthConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(WidthConstraintProperty);
        public static void SetWidthConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(WidthConstraintProperty, value);
        public static Constraint GetHeightConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(HeightConstraintProperty);
        public static void SetHeightConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(HeightConstraintProperty, value);
    }

    /// <summary>A RelativeLayout constraint; kept, and computable against a layout, but no layout pass runs headless.</summary>
    public sealed class Constraint
    {
        Func<RelativeLayout, double> _measure;

        Constraint() { }

        public static Constraint Constant(double size) => new Constraint { _measure = p => size };

        public static Constraint RelativeToParent(Func<RelativeLayout, double> measure)
        {
            if (measure == null) throw new ArgumentNullException(nameof(measure));
            return new Constraint { _measure = measure };
        }

        public static Constraint RelativeToView(View view, Func<RelativeLayout, View, double> measure)
        {
            if (measure == null) throw new ArgumentNullException(nameof(measure));
            return new Constraint { _measure = p => measure(p, view) };
        }

        internal static Constraint RelativeToView(Func<RelativeLayout, View> findView, Func<RelativeLayout, View, double> measure)
            => new Constraint { _measure = p => measure(p, findView(p)) };

        public static Constraint FromExpression(Expression<Func<double>> expression)
        {
            Func<double> compiled = expression.Compile();
            return new Constraint { _measure = p => compiled() };
        }

        public double Compute(RelativeLayout parent) => _measure(parent);
    }

    /// <summary>{ConstraintExpression Type=RelativeToParent|RelativeToView, Property=..., Factor=..., Constant=..., ElementName=...}</summary>
    public class ConstraintExpression : IMarkupExtension<Constraint>
    {
        public ConstraintExpression() { Factor = 1.0; }

        public double Constant { get; set; }
        public string ElementName { get; set; }
        public double Factor { get; set; }
        public string Property { get; set; }
        public ConstraintType Type { get; set; }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

        public Constraint ProvideValue(IServiceProvider serviceProvider)
        {
            double factor = Factor, constant = Constant;
            string property = Property;
            switch (Type)
            {
                case ConstraintType.Constant:
                    return Constraint.Constant(constant);
                case ConstraintType.RelativeToParent:
                    if (string.IsNullOrEmpty(property)) return null;
                    return Constraint.RelativeToParent(p => Read(p, property) * factor + constant);
                case ConstraintType.RelativeToView:
                    if (string.IsNullOrEmpty(property) || string.IsNullOrEmpty(ElementName)) return null;
                    string name = ElementName;
                    var references = serviceProvider?.GetService(typeof(IReferenceProvider)) as IReferenceProvider;
                    View found = references?.FindByName(name) as View;
                    if (found != null) return Constraint.RelativeToView(found, (p, v) => Read(v, property) * factor + constant);
                    return Constraint.RelativeToView(p => p?.FindByName(name) as View, (p, v) => Read(v, property) * factor + constant);
            }
            throw new InvalidOperationException("ConstraintType not supported");
        }

        static double Read(object target, string property)
        {
            PropertyInfo pi = target?.GetType().GetProperties().FirstOrDefault(p => p.Name == property);
            object v = pi?.GetValue(target);
            return v is double d ? d : 0;
        }
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
            propertyChanged: (b, o, n) =>
            {
                var view = (ContentView)b;
                view.RemoveLogicalChild(o as Element);
                view.AddLogicalChild(n as Element);
            });

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);
        [Obsolete] public static readonly BindableProperty OutlineColorProperty = BorderColorProperty;
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1.0f);

        public Frame() { Padding = new Thickness(20); }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        [Obsolete] public Color OutlineColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class ScrolledEventArgs : EventArgs
    {
        public ScrolledEventArgs(double x, double y) { ScrollX = x; ScrollY = y; }
        public double ScrollX { get; }
        public double ScrollY { get; }
    }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView), null,
            propertyChanged: (b, o, n) =>
            {
                var view = (ScrollView)b;
                view.RemoveLogicalChild(o as Element);
                view.AddLogicalChild(n as Element);
            });
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);
        static readonly BindablePropertyKey ScrollXPropertyKey = BindableProperty.CreateReadOnly(nameof(ScrollX), typeof(double), typeof(ScrollView), 0d);
        public static readonly BindableProperty ScrollXProperty = ScrollXPropertyKey.BindableProperty;
        static readonly BindablePropertyKey ScrollYPropertyKey = BindableProperty.CreateReadOnly(nameof(ScrollY), typeof(double), typeof(ScrollView), 0d);
        public static readonly BindableProperty ScrollYProperty = ScrollYPropertyKey.BindableProperty;

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public double ScrollX => (double)GetValue(ScrollXProperty);
        public double ScrollY => (double)GetValue(ScrollYProperty);

        public event EventHandler<ScrolledEventArgs> Scrolled;

        /// <summary>
        /// Sets ScrollX and ScrollY at once, raises Scrolled and returns an already completed task.
        /// The animated flag is ignored and nothing clamps the values to the content size. In
        /// Xamarin.Forms the request goes to the platform renderer, which moves the view and
        /// reports the reached position, and the task ends only when scrolling finishes.
        /// </summary>
        public System.Threading.Tasks.Task ScrollToAsync(double x, double y, bool animated)
        {
            SetValue(ScrollXPropertyKey, x);
            SetValue(ScrollYPropertyKey, y);
            Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task ScrollToAsync(Element element, ScrollToPosition position, bool animated)
        {
            // Only the element's own Y is used (a negative Y gives 0), and ScrollX is kept. For
            // example, an element at Y = 120 scrolls to (ScrollX, 120) whatever position says.
            // Xamarin.Forms works the offset out from position (Start, Center, End or MakeVisible)
            // and from where the element sits within the scrolled content.
            double y = element is VisualElement ve ? Math.Max(0, ve.Y) : 0;
            return ScrollToAsync(ScrollX, y, animated);
        }
    }
}
