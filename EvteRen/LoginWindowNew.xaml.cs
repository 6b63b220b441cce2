/*
 * Hosts the sign-in dialog: an embedded browser shows the WeChat login page, and when it is about
 * to navigate to a URL carrying a code= parameter, that code is sent to the user-info service and
 * a successful reply is published as LoginSuccessInfosEvent. The same event closes the window,
 * whether it is raised here or by the PhoneLoginNew control placed in the phone panel. The window
 * must be opened through ShowDialog, which wraps the owner's content in a grey cover;
 * Window_Closed unwraps it by taking the first child back out. The Tag-driven button handler
 * switches between the WeChat and phone panels, or hands off to the QQ dialog. MainWindowViewModel
 * is a separate pair of change-notifying text properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using EvteRen.Util;
using EvteRen.QQLogin;
using System.Windows.Threading;
using EvteRen.UIModel;
using EvteRen.Control;
using EvteRen.Event.Events;
using Newtonsoft.Json;
using EvteRen.Event;
using EvteRen.Log;
using Microsoft.Practices.Prism.ViewModel;

namespace EvteRen
{
    public partial class LoginWindowNew : Window
    {
        public LoginWindowNew()
        {
            InitializeComponent();
            // Loads the login page at construction so it is ready when the dialog appears; a
            // failed login navigates back to this same page.
            webBrowser.Navigate("http://portal.example/user/wx_login");
            // Any publisher of LoginSuccessInfosEvent closes this window through this
            // subscription, including PhoneLoginNew's background task.
            EventAggregatorRepository.EventAggregator.GetEvent<LoginSuccessInfosEvent>().Subscribe(LoginSuccessInfos);
            BroswerHelper.SetWebBrowserFeatures(BroswerHelper.GetBrowserVersion());
        }

        public void LoginSuccessInfos(UserInfo userInfo)
        {
            // The event can be published from a worker thread, so the close is marshalled to this
            // window's dispatcher, and Background priority lets already queued work run first.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
            }), DispatcherPriority.Background);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged by pressing the left mouse button anywhere on the grid.
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void WebBrowser_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // Any exception here, including a failed request or invalid JSON, is logged and
            // swallowed so navigation is not interrupted.
            try
            {
                // Called on every navigation because the underlying browser object may not exist
                // yet on early calls, in which case the method just returns.
                SetWebBrowserSilent(sender as WebBrowser, true);
                if (e.Uri == null)
                {
                    return;
                }
                var currentUri = e.Uri.ToString();
                if (currentUri.Contains("code="))
                {
                    // Example: a URL ending in ?code=abc&state=1 splits into two parts, and the
                    // second part is abc&state=1. A URL with two code= occurrences gives three
                    // parts and is ignored. A URL ending in code= gives one part and is also
                    // ignored.
                    var list = currentUri.Split(new string[] { "code=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (list.Count() == 2)
                    {
                        var temp = list[1];
                        var end = temp.IndexOf("&");
                        // For abc&state=1 the first & is at index 3, which yields the code abc;
                        // with no & the whole tail is the code.
                        var code = end >= 0 ? temp.Substring(0, end) : temp;
                        webBrowser.Source = null;

                        //请求失败（无应答）时按登录失败处理，重新打开登录页
                        var tmpObj = JsonConvert.DeserializeObject<FeedBackResponse<UserInfo>>(UtilHelper.Get("https://v2.portal.example/user/info?type=wechat&code=" + code + "")) ?? new FeedBackResponse<UserInfo>();
                        if (tmpObj != null)
                        {
                            if (tmpObj.success && tmpObj.data != null)
                            {
                                EventAggregatorRepository.EventAggregator.GetEvent<LoginSuccessInfosEvent>().Publish(tmpObj.data);
                                // The navigation is cancelled only on success, so the browser does
                                // not load the redirect that carries the code; the window then
                                // closes through the event handler.
                                e.Cancel = true;
                            }
                            else
                            {
                                // On a failed reply the login page is reloaded so the user can try
                                // again, and an alert is shown over the main window.
                                webBrowser.Navigate("http://portal.example/user/wx_login");
                                AlertPopup.ShowDialog(Application.Current.MainWindow, "登录失败，请再次尝试");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //错误日志
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 设置浏览器的Silent属性，不弹出脚本错误等对话框
        /// </summary>
        /// <param name="webBrowser"></param>
        /// <param name="silent"></param>
        private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
        {
            try
            {
                // Reads the WPF control's private ActiveX browser field by reflection and sets its
                // Silent property late-bound; if the field is absent or still null, nothing
                // happens.
                var fieldInfo = typeof(WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic);
                if (fieldInfo == null) return;
                var objComWebBrowser = fieldInfo.GetValue(webBrowser);
                if (objComWebBrowser == null) return;
                objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, objComWebBrowser,
                    new object[] { silent });
            }
            catch (Exception ex)
            {
                //错误日志
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = sender as Button;
                if (btn != null)
                {
                    // The button's Tag picks the action. WeChat and Phone swap which panel and
                    // which switch button are visible, and QQ hands off to another dialog.
                    var strTag = btn.Tag.ToString();
                    switch (strTag)
                    {
                        case "WeChat":
                            {
                                wechat.Visibility = System.Windows.Visibility.Visible;
                                phone.Visibility = System.Windows.Visibility.Collapsed;
                                phonelogin.Visibility = System.Windows.Visibility.Visible;
                                wechatLogin.Visibility = System.Windows.Visibility.Collapsed;

                            }
                            break;
                        case "QQ":
                            {
                                // Closing first runs Window_Closed, which restores the owner's
                                // original content before the QQ dialog opens over it.
                                this.Close();
                                QQLogin.QQLogin.ShowDialog(Application.Current.MainWindow);
                            }
                            break;
                        case "Phone":
                            {
                                // A new PhoneLoginNew replaces any earlier one each time, so
                                // previous input and countdown display are dropped.
                                phone.Children.Clear();
                                PhoneLoginNew ph = new PhoneLoginNew();
                                phone.Children.Add(ph);
                                wechat.Visibility = System.Windows.Visibility.Collapsed;
                                phone.Visibility = System.Windows.Visibility.Visible;
                                phonelogin.Visibility = System.Windows.Visibility.Collapsed;
                                wechatLogin.Visibility = System.Windows.Visibility.Visible;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                //错误日志
                LogHelper.Instance.Error(ex.ToString());
                // Unlike the navigation handler, this handler rethrows failures after logging
                // them.
                throw;
            }
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SysCloseBtnBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 打开登录页面，使得主窗口变灰
        /// </summary>
        /// <param name="owner"></param>
        public static void ShowDialog(Window owner)
        {
            // An alpha of 28 out of 255 gives a faint dark overlay across the owner.
            Grid cover = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0)),
            };
            UIElement root = owner.Content as UIElement;
            owner.Content = null;
            Grid g = new Grid();
            // The original content must be added first, at index 0, because Window_Closed restores
            // whatever sits at that index.
            g.Children.Add(root);
            g.Children.Add(cover);
            owner.Content = g;
            LoginWindowNew childWindow = new LoginWindowNew();

            childWindow.Owner = owner;
            // This call is modal and returns only after the login window has closed.
            childWindow.ShowDialog();

        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Assumes the window was opened via ShowDialog, so Owner is set and its content is the
            // wrapping Grid.
            Grid g = this.Owner.Content as Grid;
            UIElement root = VisualTreeHelper.GetChild(g, 0) as UIElement;
            g.Children.Remove(root);
            this.Owner.Content = root;

        }
    }

    /// <summary>
    /// Both properties raise change notification by name, and the string passed must match the
    /// property name for bindings to refresh.
    /// </summary>
    public class MainWindowViewModel : NotificationObject
    {
        public MainWindowViewModel()
        {

        }
        public string _currentVersion = "";
        /// <summary>
        /// The default member text is shown until MemberInfo is assigned.
        /// </summary>
        public string _memberInfo = "开通会员";

        /// <summary>
        /// 当前版本号
        /// </summary>
        public string CurrentVersion
        {
            get
            {
                return _currentVersion;
            }
            set
            {
                _currentVersion = value;
                RaisePropertyChanged("CurrentVersion");
            }
        }

        /// <summary>
        /// 会员信息
        /// </summary>
        public string MemberInfo
        {
            get
            {
                return _memberInfo;
            }
            set
            {
                _memberInfo = value;
                RaisePropertyChanged("MemberInfo");
            }
        }
    }
}
