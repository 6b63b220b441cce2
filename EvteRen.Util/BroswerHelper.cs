/*
 * Reads the installed browser's major version from the machine registry. Writes a per-user
 * emulation entry for this executable so its embedded WebBrowser renders in that version's mode.
 * Both methods log and swallow errors.
 */
using System;
using System.Diagnostics;
using System.IO;
using EvteRen.Log;
using Microsoft.Win32;

namespace EvteRen.Util
{
    /// <summary>
    /// 内嵌浏览器（WebBrowser）的IE版本设置
    /// </summary>
    public static class BroswerHelper
    {
        /// <summary>
        /// 已安装IE的主版本号；没有时为0
        /// </summary>
        public static int GetBrowserVersion()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer"))
                {
                    // svcVersion is read first because newer installs keep an older-looking number
                    // in Version. A missing key leaves both values null, and the result is 0.
                    var version = (key?.GetValue("svcVersion") ?? key?.GetValue("Version"))?.ToString();
                    // Only the part before the first dot counts, e.g. "11.789.19041.0" gives 11.
                    return string.IsNullOrEmpty(version) ? 0 : int.Parse(version.Split('.')[0]);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 让本程序的WebBrowser按指定IE版本渲染（FEATURE_BROWSER_EMULATION）
        /// </summary>
        public static void SetWebBrowserFeatures(int ieVersion)
        {
            try
            {
                string exeName = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
                using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION"))
                {
                    // The value is named after the executable's file name and stores version ×
                    // 1000 + 1, e.g. 11 becomes 11001. It is written under the current user, so it
                    // affects only that user.
                    key.SetValue(exeName, ieVersion * 1000 + 1, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }
    }
}
