/*
 * Shows a modal payment-success dialog and dims its owner window while the dialog is open. The
 * static ShowDialog wraps the owner's content in a Grid under a faint black layer (alpha 28 of
 * 255), and Window_Closed takes that content back out, so both must work on the same owner. The
 * dialog shows the passed text followed by 会员 and can be dragged by its grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvteRen.Log;
using EvteRen.Util;
using Microsoft.Practices.Prism.Events;
using EvteRen.Event.Events;
using EvteRen.Event;

namespace EvteRen.PaySuccess
{
    /// <summary>
    /// PaySuccessWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PaySuccessWindow : Window
    {
        public PaySuccessWindow(string vipContent)
        {
            InitializeComponent();
            this.VipContent.Text = string.Format("{0}会员", vipContent);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not down, so it is called only while the
                // button is pressed, and any exception is logged instead of reaching the window.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void SysCloseBtnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public static void ShowDialog(Window owner   ,string vipContent)
        {
            Grid bgGrid = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0))
            };

            UIElement originalOwnerContent = owner.Content as UIElement;
            owner.Content = null;

            Grid styleContainer = new Grid();
            styleContainer.Children.Add(originalOwnerContent);
            styleContainer.Children.Add(bgGrid);

            owner.Content = styleContainer;

            PaySuccessWindow win = new PaySuccessWindow(vipContent)
            {
                Owner = owner
            };

            win.ShowDialog();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Grid grid = this.Owner.Content as Grid;
            // Child 0 is the owner's original content that ShowDialog put there; it is removed
            // from the Grid before it becomes the window's content again, because an element can
            // have only one parent.
            UIElement uiElement = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            grid.Children.Remove(uiElement);
            this.Owner.Content = uiElement;
        }
    }
}
