/*
 * Shows a modal popup over an owner window dimmed by a translucent overlay. The static ShowDialog
 * wraps the owner's content and the overlay in a new Grid, and Window_Closed unwraps it, so the
 * popup relies on being opened through ShowDialog. Opening the popup and pressing the member
 * button each post a statistics request on a background task.
 */
namespace EvteRen.Control
{
    using EvteRen.Event;
    using EvteRen.Event.Events;
    using EvteRen.Log;
    using EvteRen.UIModel;
    using EvteRen.Util;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Microsoft.Practices.Prism.Events;
    /// <summary>
    /// TransformRemindPopup.xaml 的交互逻辑
    /// </summary>
    public partial class TransformRemindPopup : Window
    {

        public TransformRemindPopup(int id,int abort = 1,string pageContent = "")
        {
            InitializeComponent();

            // A non-blank pageContent replaces the first text and hides both the specify-page
            // button and the second text; an empty or whitespace value keeps the XAML defaults.
            if (!string.IsNullOrWhiteSpace(pageContent))
            {
                SpecifyPage.Visibility = Visibility.Collapsed;
                OpenVip.Margin = new Thickness(0);
                first.Text = pageContent;
                second.Visibility = Visibility.Collapsed;
            }
            // The task is started but not awaited, so the constructor returns before the post
            // finishes; for id 5 and abort 1 the body sent is {"id":5,"abort":1}.
            Task sendStatistics = new Task(() =>
            {

                Dictionary<string, Object> statisticsDic = new Dictionary<string, Object>();
                statisticsDic.Add("id",id);
                statisticsDic.Add("abort", abort);
                UtilHelper.Post("stats/limit", JsonConvert.SerializeObject(statisticsDic), "");
            });
            sendStatistics.Start();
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

        private void SysCloseBtnBtn_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog also closes it, and this
            // false becomes the static ShowDialog's return value.
            this.DialogResult = false;
        }
       

        private void OpenMemberBtn_Click(object sender, RoutedEventArgs e)
        {
            Task sendStatistics = new Task(() =>
            {
                UtilHelper.Post("stats/govip", "", "");
            });
            sendStatistics.Start();
            EventAggregatorRepository.EventAggregator.GetEvent<OpenMemberEvent>().Publish("");
            this.Close();
        }

        private void SpecifyPageBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        public static bool ShowDialog(Window owner,int id,int abort = 1,string pageContent = "")
        {

            Grid mask = new Grid();
            // The mask is black at alpha 28 of 255, about 11% opacity; because it is added after
            // the content, it draws on top of it.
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
            // Owner must be set here because Window_Closed reads this.Owner to unwrap the Grid;
            // the call blocks until the popup closes.
            return new TransformRemindPopup(id, abort, pageContent) { Owner = owner }.ShowDialog().Value;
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
