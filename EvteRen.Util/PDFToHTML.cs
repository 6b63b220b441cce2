/*
 * Converts PDF text into one HTML page: each converted page becomes a div with class "page", and
 * each text line becomes a paragraph.
 */
using System.IO;
using System.Net;
using System.Text;
using EvteRen.UIModel;

namespace EvteRen.Util
{
    /// <summary>
    /// PDF转HTML：每页一个区块，每行一个段落
    /// </summary>
    public class PDFToHTML
    {
        public DealFileInfoModel PDFToHTMLByPath(string filePath, string savePath, DealFileInfoModel model)
        {
            return PDFToHTMLByPath(filePath, savePath, "全部", model);
        }

        public DealFileInfoModel PDFToHTMLByPath(string filePath, string savePath, string pages, DealFileInfoModel model)
        {
            return PDFDocumentReader.Convert(filePath, model.EncryptPswInfo, pages, (reader, pageIndexes) =>
            {
                var html = new StringBuilder();
                html.AppendLine("<!DOCTYPE html>");
                // The file name and every line are HTML-encoded, so characters such as < or & in
                // the PDF text show literally.
                html.AppendLine("<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(Path.GetFileNameWithoutExtension(filePath)) + "</title></head><body>");
                foreach (var pageIndex in pageIndexes)
                {
                    html.AppendLine("<div class=\"page\">");
                    foreach (var line in reader.GetPageLines(pageIndex))
                    {
                        // Empty lines become empty <p></p> elements.
                        html.AppendLine("<p>" + WebUtility.HtmlEncode(line) + "</p>");
                    }
                    html.AppendLine("</div>");
                }
                html.AppendLine("</body></html>");
                // The extension is always html, so the page is written as an .html file in
                // savePath.
                string resultPath = PDFDocumentReader.GetResultPath(filePath, savePath, "html");
                // Written as UTF-8, matching the meta charset declared in the head.
                File.WriteAllText(resultPath, html.ToString(), Encoding.UTF8);
                return resultPath;
            });
        }
    }
}
