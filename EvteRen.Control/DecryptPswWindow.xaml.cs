/*
 * Shows a modal window that displays a file name and returns true from OK or false from the close
 * button. Unlike the dialogs with a static ShowDialog helper, the constructor itself dims the
 * owner, falling back to the main window, by moving its content into a new grid under a
 * translucent overlay; Window_Closed moves it back. Construct it only right before showing it,
 * because the overlay comes off only when the window closes.
 */
using EvteRen.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EvteRen.Control
{
    /// <summary>
    /// DecryptPswWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DecryptPswWindow : Window
    {
        public DecryptPswWindow(Window owner = null, string fileName = "")
        {
            InitializeComponent();
            this.fileName.Text = fileName;
            var grid = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0))
            };
            //未指定父窗口时，以主窗口为父窗口
            owner = owner ?? Application.Current.MainWindow;
            // The owner's content is cleared before it joins the new grid, because an element can
            // have only one parent.
            UIElement _element = owner.Content as UIElement;
            owner.Content = null;
            var _layout = new Grid();
            _layout.Children.Add(_element);
            _layout.Children.Add(grid);
            owner.Content = _layout;
            this.Owner = owner;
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
        /// OK按钮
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
        void Window_Closed(object sender, EventArgs e)
        {
            Grid _layout = this.Owner.Content as Grid;
            // Index 0 is the original content, which was added to the grid before the overlay.
            UIElement _mainContent = VisualTreeHelper.GetChild(_layout, 0) as UIElement;
            _layout.Children.Remove(_mainContent);
            this.Owner.Content = _mainContent;
        }
    }
}
