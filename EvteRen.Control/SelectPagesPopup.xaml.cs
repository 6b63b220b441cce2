using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace EvteRen.Control
{
    /// <summary>
    /// SelectPagesPopup.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPagesPopup : Window
    {
        private string PageCount = "";
        /// <summary>
        /// Holds either "全部" or "start-end", e.g. "3-7". The caller reads it after a true result.
        /// </summary>
        public string SelectedPages = "";
        /// <summary>
        /// pageCount must parse as an integer, and selectedPages must be "全部" or contain '-'.
        /// Otherwise Window_Loaded or SureBtn_Click throws. The constructor dims the owner itself,
        /// the main window when no owner is given.
        /// </summary>
        public SelectPagesPopup(string pageCount, string selectedPages, Window owner = null)
        {
            InitializeComponent();
            this.PageCount = pageCount;
            this.SelectedPages = selectedPages;
            var grid = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0))
            };
            //未指定父窗口时，以主窗口为父窗口
            owner = owner ?? Application.Current.MainWindow;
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
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SureBtn_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order, so each int.Parse below is reached only after the regex has
            // allowed digits with an optional leading '+' and the number fits in an int. For
            // example, "+3" parses as 3.
            if (string.IsNullOrEmpty(StartPage.Text) || string.IsNullOrEmpty(EndPage.Text))
            {
                this.WarningTextBlock.Text = "起始页数不能为空";
                return;
            }
            else if (!Regex.IsMatch(StartPage.Text, @"^[+]?[0-9]+$") || !Regex.IsMatch(EndPage.Text, @"^[+]?[0-9]+$"))
            {
                this.WarningTextBlock.Text = "起始页数必须是大于0的数字";
                return;
            }
            else if (!int.TryParse(StartPage.Text, out _) || !int.TryParse(EndPage.Text, out _))
            {
                //超出整数范围的页数必然超过总页数
                this.WarningTextBlock.Text = "最大页数不能超过" + PageCount;
                return;
            }
            else if (int.Parse(StartPage.Text) < 1)
            {
                this.WarningTextBlock.Text = "最小页数为1";
                return;
            }
            else if (int.Parse(EndPage.Text) > int.Parse(PageCount))
            {
                this.WarningTextBlock.Text = "最大页数不能超过" + PageCount;
                return;
            }
            else if (int.Parse(EndPage.Text) < int.Parse(StartPage.Text))
            {
                this.WarningTextBlock.Text = "最小页数不能大于最大页数";
                return;
            }
            else if (StartPage.Text == "1" && EndPage.Text == PageCount)
            {
                SelectedPages = "全部";
            }
            else 
            {
                SelectedPages = StartPage.Text + "-" + EndPage.Text;
            }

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

        /// <summary>
        /// Skips all validation of the text boxes.
        /// </summary>
        private void SelectAllPageBtn_Click(object sender, RoutedEventArgs e)
        {
            SelectedPages = "全部";
            this.DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (SelectedPages == "全部")
            {
                StartPage.Text = "1";
                EndPage.Text = PageCount;
                return;
            }

            // Splits on '-', so "3-7" gives 3 and 7. A value without '-' throws
            // IndexOutOfRangeException on selects[1].
            var selects = SelectedPages.Split('-');
            StartPage.Text = selects[0];
            EndPage.Text = selects[1];
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Forces a full collection every time the window unloads.
            GC.Collect();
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
