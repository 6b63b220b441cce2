using System.Collections.Generic;
using EvteRen.UIModel;

namespace EvteRen.Util
{
    /// <summary>
    /// 全局变量
    /// </summary>
    public static class SystemVar
    {
        /// <summary>
        /// 当前版本号
        /// </summary>
        public const string CurrentVersion = "1.0.0";

        /// <summary>
        /// 版权信息
        /// </summary>
        public const string CopyrightInfo = "Copyright © EvteRen. All Rights Reserved.";

        /// <summary>
        /// 当前登录用户，未登录时为null
        /// </summary>
        public static UserInfo CurrentUserInfo;

        /// <summary>
        /// 所有转换类型
        /// </summary>
        public static List<ConvertTypeModel> AllConvertTypeModel = new List<ConvertTypeModel>();

        #region 各页面待处理的文件
        /// <summary>
        /// Each list holds the rows of one page's file list.
        /// </summary>
        public static List<DealFileInfoModel> PDFToDocumentDealFileInfos = new List<DealFileInfoModel>();
        public static List<DealFileInfoModel> WordDocumentToPDFDealFileInfos = new List<DealFileInfoModel>();
        public static List<DealFileInfoModel> ExcelDocumentToPDFDealFileInfos = new List<DealFileInfoModel>();
        public static List<DealFileInfoModel> PPTDocumentToPDFDealFileInfos = new List<DealFileInfoModel>();
        public static List<DealFileInfoModel> PictureDocumentToPDFDealFileInfos = new List<DealFileInfoModel>();
        public static List<DealFileInfoModel> PDFOperateDealFileInfos = new List<DealFileInfoModel>();
        #endregion
    }
}
