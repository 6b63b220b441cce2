/*
 * User control that shows the logged-in user's account details and opens the membership purchase
 * dialog over the main window. Logout is requested only by publishing an aggregator event. On
 * load, it copies the current user from SystemVar into its own ShowUserInfoViewModel once. A later
 * change to SystemVar.CurrentUserInfo is not copied by this control's code.
 */
namespace EvteRen.ShowUserInfo
{
    using EvteRen.Charge;
    using EvteRen.Event;
    using EvteRen.Event.Events;
    using EvteRen.UIModel;
    using EvteRen.Util;
    using EvteRen.Log;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    public partial class ShowUserInfoNew : UserControl
    {
        private ShowUserInfoViewModel viewModel;

        public ShowUserInfoNew()
        {

            this.InitializeComponent();
            viewModel = new ShowUserInfoViewModel();
            this.DataContext = viewModel;
        }

        #region Binding
        /// <summary>
        /// Copies only when a user is logged in; otherwise the view model keeps its empty defaults.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (SystemVar.CurrentUserInfo != null)
            {
                viewModel.VipExpiration = SystemVar.CurrentUserInfo.vip_expiration;
                viewModel.LoginType = SystemVar.CurrentUserInfo.login_type;
                viewModel.UserName = SystemVar.CurrentUserInfo.nickname;
                viewModel.IsVip = SystemVar.CurrentUserInfo.vip;
                viewModel.UserID = SystemVar.CurrentUserInfo.id;
                viewModel.IsLife = SystemVar.CurrentUserInfo.life;
            }
        }

        private void OpenMemberOperate_Click(object sender, RoutedEventArgs e)
        {
            ChargeNewWindow.ShowDialog(Application.Current.MainWindow);
        }

        /// <summary>
        /// Only publishes LogOutMemberEvent; the logout itself is left to the event's subscribers.
        /// </summary>
        private void LogOutBtn_Click(object sender, RoutedEventArgs e)
        {
            EventAggregatorRepository.EventAggregator.GetEvent<LogOutMemberEvent>().Publish("");
        }

        /// <summary>
        /// Copies just the user ID to the clipboard, and only when the clicked text contains it.
        /// For example, the text "ID: 1024" with UserID 1024 copies "1024". Clipboard errors are
        /// logged.
        /// </summary>
        private void textblock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (((TextBlock)sender).Text == string.Empty)
            {
                return;
            }
            try
            {
                if (((TextBlock)sender).Text.Contains(this.viewModel.UserID.ToString()))
                {
                    Clipboard.SetDataObject(this.viewModel.UserID.ToString());
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }
        #endregion
    }
}
