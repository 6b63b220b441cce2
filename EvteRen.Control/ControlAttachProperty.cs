/*
 * Six attached properties let XAML hang the display data for a membership price option on an
 * element, typically a RadioButton: level text, current price, original price, description, an int
 * flag and a corner radius. Each property is registered once in a static field and read or written
 * through its Get and Set pair, which the XAML parser finds by name. Values live on the target
 * element itself, so each option keeps its own data without subclassing the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvteRen.Control
{
    /// <summary>
    /// Attached properties that hold the display data for membership price options, browsable on
    /// RadioButton.
    /// </summary>
    public static class ControlAttachProperty
    {
        #region Property

        /// <summary>
        /// 更换会员级别
        /// </summary>
        public static readonly DependencyProperty MembershipLevelProperty = DependencyProperty.RegisterAttached("MembershipLevel", typeof(string), typeof(ControlAttachProperty),
       new FrameworkPropertyMetadata("1天VIP"));

        /// <summary>
        /// The level text defaults to the registered value until a RadioButton sets its own.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(RadioButton))]
        public static string GetMembershipLevel(DependencyObject d)
        {
            // The cast holds because the property system rejects values that are not strings when
            // they are set; with nothing set on the element, the registered default "1天VIP" comes
            // back.
            return (string)d.GetValue(MembershipLevelProperty);
        }

        /// <summary>
        /// A local value set here outranks style setters and the default, so an option set in
        /// markup keeps its own text.
        /// </summary>
        public static void SetMembershipLevel(DependencyObject obj, string value)
        {
            obj.SetValue(MembershipLevelProperty, value);
        }

        /// <summary>
        /// 价格
        /// </summary>
        public static readonly DependencyProperty RechargeMoneyProperty = DependencyProperty.RegisterAttached("RechargeMoney", typeof(string), typeof(ControlAttachProperty),
       new FrameworkPropertyMetadata("69"));

        [AttachedPropertyBrowsableForType(typeof(RadioButton))]
        public static string GetRechargeMoney(DependencyObject d)
        {
            // The price is stored as text, not a number, so any arithmetic on it needs parsing
            // first; an unset element reads "69".
            return (string)d.GetValue(RechargeMoneyProperty);
        }
        public static void SetRechargeMoney(DependencyObject obj, string value)
        {
            obj.SetValue(RechargeMoneyProperty, value);
        }
        /// <summary>
        /// 是否显示
        /// </summary>
        public static readonly DependencyProperty IsVisibilityProperty = DependencyProperty.RegisterAttached("IsVisibility", typeof(int), typeof(ControlAttachProperty),
       new FrameworkPropertyMetadata(0));

        [AttachedPropertyBrowsableForType(typeof(RadioButton))]
        public static int GetIsVisibility(DependencyObject d)
        {
            // The flag is an int, not a bool or Visibility, and reads 0 when unset; this class
            // gives no meaning to other values.
            return (int)d.GetValue(IsVisibilityProperty);
        }
        public static void SetIsVisibility(DependencyObject obj, int value)
        {
            obj.SetValue(IsVisibilityProperty, value);
        }
        /// <summary>
        /// 原始价格
        /// </summary>
        public static readonly DependencyProperty OriginalPriceProperty = DependencyProperty.RegisterAttached("OriginalPrice", typeof(string), typeof(ControlAttachProperty),
       new FrameworkPropertyMetadata("199"));

        [AttachedPropertyBrowsableForType(typeof(RadioButton))]
        public static string GetOriginalPrice(DependencyObject d)
        {
            // Kept apart from RechargeMoney, so a template can show both, such as 199 beside 69 by
            // default; nothing here checks how the two compare.
            return (string)d.GetValue(OriginalPriceProperty);
        }
        public static void SetOriginalPrice(DependencyObject obj, string value)
        {
            obj.SetValue(OriginalPriceProperty, value);
        }
        /// <summary>
        /// 会员说明
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.RegisterAttached("Description", typeof(string), typeof(ControlAttachProperty),
            new FrameworkPropertyMetadata("无损不限大小次数"));

        [AttachedPropertyBrowsableForType(typeof(RadioButton))]
        public static string GetDescription(DependencyObject d)
        {
            // An unset element returns the registered default description text.
            return (string)d.GetValue(DescriptionProperty);
        }
        public static void SetDescription(DependencyObject obj, string value)
        {
            obj.SetValue(DescriptionProperty, value);
        }
        /// <summary>
        /// 圆角值
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ControlAttachProperty),
            new FrameworkPropertyMetadata(null));
        /// <summary>
        /// This one has no browsable-type attribute, so it is not limited to RadioButton.
        /// </summary>
        public static CornerRadius GetCornerRadius(DependencyObject d)
        {
            return (CornerRadius)d.GetValue(CornerRadiusProperty);
        }
        /// <summary>
        /// Like the getter, this accepts any DependencyObject, with no restriction to RadioButton.
        /// </summary>
        public static void SetCornerRadius(DependencyObject obj, CornerRadius value)
        {
            obj.SetValue(CornerRadiusProperty, value);
        }


        #endregion
    }
}
