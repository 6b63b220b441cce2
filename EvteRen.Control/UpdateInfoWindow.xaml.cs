/*
 * Shows a modal update notice over a dimmed owner window and can start a separate updater program.
 * The static ShowDialog wraps the owner's content and a translucent mask in a new Grid, and
 * Window_Closed moves the content back, so the window relies on being opened that way.
 */
using EvteRen.Log;
using EvteRen.UIModel;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EvteRen.Control
{
    /// <summary>
    /// UpdateInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateInfoWindow : Window
    {

       public UpdateInfoWindow(VersionInfo updateRes)
        {
            InitializeComponent();
            updateVersionInfo = updateRes;
            // Bindings in the XAML resolve against this window, so they reach updateVersionInfo,
            // which is assigned just before.
            this.DataContext = this;
        }
        public VersionInfo updateVersionInfo { get; set; }
        private void UpdateOperate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts the updater from the application's base directory and then shuts the
                // whole application down; if starting it throws, the error is logged and the
                // application keeps running.
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + "EvteRen.SystemUpdate.exe");
                this.Close();
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void btnDelay_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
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

        public static void ShowDialog(Window owner, VersionInfo updateRes)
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
            // Owner is required by Window_Closed; the call blocks until the window closes, and its
            // result is not used.
            new UpdateInfoWindow(updateRes) { Owner = owner }.ShowDialog();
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
    }
}
