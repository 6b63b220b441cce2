using System.Windows.Controls;

namespace EvteRen.Control
{
    /// <summary>
    /// 手机号输入框（PhoneLoginNew 使用）
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
    }
}
