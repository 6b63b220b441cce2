using EvteRen.Util;

namespace EvteRen.QRCode
{
    /// <summary>
    /// 获取支付二维码的参数
    /// </summary>
    public class QRCodePayParam
    {
        /// <summary>
        /// 支付方式
        /// </summary>
        public SuperPayModel PayModel { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public int PriceId { get; set; }
    }
}
