/*
 * Runs QQ OAuth sign-in inside an embedded web browser and passes the signed-in user to the rest
 * of the application. On load, the browser opens the authorize page with a fresh random state.
 * Each navigation is then checked, and one that reaches the callback path with a code and the
 * matching state sends the code to the user-info service. A successful answer is published as a
 * LoginSuccessInfosEvent and the window closes; a failed one restarts authorization and shows an
 * alert. ShowDialog and Window_Closed dim and restore the owner's content the same way
 * PaySuccessWindow does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Interop;
using System.Security.Cryptography;
using EvteRen.Log;
using EvteRen.Control;

using EvteRen.Util;
using EvteRen.Event.Events;
using Newtonsoft.Json;
using EvteRen.UIModel;
using EvteRen.Event;
namespace EvteRen.QQLogin
{
    /// <summary>
    /// QQLogin.xaml 的交互逻辑
    /// </summary>
    public partial class QQLogin : Window
    {
        private string app_id = "YOUR_APP_ID";
        private string app_secret = "YOUR_APP_SECRET";
        private string uriBack = "http://pdfconvert.example/login/callback";
        private string oauthState;
        public QQLogin()
        {
            InitializeComponent();
           
        }
       
        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
            LoginWindowNew.ShowDialog(Application.Current.MainWindow);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            webBrowser.Navigate(BuildAuthorizeUrl());
        }

        private string BuildAuthorizeUrl()
        {
            byte[] bytes = new byte[16];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            // The 16 random bytes become 32 hex characters once BitConverter's hyphens are
            // removed, so 0A-1B-… becomes 0A1B…; each call replaces oauthState, so a callback that
            // carries an older state no longer matches.
            oauthState = BitConverter.ToString(bytes).Replace("-", "");
            return "https://graph.qq.com/oauth2.0/authorize?response_type=code&client_id=" + app_id + "&redirect_uri=" + uriBack + "&scope=get_user_info,add_share,add_pic_t&state=" + oauthState;
        }

        /// <summary>
        /// Returns the raw, not URL-decoded, value of the first pair whose name matches exactly, or
        /// null if none does. For ?code=ab&amp;state=F0 and the name "state" it returns "F0". Pairs
        /// with no '=' or with an empty name fail idx &gt; 0 and are skipped.
        /// </summary>
        private static string GetQueryValue(Uri uri, string name)
        {
            string query = uri.Query.TrimStart('?');
            foreach (string pair in query.Split('&'))
            {
                int idx = pair.IndexOf('=');
                if (idx > 0 && pair.Substring(0, idx) == name)
                {
                    return pair.Substring(idx + 1);
                }
            }
            return null;
        }

        private void WebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            try
            {
                // This runs on every navigation and returns quietly while the underlying ActiveX
                // browser is not there yet; silent mode stops the login pages from raising
                // script-error dialogs.
                SetWebBrowserSilent(sender as WebBrowser, true);
                if (e.Uri == null)
                {
                    return;
                }
                Uri callbackUri = new Uri(uriBack);
                // Only navigations to the callback address go further. Scheme, host and path are
                // compared case-insensitively and the query is ignored, so every other page of the
                // login flow loads normally.
                if (!e.Uri.IsAbsoluteUri || !string.Equals(e.Uri.GetLeftPart(UriPartial.Path), callbackUri.GetLeftPart(UriPartial.Path), StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                {
                    string codeStr = GetQueryValue(e.Uri, "code");
                    string stateStr = GetQueryValue(e.Uri, "state");
                    if (!string.IsNullOrEmpty(codeStr) && !string.IsNullOrEmpty(oauthState) && string.Equals(stateStr, oauthState, StringComparison.Ordinal))
                    {
                        // Clearing the source first stops the callback page from showing while the
                        // user info is fetched; a request that gets no answer counts as a failed
                        // lookup, so the authorize page comes back.
                        this.webBrowser.Source =  null;
                        // A null deserialization result is replaced with an empty response, so the
                        // checks below read an object instead of dereferencing null.
                        FeedBackResponse<UserInfo> userInfo = JsonConvert.DeserializeObject<FeedBackResponse<UserInfo>>(UtilHelper.Get("https://api.pdfconvert.example/user/info?type=qq&code=" + codeStr)) ?? new FeedBackResponse<UserInfo>();
                        if (userInfo != null)
                        {
                            if (userInfo.success && userInfo.data != null)
                            {
                                EventAggregatorRepository.EventAggregator.GetEvent<LoginSuccessInfosEvent>().Publish(userInfo.data);
                                // Cancelling stops the browser from loading the callback page;
                                // Close is queued on the dispatcher, so it runs after this event
                                // handler returns.
                                e.Cancel = true;
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.Close();
                                }));
                            }
                            else
                            {
                                this.webBrowser.Navigate(BuildAuthorizeUrl());
                                AlertPopup.ShowDialog(Application.Current.MainWindow, "登录失败，请再次尝试");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
        {
            try
            {
                var fi = typeof(WebBrowser).GetField("_axIWebBrowser2",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (fi == null) return;
                var o = fi.GetValue(webBrowser);
                if (o == null) return;
                o.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, o, new object[] { silent });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

 

        public static void ShowDialog(Window owner)
        {
            Grid bgGrid = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0))
            };

            UIElement originalOwnerContent = owner.Content as UIElement;
            // The content is detached first because an element can have only one logical parent;
            // adding it to the Grid while it is still the window's content would throw.
            owner.Content = null;

            Grid styleContainer = new Grid();
            styleContainer.Children.Add(originalOwnerContent);
            styleContainer.Children.Add(bgGrid);

           owner.Content = styleContainer;

           QQLogin win = new QQLogin
            {
                Owner = owner
            };
          
            win.ShowDialog();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Grid grid = this.Owner.Content as Grid;
            // This expects the owner's content to still be the Grid built by ShowDialog, with the
            // original content as its first child.
            UIElement uiElement = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            grid.Children.Remove(uiElement);
            this.Owner.Content = uiElement;
        }
    }
}
