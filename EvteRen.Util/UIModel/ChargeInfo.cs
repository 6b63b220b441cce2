/*
 * Plain data holder for one priced option; every member is a settable auto-property with no logic.
 */
namespace EvteRen.UIModel
{
    /// <summary>
    /// 会员套餐
    /// </summary>
    public class ChargeInfo
    {
        public int price_id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Decimal keeps base-ten amounts like 9.90 exact, unlike double.
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 支付方式：1 支付宝，2 微信
        /// </summary>
        public int payType { get; set; }
        public bool isChecked { get; set; }
        public string GroupName { get; set; }
    }
}
