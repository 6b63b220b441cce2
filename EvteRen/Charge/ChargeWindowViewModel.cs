/*
 * Holds the bindable state of the charge windows: user name, member level, order text, the
 * selected ChargeInfo and the list of price options. Each setter stores the new value and raises
 * PropertyChanged under its property name only when the value differs from the old one.
 */
using EvteRen.UIModel;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;

namespace EvteRen.Charge
{
    public class ChargeWindowViewModel : NotificationObject
    {

        private string _userName = "";
        public string UserName
        {
            get { return _userName; }
            set
            {
                // Strings compare by value, so assigning identical text again raises no
                // notification.
                if (_userName != value)
                {
                    _userName = value;
                    RaisePropertyChanged("UserName");
                }
            }
        }

        private string _memberLevel = "";
        public string MemberLevel
        {
            get { return _memberLevel; }
            set
            {
                if (_memberLevel != value)
                {
                    _memberLevel = value;
                    RaisePropertyChanged("MemberLevel");
                }
            }
        }

        private string _orderContent = "";
        public string OrderContent
        {
            get { return _orderContent; }
            set
            {
                if (_orderContent != value)
                {
                    _orderContent = value;
                    RaisePropertyChanged("OrderContent");
                }
            }
        }

        private ChargeInfo _currentChargeInfo;
        public ChargeInfo CurrentChargeInfo
        {
            get { return _currentChargeInfo; }
            set
            {
                // Assigning an object equal to the current one raises nothing, so field changes
                // made inside the same ChargeInfo are not announced here.
                if (_currentChargeInfo != value)
                {
                    _currentChargeInfo = value;
                    RaisePropertyChanged("CurrentChargeInfo");
                }
            }
        }
        private ObservableCollection<ChargeInfo> _chargeInfoItems;
        public ObservableCollection<ChargeInfo> ChargeInfoItems
        {
            get { return _chargeInfoItems; }
            set
            {
                // Replacing the collection tells bindings to switch to the new list; additions and
                // removals within a list are announced by ObservableCollection itself.
                if (_chargeInfoItems != value)
                {
                    _chargeInfoItems = value;
                    RaisePropertyChanged("ChargeInfoItems");
                }
            }
        }
        public ChargeWindowViewModel()
        {
        }
    }
}
