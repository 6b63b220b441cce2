/*
 * Converts a PDF to Word while keeping its line layout: every text line becomes its own paragraph,
 * and pages are separated by page breaks. SaveWord is shared with BLCPDFToDOC, which passes merged
 * paragraphs and no breaks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EvteRen.UIModel;
using NPOI.XWPF.UserModel;

namespace EvteRen.Util
{
    /// <summary>
    /// PDF转Word（保持排版）：每行一个段落，页与页之间分页
    /// </summary>
    public class PDFToDOC
    {
        public DealFileInfoModel PDFToWordByPath(string filePath, string savePath, string saveType, string convertType, DealFileInfoModel model)
        {
            // Converts every page.
            return PDFToWordByPath(filePath, savePath, saveType, convertType, "全部", model);
        }

        public DealFileInfoModel PDFToWordByPath(string filePath, string savePath, string saveType, string convertType, string pages, DealFileInfoModel model)
        {
            // The password comes from the model, while the page range comes from the parameter.
            return PDFDocumentReader.Convert(filePath, model.EncryptPswInfo, pages, (reader, pageIndexes) =>
                SaveWord(PDFDocumentReader.GetResultPath(filePath, savePath, saveType), saveType, pageIndexes.Select(reader.GetPageLines).ToList(), true));
        }

        /// <summary>
        /// 写Word：DOCX用NPOI；DOC写成RTF（Word可直接打开）。pageBreak 为真时页与页之间分页
        /// </summary>
        public static string SaveWord(string resultPath, string saveType, List<List<string>> pages, bool pageBreak)
        {
            // The comparison is exact, so only "DOC" writes RTF. Any other save type, e.g. "DOCX",
            // gets an Office Open XML document.
            if (saveType == "DOC")
            {
                // The header declares one font used for all text, and \fs21 sets 10.5 pt because
                // RTF sizes are given in half-points.
                var rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 SimSun;}}\f0\fs21 ");
                for (int i = 0; i < pages.Count; i++)
                {
                    // Every entry, empty ones included, ends with \par, so blank lines survive as
                    // empty paragraphs.
                    pages[i].ForEach(x => rtf.Append(ToRtf(x)).AppendLine(@"\par"));
                    // No \page follows the last page, so the document does not end on a blank
                    // page.
                    if (pageBreak && i < pages.Count - 1)
                    {
                        rtf.AppendLine(@"\page");
                    }
                }
                // ASCII is enough because ToRtf has already escaped every non-ASCII character.
                File.WriteAllText(resultPath, rtf.Append("}").ToString(), Encoding.ASCII);
                return resultPath;
            }

            var document = new XWPFDocument();
            for (int i = 0; i < pages.Count; i++)
            {
                // Reset for each page, so it holds the last run of the current page, or null when
                // the page had no lines.
                XWPFRun run = null;
                foreach (var text in pages[i])
                {
                    run = document.CreateParagraph().CreateRun();
                    run.SetText(text);
                }
                // The break is attached to the page's last run. An empty page gets an empty
                // paragraph to carry the break, so every page still starts on its own page.
                if (pageBreak && i < pages.Count - 1)
                {
                    (run ?? document.CreateParagraph().CreateRun()).AddBreak(BreakType.PAGE);
                }
            }
            // File.Create replaces any file already at the result path.
            using (var stream = File.Create(resultPath))
            {
                document.Write(stream);
            }
            return resultPath;
        }

        /// <summary>
        /// RTF转义：\ { } 加反斜杠，非ASCII字符写成 \uN?
        /// </summary>
        private static string ToRtf(string text)
        {
            var rtf = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}') rtf.Append('\\').Append(c);
                else if (c < 128) rtf.Append(c);
                else rtf.Append(@"\u").Append((short)c).Append('?');
            }
            return rtf.ToString();
        }
    }
}
