/*
 * One entry of the conversion catalog, filled from ModualCatalogs.json by
 * DataQueryService.GetModualCatalogs.
 */
namespace EvteRen.UIModel
{
    /// <summary>
    /// 转换类型
    /// </summary>
    public class ConvertTypeModel
    {
        public int Id { get; set; }
        public string ConvertTypeEnName { get; set; }
    }
}
