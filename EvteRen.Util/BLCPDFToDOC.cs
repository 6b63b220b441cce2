/*
 * Converts a PDF to an editable Word file: each page's lines are merged into paragraphs and
 * written without page breaks, using the page range and password stored in the model.
 */
using System.Linq;
using EvteRen.UIModel;

namespace EvteRen.Util
{
    /// <summary>
    /// PDF转Word（易于编辑）：每页的行合并成段落，不分页；页数取自 model.SelectedPagesInfo
    /// </summary>
    public class BLCPDFToDOC
    {
        public DealFileInfoModel PDFToWordByPath(string savePath, string saveType, DealFileInfoModel model, string filePath)
        {
            return PDFDocumentReader.Convert(filePath, model.EncryptPswInfo, model.SelectedPagesInfo, (reader, pageIndexes) =>
                PDFToDOC.SaveWord(PDFDocumentReader.GetResultPath(filePath, savePath, saveType), saveType, pageIndexes.Select(reader.GetPageParagraphs).ToList(), false));
        }
    }
}
