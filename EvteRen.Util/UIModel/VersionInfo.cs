/*
 * Version string and release notes that the update check compares and shows.
 */
namespace EvteRen.UIModel
{
    /// <summary>
    /// 版本信息：版本号与更新内容
    /// </summary>
    public class VersionInfo
    {
        public string version { get; set; }
        public string content { get; set; }
    }
}
