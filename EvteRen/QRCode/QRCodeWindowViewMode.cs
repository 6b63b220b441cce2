/*
 * Holds bindable state for a payment QR code window: mostly strings about the order and the paying
 * user, plus an amount and a numeric pay type. Every setter compares first and raises
 * PropertyChanged only when the value really changes, so assigning the same value again sends no
 * notification.
 */
using Microsoft.Practices.Prism.ViewModel;
using EvteRen.Charge;
using EvteRen.Control;
using System.Windows;
using EvteRen.Event;
using ThoughtWorks.QRCode.Codec;
using EvteRen.Log;
using Newtonsoft.Json;
using EvteRen.Util;
using EvteRen.UIModel;

namespace EvteRen.QRCode
{
    public class QRCodeWindowViewMode : NotificationObject
    {
       
        public string PayingUserName
        {
            get { return _payingUserName; }
            set
            {
                // String != compares content, not reference, so assigning an equal string built
                // elsewhere raises no event.
                if (_payingUserName != value)
                {
                    _payingUserName = value;
                    // The lambda overload of Prism's RaisePropertyChanged reads the property name
                    // from the expression, so the notification still matches the property after a
                    // rename.
                    this.RaisePropertyChanged(() => PayingUserName);
                }
            }
        }

        private decimal _chargeMoney;
        public decimal ChargeMoney
        {
            get { return _chargeMoney; }
            set
            {
                // Decimal equality is by value, so setting 1.00 after 1.0 counts as no change and
                // raises nothing.
                if (_chargeMoney != value)
                {
                    _chargeMoney = value;
                    this.RaisePropertyChanged(() => ChargeMoney);
                }
            }
        }

        public string OrderContent
        {
            get { return _orderContent; }
            set
            {
                if (_orderContent != value)
                {
                    _orderContent = value;
                    this.RaisePropertyChanged(() => OrderContent);
                }
            }
        }

        public string OrderId
        {
            get { return _orderId; }
            set
            {
                if (_orderId != value)
                {
                    _orderId = value;
                    this.RaisePropertyChanged(() => OrderId);
                }
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    this.RaisePropertyChanged(() => UserName);
                }
            }
        }

        public string LoginType
        {
            get { return _loginType; }
            set
            {
                if (_loginType != value)
                {
                    _loginType = value;
                    this.RaisePropertyChanged(() => LoginType);
                }
            }
        }

        public string PayTimerHint
        {
            get { return _payTimerHint; }
            set
            {
                if (_payTimerHint != value)
                {
                    _payTimerHint = value;
                    this.RaisePropertyChanged(() => PayTimerHint);
                }
            }
        }

        /// <summary>
        /// This starts at 2 from its backing field rather than at int's default of 0.
        /// </summary>
        public int PayType
        {
            get { return _payType; }
            set
            {
                if (_payType != value)
                {
                    _payType = value;
                    this.RaisePropertyChanged(() => PayType);
                }
            }
        }

        /// <summary>
        /// The string fields start as empty strings, so bound text shows blank rather than null
        /// until a setter runs.
        /// </summary>
        private string _payingUserName = "";
        private string _orderContent = "";
        private string _orderId = "";
        private string _userName = "";
        private string _loginType = "";
        private string _payTimerHint = "";
        private int _payType = 2;
    }
}
