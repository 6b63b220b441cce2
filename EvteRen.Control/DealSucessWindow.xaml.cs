/*
 * Shows a modal result dialog over a dimmed owner window and reports whether the user chose to
 * open the file. The static ShowDialog wraps the owner's content in a new grid with a translucent
 * black overlay on top, then shows the window; Window_Closed takes the original content back out
 * of that grid and restores it as the owner's content. The isVip flag decides which captions the
 * two buttons carry. The click handlers read those captions back, so a true result always means
 * the open-file choice, whichever button carried it.
 */
using EvteRen.Event.Events;
using EvteRen.Event;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvteRen.Log;

namespace EvteRen.Control
{
    /// <summary>
    /// DealSucessWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DealSucessWindow : Window
    {
        /// <summary>
        /// For VIP users the left button cancels and the right one opens the file; otherwise the
        /// left one opens the file and the right one offers membership, so the open-file action
        /// moves between buttons.
        /// </summary>
        public DealSucessWindow(bool isVip)
        {
            InitializeComponent();
            if (isVip)
            {
                this.btncancel.Content = "取消";
                this.btnopenfile.Content = "打开文件";
                this.showcontent.Visibility = Visibility.Collapsed;
                this.vipshowcontent.Visibility = Visibility.Visible;
            }
            else
            {
                this.btncancel.Content = "打开文件";
                this.btnopenfile.Content = "开通VIP";
                this.showcontent.Visibility = Visibility.Visible;
                this.vipshowcontent.Visibility = Visibility.Collapsed;
            }
        }

        void Window_Closed(object sender, EventArgs e)
        {
            // The grid's first child is the content saved by ShowDialog; it has to leave the grid
            // before it can become the owner's content again, since a WPF element has only one
            // parent.
            Grid _layout = this.Owner.Content as Grid;
            UIElement _mainContent = VisualTreeHelper.GetChild(_layout, 0) as UIElement;
            _layout.Children.Remove(_mainContent);
            this.Owner.Content = _mainContent;
        }

        /// <summary>
        /// 左键拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PopupCloseBtnBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public static bool ShowDialog(Window owner, bool isVip)
        {
            var grid = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0))
            };
            UIElement _element = owner.Content as UIElement;
            // The content is detached from the owner first so that it can be added to the new
            // grid.
            owner.Content = null;
            var _layout = new Grid();
            _layout.Children.Add(_element);
            _layout.Children.Add(grid);
            owner.Content = _layout;

            var window = new DealSucessWindow(isVip);
            window.Owner = owner;

            return window.ShowDialog().Value;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Compares against the caption set in the constructor: the cancel caption gives false,
            // and the open-file caption on the non-VIP layout gives true.
            if (this.btncancel.Content.ToString() == "取消")
            {
                this.DialogResult = false;
            }
            else
            { 
                this.DialogResult = true; 
            }
        }

        private void btnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            if (this.btnopenfile.Content.ToString() == "打开文件")
            {
                this.DialogResult = true;
            }
            else
            {
                // Closes with false and publishes OpenMemberEvent with an empty payload to its
                // subscribers.
                this.DialogResult = false;
                EventAggregatorRepository.EventAggregator.GetEvent<OpenMemberEvent>().Publish("");
            }
        }

        private void OnlineService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failure to start the process is logged instead of thrown.
                System.Diagnostics.Process.Start("http://support.example/info/support");
            }
            catch (Exception ex) {
                LogHelper.Instance.Error(ex.ToString());
            }
        }
    }
}
