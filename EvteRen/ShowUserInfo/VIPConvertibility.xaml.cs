/*
 * User control that shows the user's VIP code with a copy button, plus a button that passes a
 * fixed address to Process.Start. It keeps its own ShowUserInfoViewModel, filled from SystemVar
 * when the control loads.
 */
namespace EvteRen.ShowUserInfo
{
    using EvteRen.Log;
    using EvteRen.UIModel;
    using EvteRen.Util;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// VIPConvertibility.xaml 的交互逻辑
    /// </summary>
    public partial class VIPConvertibility : UserControl
    {
        private ShowUserInfoViewModel viewModel;

        public VIPConvertibility()
        {
            this.InitializeComponent();
            this.viewModel = new ShowUserInfoViewModel();
            this.DataContext = this.viewModel;
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // The check skips only null or empty, so the placeholder 未获得 would be copied if the
            // button were clicked.
            if (!string.IsNullOrEmpty(this.viewModel.panda_vip_code))
            {
                System.Windows.Clipboard.SetDataObject(this.viewModel.panda_vip_code);
            }
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from starting the process is logged and not shown to the user.
                Process.Start("www.vipsite.example");
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A missing user or a blank code leaves the placeholder in place and the copy button
            // hidden.
            if (SystemVar.CurrentUserInfo != null && !string.IsNullOrWhiteSpace(SystemVar.CurrentUserInfo.panda_vip_code))
            {
                this.viewModel.panda_vip_code = SystemVar.CurrentUserInfo.panda_vip_code;
            }
        }
    }
}
