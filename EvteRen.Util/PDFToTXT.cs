/*
 * Writes the text of the converted pages to a UTF-8 .txt file named after the source.
 */
using System.IO;
using System.Linq;
using System.Text;
using EvteRen.UIModel;

namespace EvteRen.Util
{
    /// <summary>
    /// PDF转TXT：各页文字依次写入UTF-8文本
    /// </summary>
    public class PDFToTXT
    {
        public DealFileInfoModel PDFToTXTByPath(string filePath, string savePath, string psw)
        {
            return PDFToTXTByPath(filePath, savePath, "全部", psw);
        }

        public DealFileInfoModel PDFToTXTByPath(string filePath, string savePath, string pages, string psw)
        {
            return PDFDocumentReader.Convert(filePath, psw, pages, (reader, pageIndexes) =>
            {
                string resultPath = PDFDocumentReader.GetResultPath(filePath, savePath, "txt");
                // The lines of all pages are joined in order with no page separator, and each one
                // ends with a line break.
                File.WriteAllLines(resultPath, pageIndexes.SelectMany(reader.GetPageLines), Encoding.UTF8);
                return resultPath;
            });
        }
    }
}
