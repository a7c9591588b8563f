/*
 * WebView that intercepts mailto:, tel: and sms: links instead of loading them. Each such
 * navigation is cancelled. If nothing but whitespace follows the scheme, or a mail address reads
 * "undefined" in any letter case, a long alert is shown on the main thread through the IMessage
 * dependency service. Otherwise the link is rebuilt and handed to the device to open. All other
 * URLs navigate normally. Uri is a two-way bindable string that nothing in this class reads.
 */
using System;
using GalneRio.Core.Interfaces;
using Xamarin.Forms;

namespace GalneRio.Core.Controls
{
    public class WebViewComms : WebView
    {
        #region Public Properties
        /// <summary>
        /// Uses the generic, expression-based BindableProperty.Create overload, with null as the
        /// default.
        /// </summary>
        public static readonly BindableProperty UriProperty =
                                 BindableProperty.Create<WebViewComms, string>(p => p.Uri,
                                                                                default(string),
                                                                                defaultBindingMode: BindingMode.TwoWay);

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
        #endregion

        public WebViewComms()
        {
            // Subscribed once in the constructor, so every navigation of this instance passes
            // through the handler.
            Navigating += WebViewComms_Navigating;
        }

        void WebViewComms_Navigating(object sender, WebNavigatingEventArgs e)
        {
			if (e != null)
			{
				if (e.Url != null)
				{
					if (e.Url.StartsWith("mailto:"))
					{
						// Replace strips every occurrence of the prefix, not only the leading one,
						// so "mailto:Undefined" becomes "undefined" after ToLower and shows the
						// alert.
						if (e.Url.Replace("mailto:", "").ToLower().Equals("undefined"))
						{
							// The alert is marshalled to the main thread because it is UI work
							// started from a navigation event.
							Device.BeginInvokeOnMainThread(() =>
							{
								var message = DependencyService.Get<IMessage>();
								message.LongAlert("No email found!");
							});
						}
                        else if (string.IsNullOrWhiteSpace(e.Url.Replace("mailto:", "")))
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                var message = DependencyService.Get<IMessage>();
                                message.LongAlert("No email found!");
                            });
                        }
						else
						{
							// The address is re-prefixed after stripping, so a URL such as
							// "mailto:mailto:x" opens as "mailto:x".
							Device.OpenUri(new Uri(string.Format("mailto:{0}", e.Url.Replace("mailto:", ""))));
						}
						// Cancelling for every mailto: outcome keeps the web view on its current
						// page, whether an alert was shown or the link was opened.
						e.Cancel = true;
					}
                    else if (e.Url.StartsWith("tel:"))
                    {
                        if (string.IsNullOrWhiteSpace(e.Url.Replace("tel:", "")))
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                var message = DependencyService.Get<IMessage>();
                                message.LongAlert("No phone number found!");
                            });
                        }
                        else
                        {
                            Device.OpenUri(new Uri(string.Format("tel:{0}", e.Url.Replace("tel:", ""))));
                        }
                        e.Cancel = true;
                    }
                    else if (e.Url.StartsWith("sms:"))
                    {
                        // sms: links reuse the phone-number alert text, and the same stripping and
                        // re-prefixing as tel:.
                        if (string.IsNullOrWhiteSpace(e.Url.Replace("sms:", "")))
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                var message = DependencyService.Get<IMessage>();
                                message.LongAlert("No phone number found!");
                            });
                        }
                        else
                        {
                            Device.OpenUri(new Uri(string.Format("sms:{0}", e.Url.Replace("sms:", ""))));
                        }
                        e.Cancel = true;
                    }
				}
			}
        }
    }
}
