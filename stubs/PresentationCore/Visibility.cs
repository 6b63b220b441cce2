// 替身：WPF 的 PresentationCore 在 Mono 上没有；测试输出里用它提供 System.Windows.Visibility。
namespace System.Windows
{
    public enum Visibility : byte { Visible, Hidden, Collapsed }
}
