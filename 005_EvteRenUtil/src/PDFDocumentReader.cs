using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Exceptions;
using Docnet.Core.Models;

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

        private readonly Docnet.Core.Readers.IDocReader docReader;

        /// <summary>
        /// 打开PDF，psw为空时按无密码打开；密码不对时抛出 DocnetLoadDocumentException
        /// </summary>
        public PDFDocumentReader(string filePath, string psw = "", double scaling = 2)
        {
            docReader = string.IsNullOrEmpty(psw)
                ? DocLib.Instance.GetDocReader(filePath, new PageDimensions(scaling))
                : DocLib.Instance.GetDocReader(filePath, psw, new PageDimensions(scaling));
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
            return (ex as DocnetLoadDocumentException)?.ErrorCode == PasswordErrorCode;
        }

        /// <summary>
        /// 要转换的页（从0开始）：“全部”或“起始页-结束页”（从1开始，含两端）
        /// </summary>
        public List<int> GetPageIndexes(string pages)
        {
            if (string.IsNullOrWhiteSpace(pages) || pages == "全部")
            {
                return Enumerable.Range(0, PageCount).ToList();
            }
            var range = pages.Split('-');
            int start = Math.Max(int.Parse(range[0]), 1);
            int end = Math.Min(int.Parse(range[1]), PageCount);
            return Enumerable.Range(start - 1, Math.Max(end - start + 1, 0)).ToList();
        }

        /// <summary>
        /// 一页文字的各行
        /// </summary>
        public List<string> GetPageLines(int pageIndex)
        {
            using (var pageReader = docReader.GetPageReader(pageIndex))
            {
                return pageReader.GetText().Replace("\r\n", "\n").Replace('\r', '\n').Split('\n').ToList();
            }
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
                    Marshal.Copy(bgra, 0, data.Scan0, bgra.Length);
                    raw.UnlockBits(data);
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

        public void Dispose()
        {
            docReader.Dispose();
        }
    }
}
