/*
 * Loads the conversion type catalog from ModualCatalogs.json in the application directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvteRen.Log;
using EvteRen.UIModel;
using Newtonsoft.Json;

namespace EvteRen.Util
{
    /// <summary>
    /// 读取本地数据
    /// </summary>
    public static class DataQueryService
    {
        /// <summary>
        /// 转换类型目录，读自程序目录下的 ModualCatalogs.json；读不到时为空列表
        /// </summary>
        public static List<ConvertTypeModel> GetModualCatalogs()
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ModualCatalogs.json");
                // A JSON null deserializes to null and becomes an empty list. A missing or
                // malformed file is logged and also gives an empty list, so callers never get
                // null.
                return JsonConvert.DeserializeObject<List<ConvertTypeModel>>(File.ReadAllText(path)) ?? new List<ConvertTypeModel>();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                return new List<ConvertTypeModel>();
            }
        }
    }
}
