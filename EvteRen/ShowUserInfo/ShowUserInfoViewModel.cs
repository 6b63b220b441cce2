/*
 * Bindable account state for the user info views, built on Prism's NotificationObject. Each setter
 * compares the new value with the stored one and raises PropertyChanged only on a real change, so
 * setting the same value again causes no UI refresh. Setting panda_vip_code to a real code also
 * reveals the copy button through copyVisibility.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;

namespace EvteRen.ShowUserInfo
{
    /// <summary>
    /// 公共窗体的类，也是个人中心_会员中心的主Vip可转换次数的子窗体的类
    /// </summary>
    public class ShowUserInfoViewModel : NotificationObject
    {
        /// <summary>
        /// 用户是否时年费Vip，旧的生命会员
        /// </summary>
        private bool _isVip = false;

        /// <summary>
        /// 是否是生命会员(新)
        /// </summary>
        private bool _isLife = false;

        /// <summary>
        /// 用户Id
        /// </summary>
        private int _userID = 0;

        private string _loginType = "";

        public string LoginType
        {
            get { return _loginType; }
            set
            {
                if (_loginType != value)
                {
                    _loginType = value;
                    this.RaisePropertyChanged("LoginType");
                }
            }
        }

        /// <summary>
        /// 用户名称
        /// </summary>
        private string _userName = "";

        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    this.RaisePropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// 会员到期日
        /// </summary>
        private string _vipExpiration = "";

        public string VipExpiration
        {
            get { return _vipExpiration; }
            set
            {
                if (_vipExpiration != value)
                {
                    _vipExpiration = value;
                    this.RaisePropertyChanged("VipExpiration");
                }
            }
        }

        /// <summary>
        /// 用户是否时年费Vip，旧的生命会员
        /// </summary>
        public bool IsVip
        {
            get { return _isVip; }
            set
            {
                if (_isVip != value)
                {
                    _isVip = value;
                    this.RaisePropertyChanged("IsVip");
                }
            }
        }

        /// <summary>
        ///  是否是生命会员(新)
        /// </summary>
        public bool IsLife
        {
            get { return _isLife; }
            set
            {
                if (_isLife != value)
                {
                    _isLife = value;
                    this.RaisePropertyChanged("IsLife");
                }
            }
        }

        /// <summary>
        /// 用户的Id
        /// </summary>
        public int UserID
        {
            // Stays 0 until a user is loaded. ShowUserInfoNew looks for its string form in the
            // clicked text.
            get { return _userID; }
            set
            {
                if (_userID != value)
                {
                    _userID = value;
                    this.RaisePropertyChanged("UserID");
                }
            }
        }

        /// <summary>
        /// 优惠码内容
        /// </summary>
        private string _panda_vip_code = "未获得";

        /// <summary>
        /// The default 未获得 is treated as having no code. The name passed to RaisePropertyChanged
        /// must match this lowercase property name for bindings to update.
        /// </summary>
        public string panda_vip_code
        {
            get { return _panda_vip_code; }
            set
            {
                if (_panda_vip_code != value)
                {
                    _panda_vip_code = value;
                    this.RaisePropertyChanged("panda_vip_code");
                    // The copy button becomes visible only for a non-blank value other than 未获得.
                    // No code in this class sets it back to Collapsed, so clearing the code later
                    // leaves the button shown.
                    if (!string.IsNullOrWhiteSpace(_panda_vip_code) && _panda_vip_code != "未获得")
                    {
                        this.copyVisibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// 复制按钮隐藏与否
        /// </summary>
        private Visibility _copyVisibility = Visibility.Collapsed;

        /// <summary>
        /// Starts Collapsed, so the copy button stays hidden until panda_vip_code receives a real
        /// code.
        /// </summary>
        public Visibility copyVisibility
        {
            get { return _copyVisibility; }
            set
            {
                if (_copyVisibility != value)
                {
                    _copyVisibility = value;
                    this.RaisePropertyChanged("copyVisibility");
                }
            }
        }
    }
}
