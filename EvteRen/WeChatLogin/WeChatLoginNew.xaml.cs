/*
 * Hosts a web login page in a WebBrowser and turns the code that page redirects with into a
 * signed-in user. Loaded opens the login page. Every Navigating event silences script errors,
 * looks for a code in the target URL and fetches user info with it. It then either publishes the
 * user on the shared event aggregator or reloads the login page and shows an alert.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using EvteRen.Control;
using EvteRen.Event;
using EvteRen.Event.Events;
using EvteRen.Log;
using EvteRen.UIModel;
using EvteRen.Util;

namespace EvteRen.WeChatLogin
{
    /// <summary>
    /// WeChatLoginNew.xaml 的交互逻辑
    /// </summary>
    public partial class WeChatLoginNew : UserControl
    {
        public WeChatLoginNew()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            webBrowser.Navigate(new Uri("http://login.example/user/wx_login"));
        }

        private void WebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            try
            {
                // Runs on every navigation, so script error dialogs stay suppressed on whatever
                // page the browser reaches.
                SetWebBrowserSilent(sender as WebBrowser, true);

                if (e.Uri == null)
                {
                    return;
                }

                string url = e.Uri.ToString();

                if (url.Contains("code="))
                {
                    string[] urlSplits = url.Split(new string[] { "code=" }, StringSplitOptions.RemoveEmptyEntries);
                    // Exactly two parts are needed: a URL ending in code= leaves one part because
                    // empty entries are dropped, and one holding code= twice gives three; both are
                    // ignored.
                    if (urlSplits.Count() == 2)
                    {
                        string tokenWithLast = urlSplits[1];
                        int ampIndex = tokenWithLast.IndexOf("&");
                        // The code ends at the first ampersand, e.g. "cb?code=abc&state=1" splits
                        // to "abc&state=1" and yields "abc".
                        string code = ampIndex >= 0 ? tokenWithLast.Substring(0, ampIndex) : tokenWithLast;
                        webBrowser.Source = null;

                        //请求失败（无应答）时按登录失败处理，重新打开登录页
                        FeedBackResponse<UserInfo> result = JsonConvert.DeserializeObject<FeedBackResponse<UserInfo>>(UtilHelper.Get("https://v2.login.example/user/info?type=wechat&code=" + code)) ?? new FeedBackResponse<UserInfo>();
                        if (result != null)
                        {
                            if (result.success && result.data != null)
                            {
                                //登录成功
                                EventAggregatorRepository.EventAggregator.GetEvent<LoginSuccessInfosEvent>().Publish(result.data);
                                // Cancelling keeps the browser from loading the redirect target
                                // once the user has been published.
                                e.Cancel = true;
                            }
                            else
                            {
                                // A failed response or missing user data reloads the login page so
                                // the user can try again.
                                webBrowser.Navigate(new Uri("http://login.example/user/wx_login"));
                                AlertPopup.ShowDialog(Application.Current.MainWindow, "登录失败，请再次尝试");
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception, such as unparsable JSON, is only logged, and the navigation is
                // not cancelled.
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 解决WebBrowser弹出Script Error弹框
        /// </summary>
        /// <param name="webBrowser"></param>
        /// <param name="silent"></param>
        private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
        {
            try
            {
                // WebBrowser has no public silent setting, so the private underlying browser
                // object is read by reflection; a missing field or null object leaves nothing
                // changed.
                FieldInfo fld = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fld != null)
                {
                    object obj = fld.GetValue(webBrowser);
                    if (obj != null)
                    {
                        obj.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, obj, new object[] { silent });
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }
    }
}
