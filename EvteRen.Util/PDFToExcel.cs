/*
 * Converts PDF text to a workbook through PDFDocumentReader.Convert, with one sheet per converted
 * page and one row per text line.
 */
using System.IO;
using System.Text.RegularExpressions;
using EvteRen.UIModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace EvteRen.Util
{
    /// <summary>
    /// PDF转Excel：每页一个工作表（第N页），每行一行，按制表符或两个以上空格分列
    /// </summary>
    public class PDFToExcel
    {
        public DealFileInfoModel PDFToExcelByPath(string filePath, string savePath, string saveType, string psw)
        {
            return PDFToExcelByPath(filePath, savePath, saveType, "全部", psw);
        }

        public DealFileInfoModel PDFToExcelByPath(string filePath, string savePath, string saveType, string pages, string psw)
        {
            return PDFDocumentReader.Convert(filePath, psw, pages, (reader, pageIndexes) =>
            {
                // Only an exact "XLS" gives the binary format; every other save type gets an .xlsx
                // workbook.
                IWorkbook workbook = saveType == "XLS" ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
                foreach (var pageIndex in pageIndexes)
                {
                    // Sheet names use the 1-based source page number, so converting "3-5" gives
                    // sheets 第3页 to 第5页.
                    ISheet sheet = workbook.CreateSheet("第" + (pageIndex + 1) + "页");
                    var lines = reader.GetPageLines(pageIndex);
                    for (int r = 0; r < lines.Count; r++)
                    {
                        // Row numbers follow line positions, so each empty line stays as a row
                        // holding a single empty cell.
                        IRow row = sheet.CreateRow(r);
                        // Single spaces stay inside a cell; e.g. "Name  Age\t30" splits into
                        // "Name", "Age" and "30". All values are written as text, numbers
                        // included.
                        var cells = Regex.Split(lines[r], @"\t| {2,}");
                        for (int c = 0; c < cells.Length; c++)
                        {
                            row.CreateCell(c).SetCellValue(cells[c]);
                        }
                    }
                }
                string resultPath = PDFDocumentReader.GetResultPath(filePath, savePath, saveType);
                using (var stream = File.Create(resultPath))
                {
                    workbook.Write(stream);
                }
                return resultPath;
            });
        }
    }
}
