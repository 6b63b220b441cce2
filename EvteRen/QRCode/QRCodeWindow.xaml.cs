/*
 * Shows a modal window that asks the payment SDK for a QR code, draws it, counts down its expiry
 * and reacts to the payment outcome. The static ShowDialog dims the owner by wrapping its content
 * with an overlay grid, and Window_Closed unwraps it again. Loading the window calls
 * StartQRCodeDirect, which runs the blocking SDK call on a BackgroundWorker. While that call runs,
 * the SDK raises OnBuildQRCodeSuccess once a code exists and OnPayStop to ask whether to give up.
 * OnQRCodeComplete then closes the window, shows the success window, or restarts the request.
 * IsStartPaying and IsStopPay link the close button to the running worker.
 */
namespace EvteRen.QRCode
{
    using EvteRen.Log;
    using EvteRen.Event.Events;
    using EvteRen.PaySuccess;

    using EvteRen.UIModel;
    using EvteRen.Util;
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using ThoughtWorks.QRCode.Codec;
    using EvteRen.Event;

    public partial class QRCodeWindow : Window
    {
        /// <summary>
        /// Holds the bound UI state. It is set as DataContext in the constructor and filled by
        /// StartQRCodeDirect and the SDK callbacks.
        /// </summary>
        private QRCodeWindowViewMode viewModel;

        /// <summary>
        /// 付款倒计时定时器
        /// </summary>
        private Timer payTimerOperator = null;

        /// <summary>
        /// 付款倒计时
        /// </summary>
        public int remainPayTimeOut = 0;
        /// <summary>
        /// 是否在付款过程中
        /// </summary>
        private bool IsStartPaying = false;

        /// <summary>
        /// 是否逻辑关闭当前窗口
        /// </summary>
        public bool IsStopPay = false;



        /// <summary>
        /// 充值信息
        /// </summary>
        private ChargeInfo chargeInfo;

        /// <summary>
        /// GDI call that frees the HBITMAP made by Bitmap.GetHbitmap in OpenBarCode. Disposing the
        /// Bitmap does not free that separate handle.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// The timer is created stopped with a one-second interval; OnBuildQRCodeSuccess starts it
        /// and OnQRCodeComplete stops it. currentInfo must be non-null by the time the window
        /// loads, because StartQRCodeDirect reads its price_id.
        /// </summary>
        public QRCodeWindow(ChargeInfo currentInfo)
        {
            this.InitializeComponent();
            this.viewModel = new QRCodeWindowViewMode();
            this.chargeInfo = currentInfo;
            //初始化定时器
            this.payTimerOperator = new Timer();
            this.payTimerOperator.Interval = 1000;
            this.payTimerOperator.Elapsed += this.PayTimerOperator_Elapsed;
            this.DataContext = this.viewModel;
        }

        #region Binding
        /// <summary>
        /// Starts the QR code request as soon as the window is shown, so callers of ShowDialog make
        /// no further call.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.StartQRCodeDirect();
        }

        /// <summary>
        /// 直接调用sdk获取支付二维码信息
        /// </summary>
        public void StartQRCodeDirect()
        {
            // User fields are copied only when someone is logged in; otherwise the view model
            // keeps its defaults.
            if (SystemVar.CurrentUserInfo != null)
            {
                this.viewModel.UserName = SystemVar.CurrentUserInfo.nickname;
                this.viewModel.LoginType = SystemVar.CurrentUserInfo.login_type;
            }
            if (this.chargeInfo != null)
            {
                this.viewModel.ChargeMoney = this.chargeInfo.price;
                this.viewModel.OrderContent = this.chargeInfo.name;
                this.viewModel.PayType = this.chargeInfo.payType;
            }

            // PayType 1 selects SuperPayModel.ALPay, and any other value selects WXPay.
            QRCodePayParam param = new QRCodePayParam()
            {
                PayModel = this.viewModel.PayType == 1 ? SuperPayModel.ALPay : SuperPayModel.WXPay,
                //商品ID
                PriceId = this.chargeInfo.price_id,

            };

            // A new BackgroundWorker is made on every call, including the retries from
            // OnQRCodeComplete. Because it is started from the UI thread, RunWorkerCompleted is
            // raised back on the UI thread, where windows may be closed and shown.
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += this.OnQRCodeWorkDirect;
            backgroundWorker.RunWorkerCompleted += this.OnQRCodeComplete;
            backgroundWorker.RunWorkerAsync(param);
        }

        /// <summary>
        /// Raised on a thread-pool thread once per second while the timer runs, and clamped at
        /// zero. For example, expire 3 gives the hints 2, 1, 0, 0 and so on, until OnQRCodeComplete
        /// stops the timer.
        /// </summary>
        private void PayTimerOperator_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.remainPayTimeOut--;
            if (this.remainPayTimeOut < 0)
            {
                this.remainPayTimeOut = 0;
            }
            this.viewModel.PayTimerHint = "付款倒计时：" + this.remainPayTimeOut + " s";
        }

        /// <summary>
        /// 获取支付码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnQRCodeWorkDirect(object sender, DoWorkEventArgs e)
        {
            // Set on the worker thread, so the close button now asks the SDK to stop instead of
            // closing the window mid-payment.
            this.IsStartPaying = true;
            //请求状态中
            QRCodePayParam qRCodePayParam = e.Argument as QRCodePayParam;
            // Blocks the worker until the SDK returns a final result; the two handlers passed here
            // are raised by the SDK while it runs.
            PayResult payResult = SuperPaySDKWrapper.Instance.StartQRCodePayDirect
                (qRCodePayParam.PayModel,
                qRCodePayParam.PriceId,
                new EventHandler<BuildQRCodeSuccessEventArgs>(this.OnBuildQRCodeSuccess),
                new EventHandler<StopPayEventArgs>(this.OnPayStop)
                );


            // On a paid order the user's status is refreshed on a separate task, so the window's
            // completion handling is not delayed; failures there are only logged.
            if (payResult.Status == PayStatus.TradeSuccessAsync)
            {
                //调用状态刷新的接口
                Task task = new Task(() =>
                {
                    try
                    {
                        //写一个等待时长，解决从SDK取出存储的userInfo含有空值的问题
                        System.Threading.Thread.Sleep(1000);

                        // Posts to user/refresh_status and expects a FeedBackResponse<UserInfo>
                        // JSON body. The global user is replaced, and the update event published,
                        // only when success is true and data is present.
                        string valueData = UtilHelper.Post("user/refresh_status", "", "");
                        //后台反馈
                        var objResponse = JsonConvert.DeserializeObject<FeedBackResponse<UserInfo>>(valueData);

                        if (objResponse != null && objResponse.success && objResponse.data != null)
                        {
                            SystemVar.CurrentUserInfo = objResponse.data;
                            //通知首页更新下拉菜单
                            EventAggregatorRepository.EventAggregator.GetEvent<UpdateUserInfoEvent>().Publish("");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error(ex.ToString());
                    }
                });
                task.Start();
            }

            // Reaches OnQRCodeComplete through RunWorkerCompletedEventArgs.Result.
            e.Result = payResult;
        }

        /// <summary>
        /// 支付码获取成功
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBuildQRCodeSuccess(object sender, BuildQRCodeSuccessEventArgs e)
        {
            // An empty code or order number leaves the previous image or OrderId in place.
            if (!string.IsNullOrEmpty(e.QRCode))
            {
                this.OpenBarCode(e.QRCode);
            }
            if (!string.IsNullOrEmpty(e.orderNo))
            {
                this.viewModel.OrderId = e.orderNo;
            }
            // The timer starts before the countdown is set. This order does no harm, because the
            // first tick comes one second later. e.expire is counted down once per tick, so it
            // acts as seconds.
            this.payTimerOperator.Start();
            this.remainPayTimeOut = e.expire;
        }

        private void OnPayStop(object sender, StopPayEventArgs e)
        {
            // The SDK reads e.StopPay after this handler returns. It is true only after the close
            // button was pressed during a payment.
            e.StopPay = this.IsStopPay;
        }

        /// <summary>
        /// 获取支付二维码完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnQRCodeComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Resets the countdown and the paying flag first, so every outcome below starts from
            // an idle window.
            this.payTimerOperator.Stop();
            this.IsStartPaying = false;
            this.viewModel.PayTimerHint = "";
            if (e.Error != null)
            {
                LogHelper.Instance.Error(e.Error);
                System.Windows.MessageBox.Show(e.Error.Message);
                this.Close();
            }
            else
            {
                PayResult payResult = e.Result as PayResult;
                // Closing this window fires Window_Closed, which restores the owner's content
                // before the owner itself is closed. The success window then opens over the main
                // window.
                if (payResult.Status == PayStatus.TradeSuccessAsync)
                {
                    this.Close();
                    //关闭弹出付款二维码的支付弹出框
                    this.Owner.Close();
                    PaySuccessWindow.ShowDialog(Application.Current.MainWindow, this.viewModel.OrderContent);
                }
                else
                {
                    if (!string.IsNullOrEmpty(payResult.ErrorMessage))
                    {
                        MessageBox.Show(payResult.ErrorMessage);
                    }
                    // BuildQRCodeRefreshException restarts the request on this same window after
                    // any error message was shown; every other failure closes the window.
                    if (payResult.Status == PayStatus.BuildQRCodeRefreshException)
                    {
                        //业务员要求：报错后无限重新执行
                        this.StartQRCodeDirect();
                    }
                    else
                    {
                        this.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 以BarCode格式打开图片
        /// </summary>
        /// <param name="barcode"></param>
        private void OpenBarCode(string barcode)
        {
            // The encoding is queued on the window's dispatcher at Background priority, so
            // OpenBarCode can be called from the SDK callback's thread.
            try
            {
                this.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        QRCodeEncoder codeEncode = new QRCodeEncoder();
                        codeEncode.QRCodeVersion = 14; //二维码版本类型，此处用的类型是 14 版本。 
                        // The text is encoded as GB2312 bytes before the QR matrix is built.
                        using (Bitmap bmp = codeEncode.Encode(barcode, System.Text.Encoding.GetEncoding("GB2312")))
                        {
                            //复制成 BitmapSource 后释放 GDI 位图句柄
                            IntPtr hBitmap = bmp.GetHbitmap();
                            // CreateBitmapSourceFromHBitmap copies the pixels, so the handle can
                            // be deleted right away and the Bitmap disposed at the end of the
                            // using block.
                            this.codeImage.Source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                            DeleteObject(hBitmap);
                        }
                    }), DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 窗体移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is down, so it is called only while the
                // button is pressed; any other exception is logged.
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

        /// <summary>
        /// 关闭当前付款窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SysCloseBtnBtn_Click(object sender, RoutedEventArgs e)
        {
            // While a payment is running, the window is not closed here. The flag tells the SDK to
            // stop, and OnQRCodeComplete decides what happens once the SDK returns.
            if (this.IsStartPaying)
            {
                this.IsStopPay = true;
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// 弹出付款窗口
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="currentInfo"></param>
        public static void ShowDialog(Window owner, ChargeInfo currentInfo)
        {
            // Alpha 28 out of 255 gives a faint black veil over the owner.
            Grid grid = new Grid();
            grid.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(28, 0, 0, 0));

            // The owner's content must be detached before it is added to the new grid, because a
            // WPF element can have only one logical parent.
            UIElement element = owner.Content as UIElement;
            owner.Content = null;

            Grid g = new Grid();
            g.Children.Add(element);
            // The overlay is added second, so it is drawn above the original content. That content
            // stays at child index 0, where Window_Closed looks for it.
            g.Children.Add(grid);

            owner.Content = g;

            // ShowDialog blocks until this window closes.
            QRCodeWindow win = new QRCodeWindow(currentInfo);
            win.Owner = owner;
            win.ShowDialog();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Relies on ShowDialog having wrapped the owner's content. Child 0 is the original
            // content, and it is removed from the host before it is set back as the owner's
            // content.
            Grid host = this.Owner.Content as Grid;
            UIElement element = VisualTreeHelper.GetChild(host, 0) as UIElement;
            host.Children.Remove(element);
            this.Owner.Content = element;
        }
        #endregion
    }
}
