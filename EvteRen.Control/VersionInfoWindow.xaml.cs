/*
 * Shows a modal version window over a dimmed owner window, reporting either that the current
 * version is up to date or that a newer one exists. The constructor picks the message and the
 * button label, and the button handler branches on that label text. ShowDialog and Window_Closed
 * wrap and unwrap the owner's content together with a translucent mask.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvteRen.Log;
using EvteRen.Util;

namespace EvteRen.Control
{
    /// <summary>
    /// VersionInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VersionInfoWindow : Window
    {
        public VersionInfoWindow(string version = "")
        {
            InitializeComponent();

            // An empty or whitespace version means there is no update, so the text shows
            // SystemVar.CurrentVersion; otherwise the given version is shown after a V, so "2.1"
            // becomes V2.1.
            if (String.IsNullOrWhiteSpace(version))
            {
                this.VersionInfo.Text = String.Format("当前已是最新版本：V{0}", SystemVar.CurrentVersion);
                this.btnUpdate.Content = "知道了";
            }
            else {
                this.VersionInfo.Text = String.Format("发现新版本：V{0}", version);
                this.btnUpdate.Content = "立即更新";
            }
        }

        private void SysCloseBtnBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        public static void ShowDialog(Window owner, string version = "")
        {

            Grid mask = new Grid();
            mask.Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0));
            UIElement content = owner.Content as UIElement;

            // set owner's content to null
            owner.Content = null;
            Grid grid = new Grid();
            // add content and mask to Grid
            grid.Children.Add(content);
            grid.Children.Add(mask);

            // set owner's content to Gird        
            owner.Content = grid;
            // Owner must be set for Window_Closed to find the masked Grid; the call blocks until
            // the window closes.
            new VersionInfoWindow(version) { Owner = owner }.ShowDialog();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Grid grid = this.Owner.Content as Grid;

            // remove content from the mask grid
            UIElement content = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            grid.Children.Remove(content);
            // reset owner's content
            this.Owner.Content = content;
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // The label doubles as the mode flag, so these strings must match the ones set in the
            // constructor exactly; any other label does nothing.
            if (btn.Content.ToString() == "知道了")
            {
                this.Close();
            }
            else if (btn.Content.ToString() == "立即更新")
            {
                try
                {
                    // The window stays open after the page is opened; a failure to launch it is
                    // only logged.
                    Process.Start("http://downloads.example/update");
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex.ToString());
                }
                
            }
        }
    }
}
