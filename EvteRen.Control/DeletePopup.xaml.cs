/*
 * Asks the user to confirm a deletion in a modal window: the static ShowDialog returns true for
 * the confirm button and false for the close button. Before showing, it moves the owner's content
 * into a new grid topped by a translucent overlay, and Window_Closed puts that content back, so
 * the owner looks dimmed only while the popup is open.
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
    /// DeletePopup.xaml 的交互逻辑
    /// </summary>
    public partial class DeletePopup : Window
    {
        public DeletePopup()
        {
            InitializeComponent();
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

        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SureBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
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

        public static bool ShowDialog(Window owner)
        {
            var grid = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0))
            };
            UIElement _element = owner.Content as UIElement;
            // Detached first so the element can be added to the new grid; the overlay is added
            // second so it draws on top.
            owner.Content = null;
            var _layout = new Grid();
            _layout.Children.Add(_element);
            _layout.Children.Add(grid);
            owner.Content = _layout;

            var popup = new DeletePopup();
            popup.Owner = owner;

            return popup.ShowDialog().Value;
        }

        void Window_Closed(object sender, EventArgs e)
        {
            // Reverses ShowDialog: child 0 is the original content, which must leave the grid
            // before it is reassigned to the owner.
            Grid _layout = this.Owner.Content as Grid;
            UIElement _mainContent = VisualTreeHelper.GetChild(_layout, 0) as UIElement;
            _layout.Children.Remove(_mainContent);
            this.Owner.Content = _mainContent;
        }
    }
}
