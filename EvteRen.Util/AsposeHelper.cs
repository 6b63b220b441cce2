/*
 * Reads page counts for the file list from a path, and each method returns a fallback value
 * instead of throwing. PDFs go through PDFDocumentReader and report "加密" when a password is
 * needed. Old binary .doc and .ppt files are read from the summary property streams of their
 * compound file via GetPropertySet. Packages such as .docx, Excel workbooks and .pptx are opened
 * directly. Any other failure is logged and gives 0, or "0" for PDFs.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using EvteRen.Log;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.XWPF.UserModel;

namespace EvteRen.Util
{
    /// <summary>
    /// 读取文档页数（PDF用PDFium，Word、Excel用NPOI，PPTX用OpenXml）
    /// </summary>
    public static class AsposeHelper
    {
        /// <summary>
        /// PDF页数；需要密码时为“加密”，读不了时为“0”
        /// </summary>
        public static string GetPDFPagesByPath(string filePath)
        {
            try
            {
                // The file is opened without a password, so an encrypted file fails here and the
                // catch below tells it apart from other errors. The reader is disposed before the
                // count string is returned.
                using (var reader = new PDFDocumentReader(filePath))
                {
                    return reader.PageCount.ToString();
                }
            }
            catch (Exception ex)
            {
                // A password error is an expected outcome, so it is returned as "加密" and not
                // logged.
                if (PDFDocumentReader.IsPasswordError(ex))
                {
                    return "加密";
                }
                LogHelper.Instance.Error(ex.ToString());
                return "0";
            }
        }

        /// <summary>
        /// Word页数（文档属性中保存的页数）；读不了时为0
        /// </summary>
        public static int GetWordPagesByPath(string filePath)
        {
            try
            {
                // The extension is lower-cased before the comparison, so ".DOC" also takes the
                // binary path. Every other extension is opened as a .docx package.
                if (Path.GetExtension(filePath).ToLower() == ".doc")
                {
                    // This is the page count stored in the summary information when the file was
                    // saved, not one computed from layout. A missing stream, or a property set of
                    // another type, throws and ends in the catch with 0.
                    return ((SummaryInformation)GetPropertySet(filePath, SummaryInformation.DEFAULT_STREAM_NAME)).PageCount;
                }
                using (var stream = File.OpenRead(filePath))
                {
                    // Uses the Pages value from the package's extended properties, which is only
                    // what the saving application wrote.
                    return new XWPFDocument(stream).GetProperties().ExtendedProperties.GetUnderlyingProperties().Pages;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Excel工作表数；读不了时为0
        /// </summary>
        public static int GetExcelPagesByPath(string filePath)
        {
            try
            {
                using (var stream = File.OpenRead(filePath))
                {
                    // WorkbookFactory picks the binary or package reader from the file content, so
                    // .xls and .xlsx both work. The result counts sheets, not printed pages.
                    return WorkbookFactory.Create(stream).NumberOfSheets;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// PPT幻灯片数；读不了时为0
        /// </summary>
        public static int GetPPTPagesByPath(string filePath)
        {
            try
            {
                if (Path.GetExtension(filePath).ToLower() == ".ppt")
                {
                    // Same compound-file route as .doc, but through the document summary stream,
                    // whose SlideCount is the stored value.
                    return ((DocumentSummaryInformation)GetPropertySet(filePath, DocumentSummaryInformation.DEFAULT_STREAM_NAME)).SlideCount;
                }
                using (var document = PresentationDocument.Open(filePath, false))
                {
                    // Opened read-only. Counts the slide parts present in the package.
                    return document.PresentationPart.SlideParts.Count();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 旧版Office文件（doc、ppt）的摘要信息
        /// </summary>
        private static PropertySet GetPropertySet(string filePath, string streamName)
        {
            // The property set is built while the file stream is still open, and the file is
            // closed on return. If the file has no stream with that name,
            // CreateDocumentInputStream throws, and the public callers turn that into 0.
            using (var stream = File.OpenRead(filePath))
            {
                var fileSystem = new POIFSFileSystem(stream);
                return PropertySetFactory.Create(fileSystem.CreateDocumentInputStream(streamName));
            }
        }
    }
}
