/*
 * Collects user feedback in a modal window and posts it as JSON. The static ShowDialog dims the
 * owner with an overlay grid, and Window_Closed restores the owner's content, whether the window
 * closes from the close button or after a successful submit.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json;
using EvteRen.UIModel;
using EvteRen.Util;
using EvteRen.Log;

namespace EvteRen.Control
{
    public partial class FeedBackWindow : Window
    {
        public FeedBackWindow()
        {
            InitializeComponent();
        }

        private void FDCloseBtnBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }


        private void SubmitFeedback_Click(object sender, RoutedEventArgs e)
        {
            var content = txtContent.Text;
            int type = 0;
            // Blank or whitespace-only content returns without any message.
            if (string.IsNullOrWhiteSpace(content))
            {
                return;
            }
            // The first checked option sets the type: usage errors give 1, product suggestion
            // gives 2, and anything else gives 3.
            if (usageErrors.IsChecked == true)
            {
                type = 1;
            }
            else if (productSuggestion.IsChecked == true)
            {
                type = 2;
            }
            else
            {
                type = 3;
            }

            #region 发请
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("type", type);
            dic.Add("content", content);
            // The contact entry is sent only when the phone box has text, so the JSON has two or
            // three keys, for example {"type":2,"content":"...","contact":"..."}.
            if (!string.IsNullOrWhiteSpace(txtPhone.Text))
            {
                dic.Add("contact", txtPhone.Text);
            }
            var ret = JsonConvert.DeserializeObject<FeedBackResponse<UserInfo>>(UtilHelper.Post("info/feedback", JsonConvert.SerializeObject(dic), ""));
            // A null response shows no message and leaves the window open; a failed response
            // reports failure and also keeps the window open with the typed text intact.
            if (ret != null)
            {
                if (ret.success)
                {
                    AlertPopup.ShowDialog(this, "提交成功！");
                    // Closing ends the modal loop started in ShowDialog.
                    this.Close();
                }
                else
                {
                    AlertPopup.ShowDialog(this, "提交失败！");
                }
            }
        }
            #endregion




        public static void ShowDialog(Window owner)
        {
            var grid = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0))
            };
            UIElement _element = owner.Content as UIElement;

            owner.Content = null;
            var _layout = new Grid();
            _layout.Children.Add(_element);
            _layout.Children.Add(grid);
            owner.Content = _layout;

            var window = new FeedBackWindow();
            window.Owner = owner;


            // Returns nothing, because the outcome is only shown to the user inside the window.
            window.ShowDialog();
        }
        void Window_Closed(object sender, EventArgs e)
        {
            Grid _layout = this.Owner.Content as Grid;
            UIElement _mainContent = VisualTreeHelper.GetChild(_layout, 0) as UIElement;
            _layout.Children.Remove(_mainContent);
            this.Owner.Content = _mainContent;
        }
    }
}
