/*
 * Runs each converter on ThreePages.pdf, whose three pages each hold a title line ("Page one
 * alpha" …) and a row line ("A1 B1 C1" …). Output goes to a fresh temp folder, and the test
 * reopens it with NPOI or the Open XML SDK to check its structure. Succeeded asserts the success
 * markers every converter sets on its DealFileInfoModel and returns the model, so tests can chain
 * on it. Further tests cover a page range and wrong, missing and correct passwords.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using EvteRen.UIModel;
using EvteRen.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using Xunit;

namespace EvteRen.Tests
{
    public class ConverterTests
    {
        private static readonly string Pdf = LibraryTests.DataPath("ThreePages.pdf");
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own GUID-named output
        /// folder.
        /// </summary>
        private readonly string saveDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        private static DealFileInfoModel Succeeded(DealFileInfoModel result)
        {
            // State "2" with "转换成功" is the success pair. Checking it first makes a failed
            // conversion fail here, not later at a missing file.
            Assert.Equal("转换成功", result.DealErrorInfo);
            Assert.Equal("2", result.DealState);
            return result;
        }

        [Fact]
        public void WordKeepLayoutDocxHasLinesAndPageBreaks()
        {
            var result = Succeeded(new PDFToDOC().PDFToWordByPath(Pdf, saveDir, "DOCX", "保持排版", new DealFileInfoModel()));
            Assert.Equal(Path.Combine(saveDir, "ThreePages.docx"), result.ResultFileFullPath);
            using (var stream = File.OpenRead(result.ResultFileFullPath))
            {
                var document = new XWPFDocument(stream);
                // One paragraph per PDF line: the first two are page one's title and row lines.
                // Trim tolerates surrounding whitespace.
                Assert.Equal(new[] { "Page one alpha", "A1 B1 C1" }, document.Paragraphs.Take(2).Select(x => x.Text.Trim()));
                Assert.Contains(document.Paragraphs, x => x.Text == "Page three gamma");
                // Three pages need two breaks between them, so exactly two runs may carry a break
                // element.
                Assert.Equal(2, document.Paragraphs.SelectMany(x => x.Runs).Count(x => x.GetCTR().GetBrList().Any()));
            }
        }

        [Fact]
        public void WordDocIsRtfWithPageBreaks()
        {
            // The "DOC" output is RTF text, not binary Word, so it is read as plain text.
            var result = Succeeded(new PDFToDOC().PDFToWordByPath(Pdf, saveDir, "DOC", "保持排版", new DealFileInfoModel()));
            string rtf = File.ReadAllText(result.ResultFileFullPath);
            Assert.StartsWith(@"{\rtf1", rtf);
            // \fs21 is an RTF font size in half-points, that is 10.5 pt.
            Assert.Contains(@"\fs21 Page one alpha\par", rtf);
            Assert.Contains(@"Page two beta\par", rtf);
            // Splitting on "\page" yields one more piece than there are breaks: 3 pieces − 1 = 2
            // breaks for 3 pages.
            Assert.Equal(2, rtf.Split(new[] { @"\page" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void HyphenAtALineEndStaysAHyphen()
        {
            var result = Succeeded(new PDFToDOC().PDFToWordByPath(LibraryTests.DataPath("Hyphen.pdf"), saveDir, "DOCX", "保持排版", new DealFileInfoModel()));
            using (var stream = File.OpenRead(result.ResultFileFullPath))
            {
                // The expected text keeps the hyphen and adds no space where the line broke.
                Assert.Contains(new XWPFDocument(stream).Paragraphs, x => x.Text.Contains("inter-national"));
            }
        }

        [Fact]
        public void WordEasyEditJoinsLinesAndKeepsTheModelsPages()
        {
            // BLCPDFToDOC takes the page range from the model's SelectedPagesInfo; "1-1" keeps
            // page one only. Its argument order also differs from PDFToDOC.
            var model = new DealFileInfoModel() { SelectedPagesInfo = "1-1" };
            var result = Succeeded(new BLCPDFToDOC().PDFToWordByPath(saveDir, "DOCX", model, Pdf));
            using (var stream = File.OpenRead(result.ResultFileFullPath))
            {
                var document = new XWPFDocument(stream);
                // Easy-edit mode joins a page's lines with a space into a single paragraph: "Page
                // one alpha" + "A1 B1 C1".
                Assert.Equal(new[] { "Page one alpha A1 B1 C1" }, document.Paragraphs.Select(x => x.Text));
            }
        }

        [Fact]
        public void ExcelHasASheetPerPageAndARowPerLine()
        {
            foreach (var saveType in new[] { "XLSX", "XLS" })
            {
                var result = Succeeded(new PDFToExcel().PDFToExcelByPath(Pdf, saveDir, saveType, ""));
                using (var stream = File.OpenRead(result.ResultFileFullPath))
                {
                    // XLS is the binary format and needs HSSFWorkbook, while XLSX needs
                    // XSSFWorkbook; the wrong reader would throw.
                    IWorkbook workbook = saveType == "XLS" ? (IWorkbook)new HSSFWorkbook(stream) : new XSSFWorkbook(stream);
                    Assert.Equal(3, workbook.NumberOfSheets);
                    // Sheets are named "第N页" with 1-based page numbers. Each line of that page
                    // becomes a row, with its text in the first cell.
                    ISheet sheet = workbook.GetSheet("第2页");
                    Assert.Equal("Page two beta", sheet.GetRow(0).GetCell(0).StringCellValue);
                    Assert.Equal("A2 B2 C2", sheet.GetRow(1).GetCell(0).StringCellValue);
                }
            }
        }

        [Fact]
        public void PptHasAValidSlidePerPage()
        {
            var result = Succeeded(new PDFToPPT().PDFToPPTByPath(Pdf, saveDir, "保持排版", ""));
            using (var document = PresentationDocument.Open(result.ResultFileFullPath, false))
            {
                // An empty validation result means the package conforms to the Open XML schema,
                // not merely that it opens.
                Assert.Empty(new OpenXmlValidator().Validate(document));
                // Slides are taken in SlideIdList order, which is presentation order, by resolving
                // each relationship id to its SlidePart. InnerText joins texts with no separator,
                // hence "Page one alphaA1 B1 C1".
                var slides = document.PresentationPart.Presentation.SlideIdList.Elements<DocumentFormat.OpenXml.Presentation.SlideId>()
                    .Select(x => ((SlidePart)document.PresentationPart.GetPartById(x.RelationshipId)).Slide.InnerText).ToList();
                Assert.Equal(new[] { "Page one alphaA1 B1 C1", "Page two betaA2 B2 C2", "Page three gammaA3 B3 C3" }, slides);
            }
        }

        [Fact]
        public void HtmlHasABlockPerPageAndTxtHoldsTheText()
        {
            var html = File.ReadAllText(Succeeded(new PDFToHTML().PDFToHTMLByPath(Pdf, saveDir, new DealFileInfoModel())).ResultFileFullPath);
            // Three page blocks give four pieces when split, so 4 − 1 = 3.
            Assert.Equal(3, html.Split(new[] { "<div class=\"page\">" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("<p>Page three gamma</p>", html);

            var txt = File.ReadAllLines(Succeeded(new PDFToTXT().PDFToTXTByPath(Pdf, saveDir, "")).ResultFileFullPath);
            // The first three lines run straight from page one into page two, so no blank
            // separator line is written between pages.
            Assert.Equal(new[] { "Page one alpha", "A1 B1 C1", "Page two beta" }, txt.Take(3));
        }

        [Fact]
        public void PicturesOnePerPageInAFolderOrOneStackedImage()
        {
            // "否" (no) writes one image per page into a folder, and ResultFileFullPath then names
            // that folder.
            var folder = Succeeded(new PDFToPicture().PDFToPictureByPath(Pdf, saveDir, "PNG", "否", ""));
            Assert.True(folder.IsResultFileDirectory);
            // Files are named stem_pageNumber. Ordinal sorting is right here only because the page
            // numbers are single digits.
            Assert.Equal(new[] { "ThreePages_1.png", "ThreePages_2.png", "ThreePages_3.png" },
                Directory.GetFiles(folder.ResultFileFullPath).Select(Path.GetFileName).OrderBy(x => x));

            var single = Succeeded(new PDFToPicture().PDFToPictureByPath(Pdf, saveDir, "JPG", "是", ""));
            Assert.False(single.IsResultFileDirectory);
            using (var page = Image.FromFile(Path.Combine(folder.ResultFileFullPath, "ThreePages_1.png")))
            using (var image = Image.FromFile(single.ResultFileFullPath))
            {
                // Stacked height equals three page heights, so pages are joined vertically with no
                // gap, at the same scale as the separate PNGs.
                Assert.Equal(page.Height * 3, image.Height);
            }
        }

        [Fact]
        public void RangeKeepsOnlyThosePages()
        {
            // This overload takes the range "2-2" before the password. Page one's "alpha" and page
            // three's "gamma" must both be absent.
            var txt = File.ReadAllLines(Succeeded(new PDFToTXT().PDFToTXTByPath(Pdf, saveDir, "2-2", "")).ResultFileFullPath);
            Assert.Equal("Page two beta", txt.First());
            Assert.DoesNotContain(txt, x => x.Contains("alpha") || x.Contains("gamma"));
        }

        [Fact]
        public void WrongOrMissingPasswordFailsWithPasswordError()
        {
            string encrypted = LibraryTests.DataPath("Encrypted.pdf");
            // An empty and a wrong password must both give state "3" with "密码错误". The final call
            // with the right password shows the file itself converts.
            foreach (var psw in new[] { "", "wrong" })
            {
                var result = new PDFToTXT().PDFToTXTByPath(encrypted, saveDir, psw);
                Assert.Equal("3", result.DealState);
                Assert.Equal("密码错误", result.DealErrorInfo);
            }
            Succeeded(new PDFToTXT().PDFToTXTByPath(encrypted, saveDir, "123456"));
        }
    }
}
