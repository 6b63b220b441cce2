// 替身：代替 ThoughtWorks.QRCode 的 QRCodeEncoder（NuGet 上没有），只含程序调用的成员；二维码由 QRCoder 生成。
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        /// <summary>
        /// 二维码版本（1-40），0 为按内容自动选择
        /// </summary>
        public int QRCodeVersion { get; set; }

        public Bitmap Encode(string content, Encoding encoding)
        {
            // Defaults to 0, so the size is chosen automatically; the ThoughtWorks encoder itself
            // defaults to version 7.
            using (var data = QRCodeGenerator.GenerateQrCode(content, QRCodeGenerator.ECCLevel.M, encoding is UTF8Encoding, false, QRCodeGenerator.EciMode.Default, QRCodeVersion == 0 ? -1 : QRCodeVersion))
            using (var code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(4);
            }
        }
    }
}
