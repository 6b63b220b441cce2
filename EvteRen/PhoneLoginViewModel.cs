/*
 * Holds the bindable state of a phone-number login form: the typed number and SMS code, a warning
 * line, the countdown text, and the enabled state and visibility of the code button, countdown and
 * check icon. Every setter stores the value and then raises PropertyChanged with a hand-written
 * name. Something else must set these values, such as the countdown text each second.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;

namespace EvteRen
{
    /// <summary>
    /// 手机号登录
    /// </summary>
    public class PhoneLoginViewModel : NotificationObject
    {
        /// <summary>
        /// Starts as an empty string, so string methods can be called on the number before anything
        /// is typed.
        /// </summary>
        private string _PhoneNumber = "";

        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNumber
        {
            get => this._PhoneNumber;
            set
            {
                this._PhoneNumber = value;
                // Raised even when the value is unchanged. The string must match the property name
                // exactly, or bound controls will not refresh.
                this.RaisePropertyChanged("PhoneNumber");
            }
        }

        private string _VerificationCode;

        /// <summary>
        /// 短信验证码
        /// </summary>
        public string VerificationCode
        {
            get => this._VerificationCode;
            set
            {
                this._VerificationCode = value;
                this.RaisePropertyChanged("VerificationCode");
            }
        }

        private string _WarningMessage;

        /// <summary>
        /// 提示信息
        /// </summary>
        public string WarningMessage
        {
            get => this._WarningMessage;
            set
            {
                this._WarningMessage = value;
                this.RaisePropertyChanged("WarningMessage");
            }
        }

        /// <summary>
        /// Nothing here counts down. Whatever runs the timer must write each new text through this
        /// property for the view to update.
        /// </summary>
        private string _YZMBtnTipInfo = "60秒";

        /// <summary>
        /// 获取验证码的倒计时
        /// </summary>
        public string YZMBtnTipInfo
        {
            get => this._YZMBtnTipInfo;
            set
            {
                this._YZMBtnTipInfo = value;
                this.RaisePropertyChanged("YZMBtnTipInfo");
            }
        }

        /// <summary>
        /// Starts false, so the get-code button stays disabled until something enables it.
        /// </summary>
        private bool _ExcuteBtnIsEnabled;

        /// <summary>
        /// 获取验证码按钮是否可用
        /// </summary>
        public bool ExcuteBtnIsEnabled
        {
            get => this._ExcuteBtnIsEnabled;
            set
            {
                this._ExcuteBtnIsEnabled = value;
                this.RaisePropertyChanged("ExcuteBtnIsEnabled");
            }
        }

        private Visibility _PhoneCheckRightIconVisibility = Visibility.Collapsed;

        /// <summary>
        /// 手机号正确的图标显示与否
        /// </summary>
        public Visibility PhoneCheckRightIconVisibility
        {
            get => this._PhoneCheckRightIconVisibility;
            set
            {
                this._PhoneCheckRightIconVisibility = value;
                this.RaisePropertyChanged("PhoneCheckRightIconVisibility");
            }
        }

        /// <summary>
        /// Initial layout: the code button is shown and the countdown and check icon are hidden.
        /// Swapping GetMsgBtnVisibility with WaitTimeBorderVisibility switches between button and
        /// countdown.
        /// </summary>
        private Visibility _GetMsgBtnVisibility = Visibility.Visible;

        /// <summary>
        /// 获取验证码按钮显示与否
        /// </summary>
        public Visibility GetMsgBtnVisibility
        {
            get => this._GetMsgBtnVisibility;
            set
            {
                this._GetMsgBtnVisibility = value;
                this.RaisePropertyChanged("GetMsgBtnVisibility");
            }
        }

        private Visibility _WaitTimeBorderVisibility = Visibility.Collapsed;

        /// <summary>
        /// 倒计时显示与否
        /// </summary>
        public Visibility WaitTimeBorderVisibility
        {
            get => this._WaitTimeBorderVisibility;
            set
            {
                this._WaitTimeBorderVisibility = value;
                this.RaisePropertyChanged("WaitTimeBorderVisibility");
            }
        }
    }
}
