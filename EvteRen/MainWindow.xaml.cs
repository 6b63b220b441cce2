/*
 * Runs the main window. It switches between the home panel and a single PDF conversion page, and
 * keeps the login button, user name and membership label in step with SystemVar.CurrentUserInfo.
 * Login, logout, user-update, open-member and return-home events from the shared aggregator all
 * reach it through Dispatcher.BeginInvoke, so handlers touch controls only on the UI thread. On
 * load it closes the splash window and checks the server for a newer version in the background.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using EvteRen.Charge;
using EvteRen.Control;
using EvteRen.Event;
using EvteRen.Event.Events;
using EvteRen.Log;
using EvteRen.UIModel;
using EvteRen.Util;
using EvteRen.View;
using Newtonsoft.Json;

namespace EvteRen
{
    /// <summary>
    /// 主窗口：首页、PDF转换页，以及登录、会员、反馈、更新、关于、退出
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 启动页，主窗口加载完后关闭
        /// </summary>
        public static Window window;

        private MainWindowViewModel viewModel;

        /// <summary>
        /// PDF转换页，只创建一次
        /// </summary>
        private PDFToDocument pdfToDocument;

        public MainWindow()
        {
            InitializeComponent();
            // The view model must be the DataContext before any event arrives, because
            // RefreshUserInfo writes the membership label into it.
            viewModel = new MainWindowViewModel() { CurrentVersion = SystemVar.CurrentVersion };
            this.DataContext = viewModel;
            // 事件可能在后台线程发布，界面更新都回到UI线程
            EventAggregatorRepository.EventAggregator.GetEvent<LoginSuccessInfosEvent>().Subscribe(x => Dispatcher.BeginInvoke(new Action(() =>
            {
                SystemVar.CurrentUserInfo = x;
                RefreshUserInfo();
            })));
            // The payload is ignored and SystemVar.CurrentUserInfo is re-read, so whoever
            // publishes this event must update that value first.
            EventAggregatorRepository.EventAggregator.GetEvent<UpdateUserInfoEvent>().Subscribe(x => Dispatcher.BeginInvoke(new Action(RefreshUserInfo)));
            EventAggregatorRepository.EventAggregator.GetEvent<OpenMemberEvent>().Subscribe(x => Dispatcher.BeginInvoke(new Action(OpenMember)));
            EventAggregatorRepository.EventAggregator.GetEvent<LogOutMemberEvent>().Subscribe(x => Dispatcher.BeginInvoke(new Action(() =>
            {
                SystemVar.CurrentUserInfo = null;
                UserInfoPopup.IsOpen = false;
                RefreshUserInfo();
            })));
            EventAggregatorRepository.EventAggregator.GetEvent<ReturnMainWindowEvent>().Subscribe(x => Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only hides the conversion page, so pdfToDocument keeps its state for the next
                // visit.
                PageHost.Visibility = Visibility.Collapsed;
                HomePage.Visibility = Visibility.Visible;
            })));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //关闭启动页
            if (window != null)
            {
                // The queued action runs on the splash window's own dispatcher, so
                // Dispatcher.CurrentDispatcher there is the splash dispatcher, and InvokeShutdown
                // ends that loop. This relies on the splash running on its own thread. Otherwise
                // the main window's dispatcher would be shut down too.
                window.Dispatcher.BeginInvoke(new Action(() =>
                {
                    window.Close();
                    Dispatcher.CurrentDispatcher.InvokeShutdown();
                }));
            }
            //有新版本时提示更新
            Task.Factory.StartNew(() =>
            {
                // Runs on a pool thread because the request can block up to the 10-second timeout.
                // Only the dialog is sent back to the UI thread.
                VersionInfo versionInfo = GetNewVersion();
                if (versionInfo != null)
                {
                    Dispatcher.BeginInvoke(new Action(() => UpdateInfoWindow.ShowDialog(this, versionInfo)));
                }
            });
        }

        /// <summary>
        /// 与当前版本不同的最新版本；没有或获取失败时为null
        /// </summary>
        private static VersionInfo GetNewVersion()
        {
            var result = JsonConvert.DeserializeObject<FeedBackResponse<VersionInfo>>(UtilHelper.Post("info/version", "", ""));
            // The test is plain string inequality, not an ordering: server "2.1.0" against current
            // "2.0.0" returns the data, and any other differing string does too. Equal strings, or
            // the null that an empty failed reply deserializes to, give null.
            if (result != null && result.success && result.data != null && result.data.version != SystemVar.CurrentVersion)
            {
                return result.data;
            }
            return null;
        }

        /// <summary>
        /// 按登录状态显示登录按钮或用户名，以及会员信息
        /// </summary>
        private void RefreshUserInfo()
        {
            UserInfo user = SystemVar.CurrentUserInfo;
            LoginBtn.Visibility = user == null ? Visibility.Visible : Visibility.Collapsed;
            UserBtn.Visibility = user == null ? Visibility.Collapsed : Visibility.Visible;
            UserBtn.Content = user?.nickname;
            // Label choice: no user or vip false gives 开通会员; vip with life gives 终身会员; vip alone
            // gives VIP会员.
            viewModel.MemberInfo = user == null || !user.vip ? "开通会员" : (user.life ? "终身会员" : "VIP会员");
        }

        /// <summary>
        /// 打开会员中心，未登录时先登录
        /// </summary>
        private void OpenMember()
        {
            if (SystemVar.CurrentUserInfo == null)
            {
                LoginWindowNew.ShowDialog(this);
            }
            // Checked again after the modal login dialog closes, so the charge window opens only
            // if that login actually set a user.
            if (SystemVar.CurrentUserInfo != null)
            {
                ChargeNewWindow.ShowDialog(this);
            }
        }

        #region 按钮事件
        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws when the left button is no longer held, as after a very quick click.
            // The error is only logged.
            try
            {
                this.DragMove();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void PDFToDocumentBtn_Click(object sender, RoutedEventArgs e)
        {
            // Created on the first click and reused afterwards, so the page is built once and
            // keeps its state.
            if (pdfToDocument == null)
            {
                pdfToDocument = new PDFToDocument();
                PageHost.Content = pdfToDocument;
            }
            HomePage.Visibility = Visibility.Collapsed;
            PageHost.Visibility = Visibility.Visible;
        }

        private void LoginBtn_Click(object sender, RoutedEventArgs e)
        {
            LoginWindowNew.ShowDialog(this);
        }

        private void UserBtn_Click(object sender, RoutedEventArgs e)
        {
            UserInfoPopup.IsOpen = true;
        }

        private void MemberBtn_Click(object sender, RoutedEventArgs e)
        {
            OpenMember();
        }

        private void FeedbackBtn_Click(object sender, RoutedEventArgs e)
        {
            FeedBackWindow.ShowDialog(this);
        }

        private void CheckUpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            VersionInfo versionInfo = GetNewVersion();
            VersionInfoWindow.ShowDialog(this, versionInfo == null ? "" : versionInfo.version);
        }

        private void AboutBtn_Click(object sender, RoutedEventArgs e)
        {
            AboutSoftWindow.ShowDialog(this);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            if (CloseWindowPopup.ShowDialog(this))
            {
                Application.Current.Shutdown();
            }
        }
        #endregion
    }
}
