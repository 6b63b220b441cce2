/*
 * Shows a modal alert with a message and confirm and cancel buttons, dimming the owner while it is
 * open. The static ShowDialog wraps the owner's content in a Grid with a translucent overlay.
 * Window_Closed restores the original content, whichever way the dialog ends. The confirm or
 * cancel result is set on DialogResult, but the static ShowDialog returns nothing, so callers
 * cannot read it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EvteRen.Control
{
    /// <summary>
    /// AlertPopup.xaml 的交互逻辑
    /// </summary>
    public partial class AlertPopup : Window
    {
        public AlertPopup(string msg)
        {
            InitializeComponent();
            this.TipsInfo.Text = msg;
        }

        #region 按钮事件

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PopupCloseBtnBtn_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog also closes it, which
            // triggers the content restore in Window_Closed.
            this.DialogResult = false;
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SureBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is safe to call here without a check because this handler runs only on a
            // left-button press.
            DragMove();
        }
        #endregion

        #region 弹窗效果代码
        //打开
        public static void ShowDialog(System.Windows.Window owner,string msg)
        {
            Grid g = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0))
            };
            var ownerContent = owner.Content as UIElement;

            // The content must leave the owner before it can be added to the new Grid.
            owner.Content = null;
            Grid grid = new Grid();
            grid.Children.Add(ownerContent);
            grid.Children.Add(g);
            owner.Content = grid;

            // Blocks until the alert closes; the DialogResult is discarded.
            new AlertPopup(msg) { Owner = owner }.ShowDialog();
        }
        //关闭
        private void Window_Closed(object sender, EventArgs e)
        {
            Grid grid = Owner.Content as Grid;
            UIElement ele = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            // Removing the element from the wrapper Grid first frees it to become the owner's
            // content again; assigning it while still parented would fail.
            grid.Children.Remove(ele);
            Owner.Content = ele;
        }
        #endregion 
    }
}
