using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvteRen.Util;

namespace EvteRen.Control
{
    /// <summary>
    /// AboutSoftWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutSoftWindow : Window
    {
        public AboutSoftWindow()
        {
            InitializeComponent();
            this.VersionInfo.Text =string.Format("版本号：v{0}",SystemVar.CurrentVersion);
            this.Copyright.Text = SystemVar.CopyrightInfo;
        }
        #region 按钮事件

        //关闭窗口
        private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>  
        ///鼠标左键拖动窗口  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void Drag_MouseMove(object sender, MouseEventArgs e)
        {
            // WPF throws if DragMove is called while the left button is up, so moves without a
            // pressed button are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        #endregion

        #region 弹窗效果代码

        //打开
        public static void ShowDialog(Window owner)
        {
            Grid g = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0))
            };
            var ownerContent = owner.Content as UIElement;

            // An element can have only one logical parent, so it is detached from the owner before
            // the new Grid adopts it.
            owner.Content = null;
            Grid grid = new Grid();
            grid.Children.Add(ownerContent);
            // Added second, the overlay is drawn over the original content in the same cell; alpha
            // 28 of 255 gives a light dim.
            grid.Children.Add(g);
            owner.Content = grid;

            new AboutSoftWindow() { Owner = owner }.ShowDialog();
        }
        //关闭
        private void Window_Closed(object sender, EventArgs e)
        {
            Grid grid = Owner.Content as Grid;
            // Child 0 is the original content because ShowDialog added it first.
            UIElement ele = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            grid.Children.Remove(ele);
            Owner.Content = ele;
        }
        #endregion 
    }
}
