/*
 * Shows a modal membership charge dialog. The static ShowDialog dims the owner window.
 * Window_Loaded fills the view model with the current user's details and, on a background task,
 * the price list. The radio buttons then pick a ChargeInfo, and the pay buttons send it to
 * QRCodeWindow. ShowDialog wraps the owner's content when the dialog opens and Window_Closed
 * restores it, so the two must run as a pair on the same owner.
 */
using EvteRen.Control;
using EvteRen.Log;
using EvteRen.QRCode;
using EvteRen.UIModel;
using EvteRen.Util;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace EvteRen.Charge
{
    /// <summary>
    /// ChargeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChargeWindow : Window
    {
        /// <summary>
        /// The one view model, also set as DataContext; every handler reads and writes the
        /// selection through it.
        /// </summary>
        private ChargeWindowViewModel viewModel;

        public ChargeWindow()
        {
            InitializeComponent();
            viewModel = new ChargeWindowViewModel();
            this.DataContext = viewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SystemVar.CurrentUserInfo != null)
                {
                    // Runs on the UI thread at Background priority, after higher-priority work
                    // already queued such as layout and rendering. The header image fetch
                    // therefore still runs on the UI thread.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        HeaderImage.Source = UtilHelper.GetImageFromNet(SystemVar.CurrentUserInfo.headimg);
                        viewModel.MemberLevel = SystemVar.CurrentUserInfo.position;
                        viewModel.UserName = SystemVar.CurrentUserInfo.nickname;
                    }), DispatcherPriority.Background, null);
                }
                //异步获取会员价格表
                new Task(() =>
                {
                    // Runs on a thread-pool thread, so the window stays responsive; a null or
                    // empty reply goes to the generic failure alert below.
                    var priceInfoResult = UtilHelper.Post("price", "", "");
                    if (!string.IsNullOrEmpty(priceInfoResult))
                    {
                        var data = JsonConvert.DeserializeObject<FeedBackResponse<List<ChargeInfo>>>(priceInfoResult);
                        // Count > 0 is required because item 0 is read next; a reply with success
                        // false, no data or an empty list falls to the else branch.
                        if (data != null && data.success && data.data != null && data.data.Count > 0)
                        {
                           // One new Guid string is shared by every item, so three prices all get
                           // the same GroupName, unique to this load of the window.
                           Guid groupName= Guid.NewGuid();
                            List<ChargeInfo> chargeInfos = data.data;
                            // The first price starts checked and selected, so paying without
                            // touching a radio button charges the first entry.
                            chargeInfos[0].isChecked = true;
                            viewModel.CurrentChargeInfo = chargeInfos[0];
                            chargeInfos.ForEach(x => 
                            {
                                x.GroupName= groupName.ToString();  
                            });
                            ObservableCollection<ChargeInfo> items = new ObservableCollection<ChargeInfo>(chargeInfos);
                            viewModel.ChargeInfoItems = items;
                        }
                        else
                        {
                            // Creating an alert needs the UI thread, hence the Dispatcher; the
                            // server's error message is preferred when the reply carried one.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertPopup.ShowDialog(this, data != null && data.error != null ? data.error.message : "获取会员价格表失败");
                            }));
                        }
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertPopup.ShowDialog(this, "获取会员价格表失败");
                        }));
                    }

                }).Start();
            }
            catch (Exception ex)
            {
                // Only exceptions raised while creating and starting the task land here; the task
                // body runs later on another thread, outside this try.
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is down, so the state is checked first.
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
            this.Close();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var radioButton = sender as System.Windows.Controls.RadioButton;
                if (radioButton != null)
                {
                    // Tag carries the price_id as text: a Tag of "12" selects the item whose
                    // price_id is 12, or null if none matches, which the pay handler then rejects.
                    // A non-numeric Tag, or a list not yet loaded, throws and is logged below.
                    int priceId = int.Parse(radioButton.Tag.ToString());
                    viewModel.CurrentChargeInfo = viewModel.ChargeInfoItems.ToList().Find(x => x.price_id == priceId);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 支付事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImmediateOpenBtn_Click(object sender, RoutedEventArgs e)
        {
            // Rejects a missing selection and a zero or negative price; a price of 0 shows the
            // error and opens nothing.
            if (viewModel.CurrentChargeInfo == null || viewModel.CurrentChargeInfo.price <= 0)
            {
                AlertPopup.ShowDialog(this, "支付金额错误");
                return;
            }
            // The pay button's Tag holds the pay type as an integer, written onto the selected
            // ChargeInfo object itself before that object is handed to the QR code window.
            viewModel.CurrentChargeInfo.payType =int.Parse( (sender as System.Windows.Controls.Button).Tag.ToString());
            QRCodeWindow.ShowDialog(this, viewModel.CurrentChargeInfo);
        }

        public static void ShowDialog(Window owner)
        {
            System.Windows.Controls.Grid grid = new System.Windows.Controls.Grid();
            // Alpha 28 of 255, roughly 11% black, dims the owner behind the dialog.
            grid.Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0));

            var content = owner.Content as UIElement;  //获取当前窗口的内容元素
            // A WPF element can have only one logical parent, so the content must be detached from
            // the window before the new Grid can take it.
            owner.Content = null;    //必须清空，否则会报错

            System.Windows.Controls.Grid group = new System.Windows.Controls.Grid();
            // Order matters: the original content becomes child 0, which Window_Closed relies on,
            // and the overlay added next draws over it.
            group.Children.Add(content);//将内容元素添加到group中
            group.Children.Add(grid);
            owner.Content = group;  //将group赋值给窗口的内容
            ChargeWindow chargeWindow = new ChargeWindow();
            chargeWindow.Owner = owner;
            // Blocks until the charge window closes; its Closed handler then puts the owner's
            // content back.
            chargeWindow.ShowDialog();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            var grid = this.Owner.Content as System.Windows.Controls.Grid;//获取Owner的内容
            // Expects the owner's content to be the Grid built by ShowDialog, with the original
            // content at index 0.
            var content = VisualTreeHelper.GetChild(grid, 0) as UIElement;//获取原始的内容
            // Taking it out of the Grid frees its parent, so it can be set back as the window's
            // content.
            grid.Children.Remove(content);
            this.Owner.Content = content;//还原原始的内容
        }
    }
}
