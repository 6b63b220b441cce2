/*
 * Phone-number sign-in control. Typing is filtered to digits and checked as 1 followed by ten
 * digits; the SMS button requests a code and starts a 60-second countdown; the login button sends
 * the phone number and code to the user-info service. Both requests run on background tasks and
 * report problems through the view model's warning message. A successful login publishes
 * LoginSuccessInfosEvent, which closes the hosting login window. IsLoginSuccess and countTime are
 * shared between the login task and the countdown task, and the countdown stops early once login
 * succeeds.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvteRen.UIModel;
using EvteRen.Event;
using EvteRen.Util;
using EvteRen.Event.Events;
using Newtonsoft.Json;
using System.Threading;
using System.Text.RegularExpressions;
using EvteRen.Control;
using EvteRen.Log;

namespace EvteRen
{
    /// <summary>
    /// PhoneLoginNew.xaml 的交互逻辑
    /// </summary>
    public partial class PhoneLoginNew : UserControl
    {
        /// <summary>
        /// Set by the login task on success and polled once per second by the countdown so that it
        /// stops.
        /// </summary>
        private bool IsLoginSuccess;
        private PhoneLoginViewModel viewModel ;
        public PhoneLoginNew()
        {
            InitializeComponent();
            viewModel = new PhoneLoginViewModel();
            this.DataContext = viewModel;
        }
        //登录按钮事件
        private void LoginBtn_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order, and the first failing one sets its message and returns. The
            // check icon's visibility doubles as the phone-valid flag set in the TextChanged
            // handler.
            viewModel.WarningMessage = "";
            if (string.IsNullOrWhiteSpace(viewModel.PhoneNumber))
            {
                viewModel.WarningMessage = "请输入手机号";
                return;
            }
            if (viewModel.PhoneCheckRightIconVisibility == Visibility.Collapsed)
            {
                viewModel.WarningMessage = "请输入正确的手机号";
                return;
            }
            if (string.IsNullOrWhiteSpace(viewModel.VerificationCode))
            {
                viewModel.WarningMessage = "请输入短信验证码";
                return;
            }
            // The request runs on a separate task so the UI thread is not blocked, and its results
            // are written to the view model from that task.
            Task task = new Task(() =>
                {
                    FeedBackResponse<UserInfo> tmpObj = null;
                    try
                    {
                        tmpObj = JsonConvert.DeserializeObject<FeedBackResponse<UserInfo>>(UtilHelper.Get("https://v2.portal.example/user/info?type=phone&code="+viewModel.VerificationCode+"&phone=" + viewModel.PhoneNumber + ""));
                    }
                    catch (Exception ex)
                    {
                        //应答不是有效的JSON，按请求失败处理
                        LogHelper.Instance.Error(ex.ToString());
                    }
                    // The success flag decides the outcome, and an error object supplies the
                    // server's message. A null reply, from a failed request or invalid JSON, falls
                    // through to the generic message.
                    if (tmpObj != null && tmpObj.success )
                    {
                        IsLoginSuccess = true;
                        EventAggregatorRepository.EventAggregator.GetEvent<LoginSuccessInfosEvent>().Publish(tmpObj.data);
                    }
                    else if(tmpObj!=null&&tmpObj.error!=null)
                    {
                        this.viewModel.WarningMessage = tmpObj.error.message;
                    }
                    else
                    {
                        this.viewModel.WarningMessage = "登录失败，请再次尝试";
                    }
                });
            task.Start();
        }

        //获取短信验证码按钮事件
        private void GetMsgCodeBtn_Click(object sender, RoutedEventArgs e)
        {
            Task task = new Task(() =>
                {
                    viewModel.WarningMessage = "";
                    FeedBackResponse<UserInfo> tmpObj = null;
                    try
                    {
                        tmpObj = JsonConvert.DeserializeObject<FeedBackResponse<UserInfo>>(UtilHelper.Get("http://v2.portal.example/sms/sendcode?phone=" + viewModel.PhoneNumber + ""));
                    }
                    catch (Exception ex)
                    {
                        //应答不是有效的JSON，按请求失败处理
                        LogHelper.Instance.Error(ex.ToString());
                    }
                    if (tmpObj != null && tmpObj.success)
                    {
                        // On success the request button is hidden and the countdown is shown,
                        // which prevents another request until the countdown ends.
                        viewModel.GetMsgBtnVisibility = Visibility.Collapsed;
                        viewModel.WaitTimeBorderVisibility = Visibility.Visible;
                        Task timeTask = new Task(() =>
                            {
                                // Example: the label starts at 60秒 and drops by one each second to
                                // 0秒 about a minute later. Then the button returns and the label
                                // resets to 60秒 for the next use.
                                countTime = 60;
                                viewModel.YZMBtnTipInfo = countTime + "秒";
                                while (countTime > 0)
                                {
                                    // The flag is checked before each sleep, so after a successful
                                    // login the countdown ends within one second and restores the
                                    // button.
                                    if (IsLoginSuccess) break;
                                    Thread.Sleep(1000); 
                                    countTime--;
                                    viewModel.YZMBtnTipInfo = countTime + "秒";
                                }
                                viewModel.GetMsgBtnVisibility = Visibility.Visible;
                                viewModel.WaitTimeBorderVisibility = Visibility.Collapsed;
                                countTime = 60;
                                viewModel.YZMBtnTipInfo = countTime + "秒";
                            });
                        timeTask.Start();
                    }
                    else if (tmpObj != null && tmpObj.error != null)
                    {
                        this.viewModel.WarningMessage = tmpObj.error.message;
                    }
                    else
                    {
                        this.viewModel.WarningMessage = "获取验证码失败，请再次尝试";
                    }
                });
            task.Start();
        }
        /// <summary>
        /// Shared between the countdown task and its reset, and also used as the initial label
        /// value.
        /// </summary>
        private int countTime = 60;
        private void PhoneNumberWatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Once the view model holds 11 characters, further typed input is rejected; otherwise
            // only input whose first character is a digit gets through.
            if (this.viewModel.PhoneNumber.Length == 11)
            {
                e.Handled = true;
                return;
            }
            Regex re = new Regex("^[0-9]");
            e.Handled = !re.IsMatch(e.Text);
        }

        private void PhoneNumberWatermarkTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the text into the view model on every change; the PreviewTextInput length
            // check and the login validation read this value.
            this.viewModel.PhoneNumber = this.PhoneNumberWatermarkTextBox.Text;
            // Example: 1 followed by ten digits shows the check icon and enables the button, while
            // ten digits, or eleven starting with 2, hide the icon and disable the button.
            Regex re = new Regex(@"^1\d{10}$");
            if (re.IsMatch(this.viewModel.PhoneNumber))
            {
                this.viewModel.PhoneCheckRightIconVisibility = Visibility.Visible;
                this.viewModel.ExcuteBtnIsEnabled = true;
            }
            else
            {
                this.viewModel.PhoneCheckRightIconVisibility = Visibility.Collapsed;
                this.viewModel.ExcuteBtnIsEnabled = false;
            }
        }
    }
}
