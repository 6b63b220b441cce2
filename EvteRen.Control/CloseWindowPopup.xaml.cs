/*
 * Asks the user to confirm closing, showing the prompt modally over a dimmed owner window. The
 * static ShowDialog wraps the owner's content in a Grid with a translucent overlay and returns the
 * confirm or cancel choice as a bool. Window_Closed puts the original content back, so the owner
 * looks unchanged whatever the answer.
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
    /// CloseWindowPopup.xaml 的交互逻辑
    /// </summary>
    public partial class CloseWindowPopup : Window
    {
        public CloseWindowPopup()
        {
            InitializeComponent();
        }

        #region 按钮事件

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PopupCloseBtnBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SureBtn_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog, and ShowDialog then returns true.
            this.DialogResult = true;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        #endregion

        #region 弹窗效果代码
        //打开
        public static bool ShowDialog(Window owner)
        {
            // A 28-alpha black layer that dims and covers the owner's content while the prompt is
            // open.
            Grid g = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0))
            };
            var ownerContent = owner.Content as UIElement;

            owner.Content = null;
            Grid grid = new Grid();
            grid.Children.Add(ownerContent);
            grid.Children.Add(g);
            owner.Content = grid;

            // The value read here is false for cancel and for a close that sets no DialogResult,
            // because WPF then returns false, not null.
            return new CloseWindowPopup() { Owner = owner }.ShowDialog().Value;
        }
        //关闭
        private void Window_Closed(object sender, EventArgs e)
        {
            Grid grid = Owner.Content as Grid;
            // The original content is child 0 because ShowDialog added it before the overlay.
            UIElement ele = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            grid.Children.Remove(ele);
            // Restoring the content drops the wrapper Grid and its overlay with it.
            Owner.Content = ele;
        }
        #endregion 
    }
}
