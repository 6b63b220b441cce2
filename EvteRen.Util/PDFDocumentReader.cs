/*
 * Wraps a Docnet (PDFium) document reader and is shared by every PDF conversion. Convert is the
 * entry point: it opens the file with the password and turns the page text into zero-based indexes
 * with GetPageIndexes. It then hands the open reader and those indexes to a write callback, which
 * pulls text with GetPageLines or GetPageParagraphs, or images with GetPageImage, and returns the
 * result path. The reader is disposed as soon as the callback returns, so all reading must happen
 * inside it. Any exception becomes a failed DealFileInfoModel rather than propagating.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Exceptions;
using Docnet.Core.Models;
using EvteRen.Log;
using EvteRen.UIModel;

namespace EvteRen.Util
{
    /// <summary>
    /// 各转换共用的PDF读取：带密码打开、页码范围、每页文字、每页图片（PDFium）
    /// </summary>
    public class PDFDocumentReader : IDisposable
    {
        /// <summary>
        /// PDFium 的“密码错误或需要密码”错误码
        /// </summary>
        private const uint PasswordErrorCode = 4;

        /// <summary>
        /// Owned by this instance and released in Dispose. Each page method opens its own page
        /// reader from it and closes it before returning.
        /// </summary>
        private readonly Docnet.Core.Readers.IDocReader docReader;

        /// <summary>
        /// 打开PDF，psw为空时按无密码打开；密码不对时抛出 DocnetLoadDocumentException
        /// </summary>
        public PDFDocumentReader(string filePath, string psw = "")
        {
            // 图片按两倍大小渲染（144 DPI）
            var dimensions = new PageDimensions(2.0);
            // A null or empty password selects the overload without one, which matches the ""
            // default of DealFileInfoModel.EncryptPswInfo.
            docReader = string.IsNullOrEmpty(psw)
                ? DocLib.Instance.GetDocReader(filePath, dimensions)
                : DocLib.Instance.GetDocReader(filePath, psw, dimensions);
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount => docReader.GetPageCount();

        /// <summary>
        /// 是否为缺少密码或密码错误
        /// </summary>
        public static bool IsPasswordError(Exception ex)
        {
            // For any other exception type the as-cast gives null, and null never equals the code,
            // so only load errors with this code count.
            return (ex as DocnetLoadDocumentException)?.ErrorCode == PasswordErrorCode;
        }

        /// <summary>
        /// 要转换的页（从0开始）：“全部”或“起始页-结束页”（从1开始，含两端）
        /// </summary>
        private List<int> GetPageIndexes(string pages)
        {
            // Null, blank or "全部" selects every page.
            if (string.IsNullOrWhiteSpace(pages) || pages == "全部")
            {
                return Enumerable.Range(0, PageCount).ToList();
            }
            var range = pages.Split('-');
            // The start is raised to at least 1 and the end is capped at the page count. E.g.
            // "3-5" on a 10-page file gives indexes 2, 3 and 4, and "0-20" gives 0 to 9.
            int start = Math.Max(int.Parse(range[0]), 1);
            int end = Math.Min(int.Parse(range[1]), PageCount);
            // A reversed or out-of-range span, such as "8-5" or "12-15" on 10 pages, gets a count
            // of 0 from Math.Max and so an empty list. Text without a dash, or with non-numbers,
            // throws, and Convert reports that as a failure.
            return Enumerable.Range(start - 1, Math.Max(end - start + 1, 0)).ToList();
        }

        /// <summary>
        /// 一页文字的各行；PDFium 把行末的连字符换成 U+FFFE 并接上下一行，这里还原为 -
        /// </summary>
        public List<string> GetPageLines(int pageIndex)
        {
            using (var pageReader = docReader.GetPageReader(pageIndex))
            {
                // CRLF and lone CR are both turned into LF before splitting, so each line break
                // gives exactly one entry. Empty entries are kept because GetPageParagraphs treats
                // them as paragraph ends. A trailing break gives one final empty entry.
                return pageReader.GetText().Replace('\uFFFE', '-').Replace("\r\n", "\n").Replace('\r', '\n').Split('\n').ToList();
            }
        }

        /// <summary>
        /// 一页文字按段落合并：空行结束一段，段内各行连在一起（易于编辑）
        /// </summary>
        public List<string> GetPageParagraphs(int pageIndex)
        {
            var paragraphs = new List<string>();
            string current = "";
            // Lines are trimmed first, so a line of only spaces also ends a paragraph.
            foreach (var line in GetPageLines(pageIndex).Select(x => x.Trim()))
            {
                if (line == "")
                {
                    if (current != "") paragraphs.Add(current);
                    current = "";
                }
                else
                {
                    // 英文、数字之间补一个空格，中文直接相连
                    bool needSpace = current != "" && char.IsLetterOrDigit(current.Last()) && current.Last() < 128 && line[0] < 128;
                    // line is never empty in this branch, so line[0] is safe. E.g. "hello" then
                    // "world" gives "hello world", "你好" then "世界" gives "你好世界", and "co-" then
                    // "operate" gives "co-operate" because '-' is not a letter or digit.
                    current += (needSpace ? " " : "") + line;
                }
            }
            // The last paragraph has no empty line after it, so it is flushed here.
            if (current != "") paragraphs.Add(current);
            return paragraphs;
        }

        /// <summary>
        /// 一页渲染成的图片（白底）
        /// </summary>
        public Bitmap GetPageImage(int pageIndex)
        {
            using (var pageReader = docReader.GetPageReader(pageIndex))
            {
                int width = pageReader.GetPageWidth();
                int height = pageReader.GetPageHeight();
                byte[] bgra = pageReader.GetImage();
                using (var raw = new Bitmap(width, height, PixelFormat.Format32bppArgb))
                {
                    var data = raw.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                    // The bytes arrive in BGRA order, four per pixel, which is the memory layout
                    // of a 32bpp ARGB bitmap, so they are copied in one block. This relies on a
                    // row stride of exactly width × 4, which holds for 32-bit pixels.
                    Marshal.Copy(bgra, 0, data.Scan0, bgra.Length);
                    raw.UnlockBits(data);
                    // Drawing the render onto a white 24-bit bitmap blends it over white, so
                    // transparent areas come out white and the result has no alpha. The caller
                    // owns the returned bitmap and must dispose it; raw is disposed here.
                    var page = new Bitmap(width, height, PixelFormat.Format24bppRgb);
                    using (var g = Graphics.FromImage(page))
                    {
                        g.Clear(Color.White);
                        g.DrawImage(raw, 0, 0, width, height);
                    }
                    return page;
                }
            }
        }

        /// <summary>
        /// 结果文件路径：保存目录下的“源文件名.扩展名”
        /// </summary>
        public static string GetResultPath(string filePath, string savePath, string extension)
        {
            // Only the source file name is kept, and the extension is lower-cased. E.g.
            // "report.pdf" with save type "DOCX" gives "report.docx" inside savePath.
            return Path.Combine(savePath, Path.GetFileNameWithoutExtension(filePath) + "." + extension.ToLower());
        }

        /// <summary>
        /// 打开PDF、取出要转换的页后交给 write 写结果，write 返回结果路径。
        /// 成功时 DealState 为“2”，失败为“3”并说明原因；不抛出异常。
        /// </summary>
        public static DealFileInfoModel Convert(string filePath, string psw, string pages, Func<PDFDocumentReader, List<int>, string> write)
        {
            try
            {
                using (var reader = new PDFDocumentReader(filePath, psw))
                {
                    // Indexes are computed before write runs, so a bad page range fails before any
                    // output is created.
                    string resultPath = write(reader, reader.GetPageIndexes(pages));
                    // IsResultFileDirectory is true only when write returned a folder, as the
                    // per-page image mode of PDFToPicture does.
                    return new DealFileInfoModel()
                    {
                        DealState = "2",
                        DealErrorInfo = "转换成功",
                        ResultFileFullPath = resultPath,
                        IsResultFileDirectory = Directory.Exists(resultPath)
                    };
                }
            }
            catch (Exception ex)
            {
                // Errors from opening the file, from the page range and from write itself all end
                // up here. A password error gets a short message; anything else carries the
                // exception message.
                LogHelper.Instance.Error(ex.ToString());
                return new DealFileInfoModel()
                {
                    DealState = "3",
                    DealErrorInfo = IsPasswordError(ex) ? "密码错误" : "转换失败：" + ex.Message
                };
            }
        }

        public void Dispose()
        {
            // Closes the PDFium document. Convert does this through using once write has returned.
            docReader.Dispose();
        }
    }
}
