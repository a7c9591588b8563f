// Stand-in for Xamarin.Forms (not served by NuGet here): Application, Page (alerts, appearing), ContentPage, NavigationPage, MasterDetailPage and INavigation.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>One DisplayAlert/DisplayActionSheet call, as recorded by the stand-in.</summary>
    public class Alert
    {
        public Page Page { get; internal set; }
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public string Accept { get; internal set; }
        public string Cancel { get; internal set; }
        public string Destruction { get; internal set; }
        public string[] Buttons { get; internal set; }
        /// <summary>What the stand-in answered: "true"/"false" for alerts, the chosen button for action sheets, null for one-button alerts.</summary>
        public string Answer { get; internal set; }
        public override string ToString() => $"{Title}: {Message}";
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page), null);
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page), null);

        /// <summary>Every alert and action sheet shown, in order (stand-in only).</summary>
        public static List<Alert> Alerts { get; } = new List<Alert>();

        /// <summary>The answer of the next two-button DisplayAlert (consumed once); when null the accept button is chosen.</summary>
        public static bool? NextAlertAnswer { get; set; }

        /// <summary>The button the next DisplayActionSheet chooses (consumed once); when null the first button (or cancel) is chosen.</summary>
        public static string NextActionSheetAnswer { get; set; }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public event EventHandler LayoutChanged;

        /// <summary>True between SendAppearing and SendDisappearing.</summary>
        public bool HasAppeared { get; private set; }

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;
        protected virtual void LayoutChildren(double x, double y, double width, double height) { }
        public void ForceLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        internal virtual IEnumerable<Page> ShownChildren() => Enumerable.Empty<Page>();

        public void SendAppearing()
        {
            if (HasAppeared) return;
            HasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            Application.Current?.OnPageAppearing(this);
            foreach (Page child in ShownChildren().ToList()) child?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!HasAppeared) return;
            HasAppeared = false;
            foreach (Page child in ShownChildren().ToList()) child?.SendDisappearing();
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        Alert Record(string title, string message, string accept, string cancel)
        {
            var alert = new Alert { Page = this, Title = title, Message = message, Accept = accept, Cancel = cancel };
            lock (Alerts) Alerts.Add(alert);
            return alert;
        }

        /// <summary>
        /// Nothing is shown in this stub: the call is recorded in Alerts and an already-completed
        /// task is returned. In Xamarin.Forms the platform shows a dialog, and the task completes
        /// only when the user dismisses it.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Record(title, message, null, cancel);
            return Task.FromResult(false);
        }

        /// <summary>
        /// No dialog appears in this stub, and the returned task is already complete. The answer is
        /// NextAlertAnswer, or true when it is unset, so with no setup a caller always sees the
        /// accept path. In Xamarin.Forms the task completes with the button the user taps.
        /// </summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            Alert alert = Record(title, message, accept, cancel);
            bool answer;
            lock (Alerts)
            {
                answer = NextAlertAnswer ?? true;
                NextAlertAnswer = null;
            }
            alert.Answer = answer ? "true" : "false";
            return Task.FromResult(answer);
        }

        /// <summary>
        /// The answer is taken at once in this order: NextActionSheetAnswer, the first button,
        /// destruction, cancel. For example, with buttons "A" and "B" and nothing preset, the
        /// answer is "A". In Xamarin.Forms the platform shows the sheet and the task completes with
        /// the user's choice.
        /// </summary>
        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            Alert alert = Record(title, null, null, cancel);
            alert.Destruction = destruction;
            alert.Buttons = buttons ?? new string[0];
            string answer;
            lock (Alerts)
            {
                answer = NextActionSheetAnswer ?? alert.Buttons.FirstOrDefault() ?? destruction ?? cancel;
                NextActionSheetAnswer = null;
            }
            alert.Answer = answer;
            return Task.FromResult(answer);
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) =>
            {
                var page = (ContentPage)b;
                page.RemoveLogicalChild(o as Element);
                page.AddLogicalChild(n as Element);
            });

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) { Page = page ?? throw new ArgumentNullException(nameof(page)); }
        public Page Page { get; }
    }

    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        IReadOnlyList<Page> NavigationStack { get; }
        void InsertPageBefore(Page page, Page before);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    /// <summary>The Navigation of an element: every call goes to the nearest enclosing NavigationPage at the time of the call.</summary>
    sealed class NavigationProxy : INavigation
    {
        readonly Element _owner;
        public NavigationProxy(Element owner) { _owner = owner; }

        NavigationPage Find()
        {
            for (Element e = _owner; e != null; e = e.Parent)
                if (e is NavigationPage np) return np;
            return null;
        }

        NavigationPage Require()
        {
            NavigationPage np = Find();
            if (np == null) throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            return np;
        }

        public IReadOnlyList<Page> NavigationStack => Find()?.StackSnapshot() ?? new ReadOnlyCollection<Page>(new List<Page>());
        public IReadOnlyList<Page> ModalStack => Application.ModalPages();

        public void InsertPageBefore(Page page, Page before) => Require().InsertPageBefore(page, before);
        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated) => Require().PopAsync(animated);
        public Task PopToRootAsync() => PopToRootAsync(true);
        public Task PopToRootAsync(bool animated) => Require().PopToRootAsync(animated);
        public Task PushAsync(Page page) => PushAsync(page, true);
        /// <summary>
        /// The animated flag is ignored throughout this proxy. Xamarin.Forms passes it to the
        /// platform to animate the transition.
        /// </summary>
        public Task PushAsync(Page page, bool animated) => Require().PushAsync(page, animated);
        public void RemovePage(Page page) => Require().RemovePage(page);
        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated) => Application.PushModal(page);
        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated) => Application.PopModal();
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(Page), null);
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(Page), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty TitleIconImageSourceProperty = BindableProperty.CreateAttached("TitleIconImageSource", typeof(ImageSource), typeof(NavigationPage), null);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null);
        public static readonly BindableProperty IconColorProperty = BindableProperty.CreateAttached("IconColor", typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
        static readonly BindablePropertyKey CurrentPagePropertyKey = BindableProperty.CreateReadOnly(nameof(CurrentPage), typeof(Page), typeof(NavigationPage), null);
        public static readonly BindableProperty CurrentPageProperty = CurrentPagePropertyKey.BindableProperty;
        static readonly BindablePropertyKey RootPagePropertyKey = BindableProperty.CreateReadOnly(nameof(RootPage), typeof(Page), typeof(NavigationPage), null);
        public static readonly BindableProperty RootPageProperty = RootPagePropertyKey.BindableProperty;

        readonly List<Page> _stack = new List<Page>();

        public NavigationPage() { }

        public NavigationPage(Page root)
        {
            if (root == null) throw new ArgumentNullException(nameof(root));
            AddToStack(root);
        }

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Page CurrentPage => (Page)GetValue(CurrentPageProperty);
        public Page RootPage => (Page)GetValue(RootPageProperty);
        public int StackDepth { get { lock (_stack) return _stack.Count; } }

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;
        public event EventHandler<NavigationEventArgs> PoppedToRoot;

        public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static ImageSource GetTitleIconImageSource(BindableObject bindable) => (ImageSource)bindable.GetValue(TitleIconImageSourceProperty);
        public static void SetTitleIconImageSource(BindableObject bindable, ImageSource value) => bindable.SetValue(TitleIconImageSourceProperty, value);
        public static View GetTitleView(BindableObject bindable) => (View)bindable.GetValue(TitleViewProperty);
        public static void SetTitleView(BindableObject bindable, View value) => bindable.SetValue(TitleViewProperty, value);
        public static Color GetIconColor(BindableObject bindable) => (Color)bindable.GetValue(IconColorProperty);
        public static void SetIconColor(BindableObject bindable, Color value) => bindable.SetValue(IconColorProperty, value);

        internal IReadOnlyList<Page> StackSnapshot()
        {
            lock (_stack) return new ReadOnlyCollection<Page>(_stack.ToList());
        }

        internal override IEnumerable<Page> ShownChildren()
        {
            Page current = CurrentPage;
            return current == null ? Enumerable.Empty<Page>() : new[] { current };
        }

        void AddToStack(Page page)
        {
            lock (_stack)
            {
                if (_stack.Contains(page)) throw new InvalidOperationException("Page must not already be on the navigation stack.");
                _stack.Add(page);
            }
            AddLogicalChild(page);
            UpdateCurrent();
        }

        void UpdateCurrent()
        {
            lock (_stack)
            {
                SetValue(CurrentPagePropertyKey, _stack.LastOrDefault());
                SetValue(RootPagePropertyKey, _stack.FirstOrDefault());
            }
        }

        public Task PushAsync(Page page) => PushAsync(page, true);

        /// <summary>
        /// The returned task is complete as soon as the stack and the appearing events are updated.
        /// In Xamarin.Forms it completes after the platform finishes the push.
        /// </summary>
        public Task PushAsync(Page page, bool animated)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            Page previous = CurrentPage;
            if (HasAppeared) previous?.SendDisappearing();
            AddToStack(page);
            if (HasAppeared) page.SendAppearing();
            Pushed?.Invoke(this, new NavigationEventArgs(page));
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated)
        {
            Page popped;
            lock (_stack)
            {
                if (_stack.Count <= 1) return Task.FromResult<Page>(null);
                popped = _stack[_stack.Count - 1];
            }
            if (HasAppeared) popped.SendDisappearing();
            lock (_stack) _stack.Remove(popped);
            RemoveLogicalChild(popped);
            UpdateCurrent();
            if (HasAppeared) CurrentPage?.SendAppearing();
            Popped?.Invoke(this, new NavigationEventArgs(popped));
            return Task.FromResult(popped);
        }

        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated)
        {
            List<Page> removed;
            lock (_stack)
            {
                if (_stack.Count <= 1) return Task.CompletedTask;
                removed = _stack.Skip(1).ToList();
            }
            if (HasAppeared) CurrentPage?.SendDisappearing();
            lock (_stack) _stack.RemoveRange(1, _stack.Count - 1);
            foreach (Page p in removed) RemoveLogicalChild(p);
            UpdateCurrent();
            if (HasAppeared) CurrentPage?.SendAppearing();
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(RootPage));
            return Task.CompletedTask;
        }

        internal void InsertPageBefore(Page page, Page before)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            lock (_stack)
            {
                int index = _stack.IndexOf(before);
                if (index < 0) throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
                if (_stack.Contains(page)) throw new ArgumentException("Cannot insert page which is already in the navigation stack");
                _stack.Insert(index, page);
            }
            AddLogicalChild(page);
            UpdateCurrent();
        }

        internal void RemovePage(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (page == CurrentPage && page == RootPage) throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page.");
            if (page == CurrentPage)
            {
                PopAsync(false);
                return;
            }
            lock (_stack)
            {
                if (!_stack.Remove(page)) throw new ArgumentException("Page to remove must be contained on this navigation stack");
            }
            RemoveLogicalChild(page);
            UpdateCurrent();
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage?.SendBackButtonPressed() == true) return true;
            if (StackDepth > 1)
            {
                PopAsync();
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }

    public class MasterDetailPage : Page
    {
        public static readonly BindableProperty IsGestureEnabledProperty = BindableProperty.Create(nameof(IsGestureEnabled), typeof(bool), typeof(MasterDetailPage), true);
        public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(MasterDetailPage), false,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((MasterDetailPage)b).IsPresentedChanged?.Invoke(b, EventArgs.Empty));
        public static readonly BindableProperty MasterBehaviorProperty = BindableProperty.Create(nameof(MasterBehavior), typeof(MasterBehavior), typeof(MasterDetailPage), MasterBehavior.Default);

        Page _master;
        Page _detail;

        public Page Master
        {
            get => _master;
            // This stub accepts a Master page whose Title is null. Xamarin.Forms throws
            // InvalidOperationException in that case.
            set => Replace(ref _master, value);
        }

        public Page Detail
        {
            get => _detail;
            set => Replace(ref _detail, value);
        }

        void Replace(ref Page field, Page value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (ReferenceEquals(field, value)) return;
            OnPropertyChanging(name);
            Page old = field;
            if (old != null)
            {
                if (HasAppeared) old.SendDisappearing();
                RemoveLogicalChild(old);
            }
            field = value;
            if (value != null)
            {
                AddLogicalChild(value);
                if (HasAppeared) value.SendAppearing();
            }
            OnPropertyChanged(name);
        }

        public bool IsGestureEnabled { get => (bool)GetValue(IsGestureEnabledProperty); set => SetValue(IsGestureEnabledProperty, value); }
        public bool IsPresented { get => (bool)GetValue(IsPresentedProperty); set => SetValue(IsPresentedProperty, value); }
        public MasterBehavior MasterBehavior { get => (MasterBehavior)GetValue(MasterBehaviorProperty); set => SetValue(MasterBehaviorProperty, value); }

        public event EventHandler IsPresentedChanged;
        public event EventHandler BackButtonPressed;

        internal override IEnumerable<Page> ShownChildren() => new[] { _master, _detail }.Where(p => p != null);

        protected override bool OnBackButtonPressed()
        {
            if (IsPresented && Master != null && Master.SendBackButtonPressed()) return true;
            if (Detail != null && Detail.SendBackButtonPressed()) return true;
            return base.OnBackButtonPressed();
        }
    }

    public class Application : Element
    {
        static Application s_current;
        static readonly List<Page> s_modal = new List<Page>();

        Page _mainPage;
        ResourceDictionary _resources;

        public Application()
        {
            Current = this;
        }

        public static Application Current
        {
            get => s_current;
            set => s_current = value;
        }

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                if (ReferenceEquals(_mainPage, value)) return;
                OnPropertyChanging();
                Page old = _mainPage;
                if (old != null)
                {
                    old.SendDisappearing();
                    RemoveLogicalChild(old);
                }
                _mainPage = value;
                AddLogicalChild(value);
                OnPropertyChanged();
                value.SendAppearing();
            }
        }

        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set
            {
                if (ReferenceEquals(_resources, value)) return;
                OnPropertyChanging();
                _resources = value;
                DynamicResources.Changed(null);
                OnPropertyChanged();
            }
        }

        internal override ResourceDictionary ResourcesIfAny => _resources;

        /// <summary>
        /// This stub starts Properties empty on every run. Xamarin.Forms loads the saved values
        /// from storage.
        /// </summary>
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        /// <summary>
        /// Does nothing in this stub, so Properties are never persisted. Xamarin.Forms writes them
        /// to storage.
        /// </summary>
        public Task SavePropertiesAsync() => Task.CompletedTask;

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        public void SendStart() => OnStart();
        public void SendSleep() => OnSleep();
        public void SendResume() => OnResume();

        /// <summary>Raised for each page that appears (the platform makes its renderers then).</summary>
        public event EventHandler<Page> PageAppearing;

        internal void OnPageAppearing(Page page) => PageAppearing?.Invoke(this, page);

        public event EventHandler<ModalPushedEventArgs> ModalPushed;
        public event EventHandler<ModalPoppedEventArgs> ModalPopped;

        internal static IReadOnlyList<Page> ModalPages()
        {
            lock (s_modal) return new ReadOnlyCollection<Page>(s_modal.ToList());
        }

        internal static Task PushModal(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            Application app = Current;
            Page under;
            lock (s_modal) under = s_modal.LastOrDefault() ?? app?.MainPage;
            under?.SendDisappearing();
            lock (s_modal) s_modal.Add(page);
            app?.AddLogicalChild(page);
            page.SendAppearing();
            app?.ModalPushed?.Invoke(app, new ModalPushedEventArgs(page));
            return Task.CompletedTask;
        }

        internal static Task<Page> PopModal()
        {
            Application app = Current;
            Page page;
            lock (s_modal)
            {
                if (s_modal.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
                page = s_modal[s_modal.Count - 1];
                s_modal.RemoveAt(s_modal.Count - 1);
            }
            page.SendDisappearing();
            app?.RemoveLogicalChild(page);
            Page now;
            lock (s_modal) now = s_modal.LastOrDefault() ?? app?.MainPage;
            now?.SendAppearing();
            app?.ModalPopped?.Invoke(app, new ModalPoppedEventArgs(page));
            return Task.FromResult(page);
        }
    }

    public class ModalEventArgs : EventArgs
    {
        public ModalEventArgs(Page modal) { Modal = modal; }
        public Page Modal { get; }
    }

    public class ModalPushedEventArgs : ModalEventArgs { public ModalPushedEventArgs(Page modal) : base(modal) { } }
    public class ModalPoppedEventArgs : ModalEventArgs { public ModalPoppedEventArgs(Page modal) : base(modal) { } }
}
