// 替身：代替支付 SDK。它生成订单号和写明支付方式、套餐、订单的二维码内容，但不连接任何支付服务，
// 所以永远不会支付成功：用户关闭时以“已取消”结束，过期后以“支付超时”结束。
using System;
using System.Threading;

namespace EvteRen.Util
{
    /// <summary>
    /// 支付方式
    /// </summary>
    public enum SuperPayModel
    {
        ALPay,
        WXPay
    }

    /// <summary>
    /// 支付结果状态
    /// </summary>
    public enum PayStatus
    {
        TradeSuccessAsync,
        BuildQRCodeRefreshException,
        UserCancel,
        PayTimeout
    }

    public class PayResult
    {
        public PayStatus Status { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class BuildQRCodeSuccessEventArgs : EventArgs
    {
        public string QRCode { get; set; }
        public string orderNo { get; set; }
        /// <summary>
        /// 二维码有效秒数
        /// </summary>
        public int expire { get; set; }
    }

    public class StopPayEventArgs : EventArgs
    {
        public bool StopPay { get; set; }
    }

    public class SuperPaySDKWrapper
    {
        /// <summary>
        /// 二维码有效秒数
        /// </summary>
        private const int ExpireSeconds = 120;

        public static SuperPaySDKWrapper Instance { get; } = new SuperPaySDKWrapper();

        private readonly Random random = new Random();

        /// <summary>
        /// 生成支付二维码后等待支付；约每半秒询问一次是否停止。阻塞到停止或过期为止
        /// </summary>
        public PayResult StartQRCodePayDirect(SuperPayModel payModel, int priceId, EventHandler<BuildQRCodeSuccessEventArgs> buildQRCodeSuccess, EventHandler<StopPayEventArgs> stopPay)
        {
            string orderNo;
            lock (random)
            {
                orderNo = DateTime.Now.ToString("yyyyMMddHHmmss") + random.Next(10000).ToString("D4");
            }
            buildQRCodeSuccess(this, new BuildQRCodeSuccessEventArgs()
            {
                QRCode = "superpay://pay?model=" + payModel + "&price_id=" + priceId + "&order=" + orderNo,
                orderNo = orderNo,
                expire = ExpireSeconds
            });

            DateTime deadline = DateTime.Now.AddSeconds(ExpireSeconds);
            while (true)
            {
                var stop = new StopPayEventArgs();
                stopPay(this, stop);
                if (stop.StopPay)
                {
                    return new PayResult() { Status = PayStatus.UserCancel };
                }
                if (DateTime.Now >= deadline)
                {
                    return new PayResult() { Status = PayStatus.PayTimeout, ErrorMessage = "支付超时" };
                }
                Thread.Sleep(500);
            }
        }
    }
}
