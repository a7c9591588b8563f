// Stands in for Rg.Plugins.Popup.Services.PopupNavigation, Rg.Plugins.Popup.Contracts.IPopupNavigation and
// Rg.Plugins.Popup.Extensions.NavigationExtension (Rg.Plugins.Popup 1.x, not served): one stack of popups
// shown over the app; a page gets OnAppearing when pushed and OnDisappearing when popped.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();

        // Popups are pushed on the main thread and popped from any thread (PopUpTandC pops from Task.Run).
        class PopupStackNavigation : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack
            {
                get { lock (stack) return stack.ToArray(); }
            }

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                lock (stack)
                {
                    if (stack.Contains(page))
                        return Task.CompletedTask;
                    stack.Add(page);
                }
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                PopupPage page;
                lock (stack)
                {
                    if (stack.Count == 0)
                        return Task.CompletedTask;
                    page = stack[stack.Count - 1];
                    stack.RemoveAt(stack.Count - 1);
                }
                page.SendDisappearing();
                return Task.CompletedTask;
            }

            public async Task PopAllAsync(bool animate = true)
            {
                while (PopupStack.Count > 0)
                    await PopAsync(animate);
            }
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}

namespace Rg.Plugins.Popup.Events
{
    // Only imported by the app (no event of the plug-in is used); this keeps the namespace in the assembly.
    static class NamespaceMarker
    {
    }
}
