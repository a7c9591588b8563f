// Stand-in for Xamarin.Forms (not served by NuGet here): ListView (one realised Cell per item), cells and their event args.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) : this(selectedItem, -1) { }
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; }
        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item) : this(group, item, -1) { }
        public ItemTappedEventArgs(object group, object item, int itemIndex) { Group = group; Item = item; ItemIndex = itemIndex; }
        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public sealed class ItemVisibilityEventArgs : EventArgs
    {
        public ItemVisibilityEventArgs(object item) : this(item, -1) { }
        public ItemVisibilityEventArgs(object item, int itemIndex) { Item = item; ItemIndex = itemIndex; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public abstract class Cell : Element
    {
        public const int DefaultCellHeight = 40;
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);

        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Height { get; set; } = -1;
        /// <summary>
        /// Uses only the cell's own Height, falling back to 40. Xamarin.Forms also consults the
        /// parent list's RowHeight and HasUnevenRows.
        /// </summary>
        public double RenderHeight => Height > 0 ? Height : DefaultCellHeight;
        public IList<MenuItem> ContextActions { get; } = new List<MenuItem>();

        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public event EventHandler Tapped;

        protected virtual void OnAppearing() => Appearing?.Invoke(this, EventArgs.Empty);
        protected virtual void OnDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);
        protected virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);

        internal void SendTappedInternal() => OnTapped();
        internal void SendAppearingInternal() => OnAppearing();
    }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem), null);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public event EventHandler Clicked;
        public void SendClicked()
        {
            if (Command?.CanExecute(CommandParameter) ?? true) Command?.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get => _view;
            set
            {
                if (ReferenceEquals(_view, value)) return;
                OnPropertyChanging();
                RemoveLogicalChild(_view);
                _view = value;
                AddLogicalChild(value);
                OnPropertyChanged();
            }
        }
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TextCell), Color.Default);
        public static readonly BindableProperty DetailColorProperty = BindableProperty.Create(nameof(DetailColor), typeof(Color), typeof(TextCell), Color.Default);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TextCell), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TextCell), null);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color DetailColor { get => (Color)GetValue(DetailColorProperty); set => SetValue(DetailColorProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        protected override void OnTapped()
        {
            base.OnTapped();
            if (Command?.CanExecute(CommandParameter) ?? false) Command.Execute(CommandParameter);
        }
    }

    public class ListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).RealizeCells());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).RaiseItemSelected(n));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).ReplaceChild(o, n));
        public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(ListView), null);
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).ReplaceChild(o, n));
        public static readonly BindableProperty FooterTemplateProperty = BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(ListView), null);
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView), null);
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), Color.Default);
        public static readonly BindableProperty IsGroupingEnabledProperty = BindableProperty.Create(nameof(IsGroupingEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ListView), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ListView), ScrollBarVisibility.Default);

        readonly List<Cell> _cells = new List<Cell>();

        public ListView() { }

        public ListView(ListViewCachingStrategy cachingStrategy) { CachingStrategy = cachingStrategy; }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public bool IsGroupingEnabled { get => (bool)GetValue(IsGroupingEnabledProperty); set => SetValue(IsGroupingEnabledProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }

        /// <summary>A constructor argument in the real control; settable here so the XAML attribute can set it.</summary>
        public ListViewCachingStrategy CachingStrategy { get; set; }

        /// <summary>One realised cell per item of ItemsSource, created from ItemTemplate with BindingContext = the item (stand-in only).</summary>
        public IReadOnlyList<Cell> Cells { get { lock (_cells) return _cells.ToList(); } }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;
        public event EventHandler<ItemVisibilityEventArgs> ItemDisappearing;
        public event EventHandler Refreshing;

        public void BeginRefresh() { IsRefreshing = true; RefreshCommand?.Execute(null); Refreshing?.Invoke(this, EventArgs.Empty); }
        public void EndRefresh() => IsRefreshing = false;
        /// <summary>
        /// Both ScrollTo overloads do nothing here. In Xamarin.Forms they hand a scroll request to
        /// the platform renderer.
        /// </summary>
        public void ScrollTo(object item, ScrollToPosition position, bool animated) { }
        public void ScrollTo(object item, object group, ScrollToPosition position, bool animated) { }

        void ReplaceChild(object oldValue, object newValue)
        {
            RemoveLogicalChild(oldValue as Element);
            AddLogicalChild(newValue as Element);
        }

        int IndexOf(object item)
        {
            int i = 0;
            if (ItemsSource != null)
                foreach (object o in ItemsSource)
                {
                    if (Equals(o, item)) return i;
                    i++;
                }
            return -1;
        }

        void RaiseItemSelected(object item) => ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, item == null ? -1 : IndexOf(item)));

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnCollectionChanged;
            RealizeCells();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RealizeCells();

        /// <summary>
        /// Every change of ItemsSource, ItemTemplate or the source collection drops all cells and
        /// builds one new cell per item, raising Appearing on each. Xamarin.Forms lets the renderer
        /// create cells only for rows on screen and reuses them. Grouping is ignored here: with
        /// IsGroupingEnabled the top-level items (the groups) still get one cell each.
        /// </summary>
        void RealizeCells()
        {
            List<Cell> old;
            lock (_cells)
            {
                old = _cells.ToList();
                _cells.Clear();
            }
            foreach (Cell c in old) RemoveLogicalChild(c);
            IEnumerable source = ItemsSource;
            if (source == null) return;
            List<object> items = source.Cast<object>().ToList();
            for (int i = 0; i < items.Count; i++)
            {
                object item = items[i];
                Cell cell = CreateCell(item);
                lock (_cells) _cells.Add(cell);
                AddLogicalChild(cell);
                cell.SendAppearingInternal();
            }
        }

        protected virtual Cell CreateDefault(object item) => new TextCell { Text = item?.ToString() };

        Cell CreateCell(object item)
        {
            DataTemplate template = ItemTemplate;
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, this);
            object content = template?.CreateContent();
            // A template whose content is a View and not a Cell gets wrapped in a ViewCell here.
            // Xamarin.Forms requires the item template to produce a Cell and fails on a bare View.
            Cell cell = content as Cell ?? (content is View view ? new ViewCell { View = view } : null) ?? CreateDefault(item);
            cell.BindingContext = item;
            return cell;
        }

        /// <summary>The user tapped the row of this item: selects it (unless SelectionMode is None), then raises the cell's Tapped and ItemTapped.</summary>
        public void SendItemTapped(object item)
        {
            if (SelectionMode != ListViewSelectionMode.None)
            {
                if (Equals(SelectedItem, item)) RaiseItemSelected(item);
                else SelectedItem = item;
            }
            Cell cell = Cells.FirstOrDefault(c => Equals(c.BindingContext, item));
            cell?.SendTappedInternal();
            // The group argument is always null in this stub, even with IsGroupingEnabled.
            // Xamarin.Forms passes the group that holds the tapped item.
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, IndexOf(item)));
        }

        /// <summary>The row of this item scrolled into view: raises ItemAppearing.</summary>
        public void SendItemAppearing(object item) => ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(item, IndexOf(item)));

        public void SendItemDisappearing(object item) => ItemDisappearing?.Invoke(this, new ItemVisibilityEventArgs(item, IndexOf(item)));
    }
}
