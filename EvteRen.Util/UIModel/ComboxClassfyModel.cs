/*
 * Option item for combo boxes and radio buttons. Unlike DealFileInfoModel, it raises no change
 * notifications.
 */
namespace EvteRen.UIModel
{
    /// <summary>
    /// 下拉框、单选按钮的选项
    /// </summary>
    public class ComboxClassfyModel
    {
        public string Code { get; set; }
        public string Info { get; set; }
        public bool IsChecked { get; set; }
        public string GroupName { get; set; }
    }
}
