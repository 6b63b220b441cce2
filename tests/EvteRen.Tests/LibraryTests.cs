/*
 * Covers the smaller helpers: the logger, the static event aggregator, page-suffix sorting, PDF
 * and Office page counting, folder scanning with size formatting, and the convert-type catalogue.
 * DataPath and MakeOfficeFiles are shared with the other test classes. MakeOfficeFiles builds
 * Office files whose page, sheet and slide counts are known in advance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using EvteRen.Event;
using EvteRen.Event.Events;
using EvteRen.Log;
using EvteRen.UIModel;
using EvteRen.Util;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using Xunit;

namespace EvteRen.Tests
{
    public class LibraryTests
    {
        public static string DataPath(string name)
        {
            // BaseDirectory is the test assembly's folder, so the Data fixtures must be copied to
            // the build output.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        [Fact]
        public void LogHelperWritesIntoTheConfiguredFolder()
        {
            // The GUID makes the message unique, so a match cannot come from an earlier run's log.
            string message = "log test " + Guid.NewGuid();
            LogHelper.Instance.Info(message);
            var logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            // The log file's name is not fixed, so any file in the Log folder may hold the
            // message.
            Assert.Contains(Directory.GetFiles(logDir), f => ReadShared(f).Contains(message));
        }

        private static string ReadShared(string path)
        {
            // FileShare.ReadWrite lets the file be read while the logger still holds it open for
            // writing; a plain read could fail with a sharing violation.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        [Fact]
        public void EventPublishedThroughOneReadReachesSubscriberOfAnother()
        {
            string received = null;
            // Subscribe and Publish each fetch the event separately, so passing shows both calls
            // reach the same event. The assert right after Publish also needs delivery to happen
            // synchronously.
            EventAggregatorRepository.EventAggregator.GetEvent<UpdateUserInfoEvent>().Subscribe(x => received = x);
            EventAggregatorRepository.EventAggregator.GetEvent<UpdateUserInfoEvent>().Publish("changed");
            Assert.Equal("changed", received);
        }

        [Fact]
        public void PageFilesSortByTheirNumberSuffix()
        {
            var files = new List<string> { "a_12.png", "a_2.png", "a_1.png" };
            // The comparer orders by the number after the underscore; plain string order would put
            // a_12 before a_2.
            files.Sort(new ComparableFilePathModel());
            Assert.Equal(new[] { "a_1.png", "a_2.png", "a_12.png" }, files);
        }

        [Fact]
        public void PdfPageCountAndEncryptedMarker()
        {
            // The result is a string: the page count, "加密" for an encrypted file, or "0" for a
            // file that does not exist.
            Assert.Equal("3", AsposeHelper.GetPDFPagesByPath(DataPath("ThreePages.pdf")));
            Assert.Equal("加密", AsposeHelper.GetPDFPagesByPath(DataPath("Encrypted.pdf")));
            Assert.Equal("0", AsposeHelper.GetPDFPagesByPath(DataPath("missing.pdf")));
        }

        /// <summary>
        /// 在新的临时目录里建 4 页的 docx、2 个工作表的 xlsx、3 张幻灯片的 pptx
        /// </summary>
        public static string[] MakeOfficeFiles()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string docx = Path.Combine(dir, "a.docx"), xlsx = Path.Combine(dir, "a.xlsx"), pptx = Path.Combine(dir, "a.pptx");

            var word = new XWPFDocument();
            word.CreateParagraph().CreateRun().SetText("text");
            // The document has one short paragraph but stores Pages = 4 in its extended
            // properties. Expecting 4 later shows the count comes from that stored value, not from
            // layout.
            var properties = word.GetProperties().ExtendedProperties.GetUnderlyingProperties();
            properties.Pages = 4;
            // Without PagesSpecified the Pages element is not written.
            properties.PagesSpecified = true;
            using (var stream = File.Create(docx)) word.Write(stream);

            var book = new XSSFWorkbook();
            book.CreateSheet("1");
            book.CreateSheet("2");
            using (var stream = File.Create(xlsx)) book.Write(stream);

            // The presentation is minimal: three slide parts, with no slide id list, masters or
            // layouts.
            using (var ppt = PresentationDocument.Create(pptx, DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
            {
                var part = ppt.AddPresentationPart();
                part.Presentation = new DocumentFormat.OpenXml.Presentation.Presentation();
                for (int i = 0; i < 3; i++)
                {
                    part.AddNewPart<SlidePart>().Slide = new DocumentFormat.OpenXml.Presentation.Slide();
                }
            }
            return new[] { docx, xlsx, pptx };
        }

        [Fact]
        public void OfficePageCounts()
        {
            var files = MakeOfficeFiles();
            Assert.Equal(4, AsposeHelper.GetWordPagesByPath(files[0]));
            Assert.Equal(2, AsposeHelper.GetExcelPagesByPath(files[1]));
            Assert.Equal(3, AsposeHelper.GetPPTPagesByPath(files[2]));
            // An xlsx given to the Word counter gives 0 rather than an exception.
            Assert.Equal(0, AsposeHelper.GetWordPagesByPath(files[1]));
        }

        [Fact]
        public void DroppedFolderYieldsListedExtensionsAtAnyDepth()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            var sub = dir.CreateSubdirectory("sub");
            // 2048 bytes must format as "2KB". The upper-case ".PDF" inside a subfolder must still
            // match the ".pdf" filter, while a.txt is left out.
            File.WriteAllBytes(Path.Combine(sub.FullName, "b.PDF"), new byte[2048]);
            File.WriteAllText(Path.Combine(dir.FullName, "a.txt"), "");

            var files = UtilHelper.GetAllFiles(dir, new List<string> { ".pdf" });
            Assert.Equal(new[] { Path.Combine(sub.FullName, "b.PDF") }, files);
            Assert.Equal("2KB", UtilHelper.GetFileCountSize(files[0]));
        }

        [Fact]
        public void CatalogueHoldsEveryConvertType()
        {
            List<ConvertTypeModel> catalogue = DataQueryService.GetModualCatalogs();
            Assert.Equal(1, catalogue.Single(x => x.ConvertTypeEnName == "PDFToWord").Id);
            // The catalogue holds 14 types, and PDFToWord has Id 1.
            Assert.Equal(14, catalogue.Count);
        }
    }
}
