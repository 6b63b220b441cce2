// 替身：代替升级程序。UpdateInfoWindow 启动它后，它打开版本窗口的下载页（与 VersionInfoWindow 相同）并退出。
using System.Diagnostics;

namespace EvteRen.SystemUpdate
{
    public static class Program
    {
        public static void Main()
        {
            Process.Start("http://downloads.example/update");
        }
    }
}
