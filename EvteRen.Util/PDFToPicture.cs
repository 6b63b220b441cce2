/*
 * Renders PDF pages to images through PDFDocumentReader.GetPageImage. Pages are written either as
 * one file per page in a folder or, when merging, as one tall image.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using EvteRen.UIModel;

namespace EvteRen.Util
{
    /// <summary>
    /// PDF转图片：不合成时每页一张，放在“源文件名”文件夹里；合成时各页按顺序上下拼成一张
    /// </summary>
    public class PDFToPicture
    {
        public DealFileInfoModel PDFToPictureByPath(string filePath, string savePath, string saveType, string convertType, string psw)
        {
            return PDFToPictureByPath(filePath, savePath, saveType, convertType, "全部", psw);
        }

        public DealFileInfoModel PDFToPictureByPath(string filePath, string savePath, string saveType, string convertType, string pages, string psw)
        {
            return PDFDocumentReader.Convert(filePath, psw, pages, (reader, pageIndexes) =>
            {
                // Save types other than PNG, BMP and TIFF are encoded as JPEG. The file extension
                // still comes from saveType, lower-cased.
                var format = GetImageFormat(saveType);
                string name = Path.GetFileNameWithoutExtension(filePath);
                // Only an exact "是" merges the pages; any other value writes separate files.
                if (convertType == "是")
                {
                    // All page images are held in memory at the same time until they are drawn.
                    var images = pageIndexes.Select(reader.GetPageImage).ToList();
                    string resultPath = PDFDocumentReader.GetResultPath(filePath, savePath, saveType);
                    // The canvas is as wide as the widest page and as tall as all pages together.
                    // E.g. pages of 1224×1584 and 1000×1000 give 1224×2584, and the narrower page
                    // sits at the left with white to its right. With no pages to convert, Max
                    // throws and Convert reports a failure.
                    using (var picture = new Bitmap(images.Max(x => x.Width), images.Sum(x => x.Height)))
                    using (var g = Graphics.FromImage(picture))
                    {
                        g.Clear(Color.White);
                        int top = 0;
                        foreach (var image in images)
                        {
                            g.DrawImage(image, 0, top, image.Width, image.Height);
                            top += image.Height;
                            // Each page image is disposed as soon as it has been drawn.
                            image.Dispose();
                        }
                        picture.Save(resultPath, format);
                    }
                    return resultPath;
                }

                // Creates the folder named after the source file in savePath, or reuses it if it
                // exists. Files of the same name inside it are replaced.
                string folder = Directory.CreateDirectory(Path.Combine(savePath, name)).FullName;
                foreach (var pageIndex in pageIndexes)
                {
                    using (var image = reader.GetPageImage(pageIndex))
                    {
                        // File names use the 1-based source page, e.g. index 2 of report.pdf saved
                        // as PNG becomes report_3.png.
                        image.Save(Path.Combine(folder, name + "_" + (pageIndex + 1) + "." + saveType.ToLower()), format);
                    }
                }
                // Returning the folder makes Convert set IsResultFileDirectory.
                return folder;
            });
        }

        private static ImageFormat GetImageFormat(string saveType)
        {
            switch (saveType)
            {
                case "PNG": return ImageFormat.Png;
                case "BMP": return ImageFormat.Bmp;
                case "TIFF": return ImageFormat.Tiff;
                default: return ImageFormat.Jpeg;
            }
        }
    }
}
