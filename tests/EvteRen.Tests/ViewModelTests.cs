/*
 * Drives the view models as the UI does: set CurrentSelectType, then assign DealFileInfosDataList.
 * Assigning the list starts background page reads, and while a read runs the file's PageCount
 * shows "读取中". WaitFor polls until every read has finished, then the tests check page counts, file
 * sizes and selection. The constructor first loads the catalogue into the static SystemVar, which
 * the view models need in order to resolve type ids.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using EvteRen.UIModel;
using EvteRen.Util;
using EvteRen.ViewModel;
using Xunit;

namespace EvteRen.Tests
{
    public class ViewModelTests
    {
        /// <summary>
        /// xUnit runs the constructor before every test, so each test sees a freshly loaded
        /// catalogue.
        /// </summary>
        public ViewModelTests()
        {
            // 与 App.OnStartup 一样先载入转换类型目录
            SystemVar.AllConvertTypeModel = DataQueryService.GetModualCatalogs();
        }

        /// <summary>
        /// 页数在后台任务里读取，等它完成
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms for up to 20 s. The final assert turns a timeout into a failure
            // instead of letting the test carry on.
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        private static ObservableCollection<DealFileInfoModel> Files(params string[] paths)
        {
            return new ObservableCollection<DealFileInfoModel>(paths.Select(x => new DealFileInfoModel() { FileFullPath = x }));
        }

        [Fact]
        public void PdfPageReadsPageCountsAndKeepsTheList()
        {
            var viewModel = new PDFToDocumentViewModel();
            viewModel.CurrentSelectType = "PDFToExcel";
            // The id comes from the catalogue loaded in the constructor.
            Assert.Equal(2, viewModel.ConvertTypeId);

            var files = Files(LibraryTests.DataPath("ThreePages.pdf"), LibraryTests.DataPath("Encrypted.pdf"));
            viewModel.DealFileInfosDataList = files;
            // Assigning the list also publishes it to the static
            // SystemVar.PDFToDocumentDealFileInfos.
            Assert.Equal(files, SystemVar.PDFToDocumentDealFileInfos);
            Assert.Equal(Visibility.Visible, viewModel.FileListGridVisibility);
            WaitFor(() => files.All(x => x.PageCount != "读取中"));
            // An encrypted file shows "加密" instead of a page count.
            Assert.Equal(new[] { "3", "加密" }, files.Select(x => x.PageCount));
        }

        [Fact]
        public void DocumentPageReadsOfficePagesAndPictureSize()
        {
            var office = LibraryTests.MakeOfficeFiles();
            var expected = new[] { "4", "2", "3" };
            var types = new[] { "WordToPDF", "ExcelToPDF", "PPTToPDF" };
            for (int i = 0; i < 3; i++)
            {
                // A new view model is made for each type, since the type decides which counter
                // runs: 4 stored Word pages, 2 sheets and 3 slides.
                var viewModel = new DocumentToPDFViewModel() { CurrentSelectType = types[i] };
                var files = Files(office[i]);
                viewModel.DealFileInfosDataList = files;
                WaitFor(() => files[0].PageCount != "读取中");
                Assert.Equal(expected[i], files[0].PageCount);
            }

            string picture = Path.Combine(Path.GetDirectoryName(office[0]), "a.png");
            using (var bitmap = new Bitmap(20, 20)) bitmap.Save(picture, ImageFormat.Png);
            var pictureModel = new DocumentToPDFViewModel() { CurrentSelectType = "PictureToPDF" };
            var pictures = Files(picture);
            pictureModel.DealFileInfosDataList = pictures;
            // Picture files are considered done once the page-select button is hidden.
            WaitFor(() => pictures[0].SelectPageBtnVisibility == Visibility.Hidden);
            // A picture shows its size in bytes with a "B" suffix, not a page count.
            Assert.Equal(new FileInfo(picture).Length + "B", pictures[0].PageCount);
        }

        [Fact]
        public void EncryptAndDecryptUnselectFilesTheyCannotTake()
        {
            var encrypt = new PDFOperateViewModel() { CurrentSelectType = "PDFEncrypt" };
            var toEncrypt = Files(LibraryTests.DataPath("Encrypted.pdf"), LibraryTests.DataPath("ThreePages.pdf"));
            encrypt.DealFileInfosDataList = toEncrypt;
            WaitFor(() => toEncrypt.All(x => x.PageCount != "读取中"));
            // For encryption, an already encrypted file gets state "4" and is unselected, while a
            // plain file stays at "0" and selected.
            Assert.Equal(new[] { "4", "0" }, toEncrypt.Select(x => x.DealState));
            Assert.Equal(new[] { false, true }, toEncrypt.Select(x => x.IsSelect));

            var decrypt = new PDFOperateViewModel() { CurrentSelectType = "PDFDecrypt" };
            var toDecrypt = Files(LibraryTests.DataPath("ThreePages.pdf"), LibraryTests.DataPath("Encrypted.pdf"));
            decrypt.DealFileInfosDataList = toDecrypt;
            WaitFor(() => toDecrypt.All(x => x.PageCount != "读取中"));
            // For decryption, the unencrypted file gets "5" and is unselected. That one unselected
            // file is enough to make IsAllSelect false.
            Assert.Equal(new[] { "5", "0" }, toDecrypt.Select(x => x.DealState));
            Assert.False(decrypt.IsAllSelect);
        }
    }
}
