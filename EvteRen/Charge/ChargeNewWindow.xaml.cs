/*
 * Shows membership price plans fetched from a server, lets the user pick a plan and a payment
 * method, and passes the chosen plan to the QR code window. ShowDialog dims the owner by wrapping
 * its content in a grid with a translucent layer on top, and Window_Closed undoes that, so the two
 * work as a pair. Window_Loaded fills the view model that serves as DataContext. Radio button
 * checks then update CurrentChargeInfo, and the open button reads it. A one-second timer and a
 * mouse-enter flag decide when the member-feature popup closes and when dragging is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using EvteRen.Log;
using EvteRen.Control;
using EvteRen.Util;
using System.Diagnostics;
using Newtonsoft.Json;
using EvteRen.UIModel;
using System.Collections.ObjectModel;
using EvteRen.QRCode;
using System.Windows.Threading;
using  EvteRen.ShowUserInfo;
using System.Runtime.InteropServices;

namespace EvteRen.Charge
{
    /// <summary>
    /// ChargeNewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChargeNewWindow : Window
    {
        /// <summary>
        /// Created here but started only by ShowInfo_MouseMove; the tick handler stops it once the
        /// cursor is off the button.
        /// </summary>
        private DispatcherTimer showInfoTimer;
        /// <summary>
        /// Its CurrentChargeInfo is the one selected plan: the radio buttons set it and the open
        /// button sends it to payment.
        /// </summary>
        private ChargeWindowViewModel viewModel;
        public ChargeNewWindow()
        {
            InitializeComponent();
            viewModel = new ChargeWindowViewModel();
            this.DataContext = viewModel;
            showInfoTimer = new DispatcherTimer();
            showInfoTimer.Interval = TimeSpan.FromSeconds(1);
            showInfoTimer.Tick += new EventHandler(showInfoTimer_tick);
            
           
        }

        /// <summary>
        /// Reverses ShowDialog's wrapping; this fails if the owner's content is no longer that
        /// wrapper grid.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Grid grid = this.Owner.Content as Grid;
            UIElement uiElement = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            grid.Children.Remove(uiElement);
            this.Owner.Content = uiElement;
        }

        /// <summary>
        /// Starts the price request and returns at once; the plan list appears later, when the
        /// background task assigns ChargeInfoItems.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Prices are fetched off the UI thread; alerts are sent back through Dispatcher.
                new System.Threading.Tasks.Task(new Action(() =>
                {
                    // A null or empty response counts as failure and shows the default message.
                    string res = Util.UtilHelper.Post("price", "", "");
                    if (!string.IsNullOrEmpty(res))
                    {
                        FeedBackResponse<List<ChargeInfo>> chargeInfo = JsonConvert.DeserializeObject<FeedBackResponse<List<ChargeInfo>>>(res);
                        // The list is used only when the call succeeded and returned at least one
                        // plan; otherwise the server's error message is shown if present, else the
                        // default text.
                        if (chargeInfo != null && chargeInfo.success && chargeInfo.data != null && chargeInfo.data.Count > 0)
                        {
                            Guid groupName = Guid.NewGuid();
                            List<ChargeInfo> chargeInfoList = chargeInfo.data;
                            // Checking and selecting the first plan means a plan is current even
                            // if the user never clicks a radio button.
                            chargeInfoList[0].isChecked = true;
                            viewModel.CurrentChargeInfo = chargeInfoList[0];
                            // One new GUID per load puts every plan radio button into a single
                            // group that no other radio group shares.
                            chargeInfoList.ForEach(x => x.GroupName = groupName.ToString() );
                            ObservableCollection<ChargeInfo> chargeCollection = new ObservableCollection<ChargeInfo>(chargeInfoList);
                            viewModel.ChargeInfoItems = chargeCollection;
                        }
                        else
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertPopup.ShowDialog(this, chargeInfo != null && chargeInfo.error != null ? chargeInfo.error.message : "获取会员价格表失败");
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
                })).Start();
                
            }
            catch (Exception ex)
            {
                // Only errors raised while creating or starting the task reach this handler; the
                // task body runs later on another thread.
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Dragging is blocked while the pointer is over the member-feature popup, so
                // clicks inside it do not move the window.
                if (e.LeftButton == MouseButtonState.Pressed&&!showInfoIsMouseEnter)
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

        /// <summary>
        /// Moves the owner's content into a new grid as child 0 and adds a translucent layer above
        /// it as child 1; Window_Closed relies on that order.
        /// </summary>
        public static void ShowDialog(Window owner)
        {
            // An alpha of 28 out of 255 gives a light black tint over the owner.
            Grid bgGrid = new Grid()
            {
                Background = new SolidColorBrush(Color.FromArgb(28, 0, 0, 0))
            };

            UIElement originalOwnerContent = owner.Content as UIElement;
            // The content is detached first because a WPF element can have only one logical
            // parent, so it could not join the new grid while still being the window's content.
            owner.Content = null;

            Grid styleContainer = new Grid();
            styleContainer.Children.Add(originalOwnerContent);
            styleContainer.Children.Add(bgGrid);

            owner.Content = styleContainer;

            ChargeNewWindow win = new ChargeNewWindow()
            {
                Owner = owner
            };

            // Blocks until this window closes, and by then Window_Closed has restored the owner.
            win.ShowDialog();
        }
         
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                RadioButton rb = sender as RadioButton;
                if (rb!=null)
                {
                    // Tag is bound to price_id, so it must parse as an int.
                    int priceId = int.Parse(rb.Tag.ToString());
                    // Find returns null when no plan has that id, and the open button then shows
                    // its payment-amount error.
                    viewModel.CurrentChargeInfo = viewModel.ChargeInfoItems.ToList().Find(x => x.price_id == priceId);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void ImmediateOpenBtn_Click(object sender, RoutedEventArgs e)
        {
            // A missing plan or a price of zero or less never reaches payment.
            if (viewModel.CurrentChargeInfo==null|| viewModel.CurrentChargeInfo.price<=0)
            {
                AlertPopup.ShowDialog(this, "支付金额错误");
                return;
            }
            // 2 = WeChat, 1 = Alipay; 0 remains only if neither button is checked.
            int payType = 0;  
            if (this.wechatPay.IsChecked==true)
            {
                payType = 2;
            }else if (this.alipay.IsChecked==true)
            {
                payType = 1;
            }
            // The pay type is written onto the selected plan object itself, so QRCodeWindow
            // receives it together with the price.
            viewModel.CurrentChargeInfo.payType = payType;
            QRCodeWindow.ShowDialog(this, viewModel.CurrentChargeInfo);
        }

        private void OnlineServiceBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the page with the system's default handler; if that fails, the error is
                // only logged.
                Process.Start("http://pdfconvert.example/info/support");
            }
            catch (Exception ex)
            {

                LogHelper.Instance.Error(ex.ToString());
            }
            
        }

        private void UserAgreement_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("http://pptlibrary.example");
            }
            catch (Exception ex)
            {

                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Set by VipConvertibility_MouseEnter and cleared by VipConvertibility_MouseLeave; while
        /// true it keeps the popup open and blocks dragging.
        /// </summary>
        private bool showInfoIsMouseEnter;

        /// <summary>
        /// Win32 call that returns the cursor in screen pixels, the same space that PointToScreen
        /// gives in the tick handler.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetCursorPos", CharSet = CharSet.Auto)]
        public static extern bool GetCursorPos(out POINT pt);

        private void VipConvertibility_MouseEnter(object sender, MouseEventArgs e)
        {
            showInfoIsMouseEnter = true;
        }

        private void VipConvertibility_MouseLeave(object sender, MouseEventArgs e)
        {
            // The popup is closed only if the pointer had actually entered; a leave without an
            // earlier enter leaves it unchanged.
            if (showInfoIsMouseEnter)
            {
                showInfoPopup.IsOpen = false;
            }
            showInfoIsMouseEnter = false;
        }

        /// <summary>
        /// Runs once a second while the popup is open and stops when the cursor leaves the button's
        /// screen rectangle; the popup closes unless the pointer has moved into it.
        /// </summary>
        private void showInfoTimer_tick(object sender, EventArgs e)
        {
            POINT pointerPos;
            GetCursorPos(out pointerPos);
            Point leftTop = new Point(0, 0);
            Point rightbottom = new Point(vipConvert.ActualWidth, vipConvert.ActualHeight);
            leftTop = vipConvert.PointToScreen(leftTop);
            rightbottom = vipConvert.PointToScreen(rightbottom);
            // Both corners are in screen pixels, so the rectangle covers the button on scaled
            // displays too.
            IntRect customArea = new IntRect((int)leftTop.X, (int)leftTop.Y, (int)(rightbottom.X - leftTop.X), (int)(rightbottom.Y - leftTop.Y));
            // Edge pixels count as outside. For example, with Left 100 and Width 50, x from 101 to
            // 149 is inside, while 100 or 150 stops the timer.
            if (pointerPos.x <= customArea.Left || pointerPos.x >= customArea.Left + customArea.Width || pointerPos.y <= customArea.Top || pointerPos.y >= customArea.Top + customArea.Height)
            {
                //鼠标不在组件上
                showInfoTimer.Stop();
                // If the pointer has moved into the popup, the popup stays open and
                // VipConvertibility_MouseLeave closes it later.
                if (!showInfoIsMouseEnter)
                {
                    showInfoPopup.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// 展示会员功能
        /// </summary>
        private void ShowInfo_MouseMove(object sender, MouseEventArgs e)
        {
            // The timer is started only once, so moving the mouse again does not restart it.
            showInfoPopup.IsOpen = true;
            if (!showInfoTimer.IsEnabled)
            {
                showInfoTimer.Start();
            }
        }
       
       
    }
}
