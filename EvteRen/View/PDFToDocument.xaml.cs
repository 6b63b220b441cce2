/*
 * Provides the interaction logic for a PDF conversion page. The user adds PDF files to a list held
 * by a shared view model, either through a file dialog or by dropping files or folders. A radio
 * button picks the output type, and conversion is started for one row or for every checked row.
 * Non-VIP users first see a reminder dialog, and SpecifyPage then limits each file to page 1.
 * DealData runs each file on a background task with simulated progress and picks the converter by
 * output type. Its continuation uses the shared dealNum/dealIndex counters to spot the last file,
 * re-enable the start button, show the success dialog and report the page count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Linq;
using System.Diagnostics;
using Newtonsoft.Json;
using System.Data;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Windows.Threading;
using EvteRen.Util;
using EvteRen.ViewModel;
using EvteRen.Event;
using EvteRen.Event.Events;
using EvteRen.UIModel;
using EvteRen.View;
using EvteRen.Control;
using EvteRen.Log;

namespace EvteRen.View
{
    /// <summary>
    /// PDFToDocument.xaml 的交互逻辑
    /// </summary>
    public partial class PDFToDocument : UserControl
    {
        /// <summary>
        /// Static field: each constructor call replaces it, so every instance's handlers work on
        /// the view model of the most recently created control.
        /// </summary>
        static PDFToDocumentViewModel viewModel;
        /// <summary>
        /// 展示的记录数
        /// </summary>
        public int dealNum = 0;
        /// <summary>
        /// 已转换的记录数
        /// </summary>
        public int dealIndex = 0;
        /// <summary>
        /// 线程锁
        /// </summary>
        static object lockObj = new object();

        /// <summary>
        /// Matched against the lower-cased result of Path.GetExtension, so ".PDF" is accepted too.
        /// The same list is passed to UtilHelper.GetAllFiles when a folder is dropped.
        /// </summary>
        List<string> supportedExtensions = new List<string>{ ".pdf" };
        /// <summary>
        /// 第一次加载UserControl
        /// </summary>
        public bool isFirstLoad = true;

        public PDFToDocument()
        {
            // InitializeComponent runs before the subscriptions, so the named elements exist by
            // the time any handler runs.
            InitializeComponent();
            // Both handlers only queue work on the Dispatcher, so they do not touch viewModel
            // until the constructor has finished and assigned it.
            EventAggregatorRepository.EventAggregator.GetEvent<LoginSuccessInfosEvent>().Subscribe(LoginSuccessInfos);
            EventAggregatorRepository.EventAggregator.GetEvent<UpdateUserInfoEvent>().Subscribe(UpdateUserInfo);
            viewModel = new PDFToDocumentViewModel();
            // Every XAML binding resolves against the same object that the code-behind handlers
            // mutate directly.
            this.DataContext = viewModel;
        }

        /// <summary>
        /// 登录成功后赋值给全局变量
        /// </summary>
        /// <param name="userInfos"></param>
        public void LoginSuccessInfos(UserInfo userInfo)
        {
            // BeginInvoke at Background priority returns at once to the publishing thread, and the
            // update runs later on the UI thread, after higher-priority work.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                //如果是加载UserControl时，此时赋值没影响
                //如果不是这时候登录加载，赋值登录成功后的信息
                SystemVar.CurrentUserInfo = userInfo;
                // Only a VIP login switches every listed file to "全部" (all pages). For other users
                // the current selections stay, and SpecifyPage forces "1-1" when they convert.
                if (userInfo != null && userInfo.vip)
                {
                    //将转换文终集合类型修改为“全部”
                    if (viewModel.DealFileInfosDataList != null)
                        viewModel.DealFileInfosDataList.ToList().ForEach(x => x.SelectedPagesInfo = "全部");
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// 用户信息修改时，监听到该事件，修改信息，放行转换权限
        /// </summary>
        /// <param name="userInfos"></param>
        public void UpdateUserInfo(string userInfo)
        {
            // The string argument is not read; the check uses SystemVar.CurrentUserInfo as it
            // stands when the queued action runs.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                //用户修改信息后，放行vip用户转换时可指定全部页数
                if (SystemVar.CurrentUserInfo != null && SystemVar.CurrentUserInfo.vip)
                {
                    //将转换文终集合类型修改为“全部”
                    if (viewModel.DealFileInfosDataList != null)
                        viewModel.DealFileInfosDataList.ToList().ForEach(x => x.SelectedPagesInfo = "全部");
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// 针对非vip用户
        /// </summary>
        /// <param name="allDealFileInfo"></param>
        public void SpecifyPage(List<DealFileInfoModel> allDealFileInfo)
        {
            // The try only covers queuing the action. An exception thrown inside the dispatched
            // lambda happens after BeginInvoke has returned, so this catch does not see it.
            try
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // "1-1" limits each file to page 1. The DealData continuation later splits
                    // this on '-' to count pages: 1 to 1 gives 1.
                    allDealFileInfo.ForEach(x => x.SelectedPagesInfo = "1-1");
                    string saveDealFilePath = "";
                    // Resets the batch counters that the DealData continuation compares. For
                    // example, with 3 files dealNum is 3, and the start button comes back once
                    // dealIndex reaches 3.
                    dealIndex = 0;
                    dealNum = allDealFileInfo.Count;
                    foreach (var item in allDealFileInfo)
                    {
                        // When the custom-folder row is visible, every file goes to
                        // SaveDealFilePath. Otherwise each file goes next to its source, so
                        // C:\a\b.pdf is saved under C:\a.
                        if (viewModel.SavePathVisibility == Visibility.Visible)
                        {
                            saveDealFilePath = viewModel.SaveDealFilePath;
                        }
                        else
                        {
                            saveDealFilePath = Path.GetDirectoryName(item.FileFullPath);
                        }
                        // Passes the selected output format (for example "DOCX") and the Info of
                        // the first checked mode entry. DealData only schedules the work and
                        // returns, so the files of one batch convert concurrently.
                        DealData(item, viewModel.CurrentSelectType, saveDealFilePath, viewModel.SelectedDocumentClassfy.Info, viewModel.ConvertTypeSourceList.First(x => x.IsChecked).Info);
                    }

                }), System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Every row button carries its DealFileInfoModel in Tag, which is how these handlers know
        /// which file was clicked.
        /// </summary>
        private void OpenFileBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn != null)
                {
                    DealFileInfoModel model = btn.Tag as DealFileInfoModel;
                    // State "2" is the one DealData writes on the default result, and here it
                    // selects the converted file. Any other state opens the source PDF.
                    if (model.DealState == "2")
                    {
                        System.Diagnostics.Process.Start(model.ResultFileFullPath);
                    }
                    else
                    {
                        System.Diagnostics.Process.Start(model.FileFullPath);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Explorer's "/select," argument opens the containing folder with the file highlighted.
        /// The path is quoted so that spaces in it survive.
        /// </summary>
        private void OpenDirectryBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn != null)
                {
                    DealFileInfoModel model = btn.Tag as DealFileInfoModel;
                    if (model.DealState == "2")
                    {
                        System.Diagnostics.Process.Start("Explorer.exe", "/select,\"" + model.ResultFileFullPath + "\"");
                    }
                    else
                    {
                        System.Diagnostics.Process.Start("Explorer.exe", "/select,\"" + model.FileFullPath + "\"");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Starts conversion for one row.
        /// </summary>
        private void StartDealBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn != null)
                {
                    // The button is disabled before any work starts. The non-VIP decline path and
                    // the catch turn it back on; otherwise the DealData continuation does once the
                    // batch completes.
                    viewModel.StartBtnEnabled = false;

                    // VIP users convert the row directly, with whatever page selection it already
                    // has.
                    if (SystemVar.CurrentUserInfo != null && SystemVar.CurrentUserInfo.vip)
                    {
                        var model = btn.Tag as DealFileInfoModel;
                        string saveDealFilePath = "";
                        if (viewModel.SavePathVisibility == Visibility.Visible)
                        {
                            saveDealFilePath = viewModel.SaveDealFilePath;
                        }
                        else
                        {
                            saveDealFilePath = Path.GetDirectoryName(model.FileFullPath);
                        }
                        // A one-file batch: dealNum 1 means the continuation of this single file
                        // re-enables the start button.
                        dealIndex = 0;
                        dealNum = 1;
                        DealData(model, viewModel.CurrentSelectType, saveDealFilePath, viewModel.SelectedDocumentClassfy.Info, viewModel.ConvertTypeSourceList.First(x => x.IsChecked).Info);
                        return;
                    }
                    // The single row is wrapped in a list so that the same reminder and
                    // SpecifyPage path as the batch start can be used.
                    var allDealFileInfoUnVip = new List<DealFileInfoModel>();
                    allDealFileInfoUnVip.Add(btn.Tag as DealFileInfoModel);
                    //非vip，将无法选择页数且大于1的文件从队列中挑出，提示vip
                    var remindDealFileInfoUnVip = allDealFileInfoUnVip.Find(x => x.PageCount != "加密" && int.TryParse(x.PageCount, out int pageCount) && pageCount > 1);
                    // The reminder dialog gets the conversion type id and the 0/1 flag. Only a
                    // true result starts the first-page-only conversion.
                    if (TransformRemindPopup.ShowDialog(Application.Current.MainWindow, viewModel.ConvertTypeId, remindDealFileInfoUnVip == null ? 0 : 1, ""))
                    {
                        //将转换文终集合类型修改为“首页”
                        SpecifyPage(allDealFileInfoUnVip);
                    }
                    else
                    {
                        // Declining starts nothing, so the button disabled above is turned back on
                        // here.
                        viewModel.StartBtnEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.StartBtnEnabled = true;
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Removes one row from the list.
        /// </summary>
        private void DeleteFileBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn != null)
                {
                    DealFileInfoModel model = btn.Tag as DealFileInfoModel;
                    // After removal the rows are renumbered from 1 so Index stays contiguous.
                    // AddDealFileInfosToList numbers new files after the last Index, so removing
                    // row 2 from 1,2,3 leaves 1,2.
                    viewModel.DealFileInfosDataList.Remove(model);
                    var index = 1;
                    foreach (var item in viewModel.DealFileInfosDataList)
                    {
                        item.Index = index;
                        index++;
                    }
                    //强制进行list双向刷新
                    viewModel.DealFileInfosDataList = new ObservableCollection<DealFileInfoModel>(viewModel.DealFileInfosDataList.ToList());
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 取消转换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelDealBtn_Click(object sender, RoutedEventArgs e)
        {
            // Cancels one row.
            try
            {
                Button btn = sender as Button;
                if (btn != null)
                {
                    DealFileInfoModel model = btn.Tag as DealFileInfoModel;
                    // tokenSource is only created once DealData's task starts. If cancel comes
                    // earlier it is null, and only the state and counter below change.
                    if (model.tokenSource != null)
                    {
                        // Cancel is only seen by the two progress loops in DealData, which then
                        // return without counting the file. The converter calls get no token.
                        model.tokenSource.Cancel();
                    }
                    // Setting state "0" also makes the task's final DealState == "1" check fail. A
                    // task that is already past its loops therefore neither overwrites the row nor
                    // counts it again.
                    model.DealState = "0";
                    model.DealPercent = 0;

                    // The file is counted here instead, under the same lock the tasks use, so
                    // concurrent increments are not lost.
                    lock (lockObj)
                        dealIndex++;

                    // If the cancelled file was the last one outstanding, nothing else will
                    // re-enable the start button, so it is done here.
                    if (dealNum == dealIndex)
                    {
                        viewModel.StartBtnEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Opens page selection for one row.
        /// </summary>
        private void SelectPagesBtn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                // Non-VIP users cannot choose pages. Confirming the reminder goes straight into
                // SpecifyPage, which starts converting page 1 of this row.
                if (SystemVar.CurrentUserInfo == null || !SystemVar.CurrentUserInfo.vip)
                {
                    var allDealFileInfoUnVip = new List<DealFileInfoModel>();
                    allDealFileInfoUnVip.Add(btn.Tag as DealFileInfoModel);
                    //非vip，将无法选择页数且大于1的文件从队列中挑出，提示vip
                    var remindDealFileInfoUnVip = allDealFileInfoUnVip.Find(x => x.PageCount != "加密" && int.TryParse(x.PageCount, out int pageCount) && pageCount > 1);
                    if (TransformRemindPopup.ShowDialog(Application.Current.MainWindow, viewModel.ConvertTypeId, remindDealFileInfoUnVip == null ? 0 : 1, ""))
                    {
                        //将转换文终集合类型修改为“首页”
                        SpecifyPage(allDealFileInfoUnVip);
                    }
                    // Returns whatever the dialog result was; unlike the start handlers, this path
                    // does not touch the start button.
                    return;
                }

                DealFileInfoModel model = btn.Tag as DealFileInfoModel;
                // The popup only opens when PageCount holds a usable count: not "读取中" (still
                // reading), not "加密" (encrypted) and not "0".
                if (model.PageCount != "读取中" && model.PageCount != "加密" && model.PageCount != "0")
                {
                    // The popup gets the page count and the current selection. On OK, the chosen
                    // range is stored in SelectedPagesInfo, which DealData reads, and in
                    // BindSelectedPagesInfo.
                    SelectPagesPopup selectPagesPopup = new SelectPagesPopup(model.PageCount, model.SelectedPagesInfo, Application.Current.MainWindow);
                    if (selectPagesPopup.ShowDialog() == true)
                    {
                        model.SelectedPagesInfo = selectPagesPopup.SelectedPages;
                        model.BindSelectedPagesInfo = selectPagesPopup.SelectedPages;
                    }
                }
            }
        }

        /// <summary>
        /// 保存文件目录选择——打开文件对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveDealFilePathBtn_Click(object sender, RoutedEventArgs e)
        {
            // Uses the WinForms folder dialog. Cancelling it leaves the current SaveDealFilePath
            // unchanged.
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                viewModel.SaveDealFilePath = folderBrowserDialog.SelectedPath;
            }
        }

        private void OpenSaveDealFilePathBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the save folder in Explorer; the path is quoted for spaces.
                System.Diagnostics.Process.Start("Explorer.exe", "\"" + viewModel.SaveDealFilePath + "\"");
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Starts conversion for every checked row.
        /// </summary>
        private void StartDealAllBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no checked row, an alert is shown and the start button is left untouched.
            if (!viewModel.DealFileInfosDataList.Any(x => x.IsSelect))
            {
                AlertPopup.ShowDialog(Application.Current.MainWindow, "请至少勾选一个文件！");
                return;
            }

            // dealNum counts only the checked rows. For example, with 4 rows of which 2 are
            // checked, the batch ends after 2 completions or cancellations.
            viewModel.StartBtnEnabled = false;
            //处理文件个数（判断页数时使用）=此次选中的记录数
            dealNum = viewModel.DealFileInfosDataList.ToList().FindAll(x => x.IsSelect).Count();
            //处理文件已处理的文件个数
            dealIndex = 0;
            try
            {
                // Non-VIP users: the checked rows are collected, and SpecifyPage recomputes
                // dealNum from that list, which has the same count.
                if (SystemVar.CurrentUserInfo == null || !SystemVar.CurrentUserInfo.vip)
                {
                    var allDealFileInfoUnVip = new List<DealFileInfoModel>();
                    foreach (var item in viewModel.DealFileInfosDataList)
                    {
                        if (item.IsSelect)
                        {
                            allDealFileInfoUnVip.Add(item);
                        }
                    }
                    //非vip，将无法选择页数且大于1的文件从队列中挑出，提示vip
                    var remindDealFileInfoUnVip = allDealFileInfoUnVip.Find(x => x.PageCount != "加密" && int.TryParse(x.PageCount, out int pageCount) && pageCount > 1);
                    if (TransformRemindPopup.ShowDialog(Application.Current.MainWindow, viewModel.ConvertTypeId, remindDealFileInfoUnVip == null ? 0 : 1, ""))
                    {
                        //将转换文终集合类型修改为“首页”
                        SpecifyPage(allDealFileInfoUnVip);
                    }
                    else
                    {
                        viewModel.StartBtnEnabled = true;
                    }
                    return;
                }

                // VIP users: each checked row is handed to DealData with its own page selection
                // and save folder.
                string saveDealFilePath = "";
                foreach (var item in viewModel.DealFileInfosDataList)
                {
                    if (item.IsSelect)
                    {
                        if (viewModel.SavePathVisibility == Visibility.Visible)
                        {
                            saveDealFilePath = viewModel.SaveDealFilePath;
                        }
                        else
                        {
                            saveDealFilePath = Path.GetDirectoryName(item.FileFullPath);
                        }
                        DealData(item, viewModel.CurrentSelectType, saveDealFilePath, viewModel.SelectedDocumentClassfy.Info, viewModel.ConvertTypeSourceList.First(x => x.IsChecked).Info);
                    }
                }

            }
            catch (Exception ex)
            {
                viewModel.StartBtnEnabled = true;
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="model"></param>
        private void DealData(DealFileInfoModel model, string currentSelectType, string saveDealFilePath, string saveType = "", string convertType = "")
        {
            // The password prompt runs on the UI thread before the task is scheduled. If it is
            // cancelled, EncryptPswInfo keeps its old value and conversion still goes ahead.
            if (model.PageCount == "加密")
            {
                DecryptPswWindow window = new DecryptPswWindow(Application.Current.MainWindow, model.FileName);
                if (window.ShowDialog() == true)
                {
                    model.EncryptPswInfo = window.PswTextBox.Text;
                }
            }

            // Runs on a thread-pool task, so the model properties below are set from a background
            // thread.
            Task.Factory.StartNew(() =>
            {
                // "1" marks the file as in progress; the final check after conversion only applies
                // a result while the state is still "1".
                model.DealState = "1";
                model.DealPercent = 0;

                // Each run gets a fresh token source that replaces any earlier one on the model,
                // and CancelDealBtn_Click cancels the current one.
                model.tokenSource = new CancellationTokenSource();
                CancellationToken token = model.tokenSource.Token;


                // Every type except Word and HTML first ramps progress from 0 to 20 in steps of 2
                // with 10 ms pauses, about 100 ms in total.
                if (currentSelectType != "PDFToWord" && currentSelectType != "PDFToHTML")
                {
                    //初始进度条模拟跑20%，代表文件上传20%
                    while (model.DealPercent < 20)
                    {
                        if (token.IsCancellationRequested)
                        {
                            return;
                        }
                        model.DealPercent += 2;
                        System.Threading.Thread.Sleep(10);
                    }
                }

                // Default result with state "2". If currentSelectType matches no branch, this is
                // what gets applied.
                DealFileInfoModel dealStateModel = new DealFileInfoModel() { DealState = "2" };
                if (currentSelectType == "PDFToWord")
                {
                    var pdfToDOC = new PDFToDOC();
                    // The "保持排版" (keep layout) mode uses PDFToDOC with the page range; the other
                    // mode uses BLCPDFToDOC, which reads the page range from the model itself.
                    if (convertType == "保持排版")
                    {
                        if (model.SelectedPagesInfo != "全部")
                        {
                            dealStateModel = pdfToDOC.PDFToWordByPath(model.FileFullPath, saveDealFilePath, saveType, convertType, model.SelectedPagesInfo, model);
                        }
                        else
                        {
                            dealStateModel = pdfToDOC.PDFToWordByPath(model.FileFullPath, saveDealFilePath, saveType, convertType, model);
                        }
                    }
                    else
                    {
                        var bLCPDFToDOC = new BLCPDFToDOC();
                        dealStateModel = bLCPDFToDOC.PDFToWordByPath(saveDealFilePath, saveType, model, model.FileFullPath);
                    }

                }
                else if (currentSelectType == "PDFToExcel")
                {
                    // Excel, PPT, Picture and TXT all follow the same pattern: "全部" calls the
                    // overload without a range, and anything else passes the range string, such as
                    // "1-1" or the popup selection, together with the password.
                    var pDFToExcel = new PDFToExcel();
                    if (model.SelectedPagesInfo != "全部")
                    {
                        dealStateModel = pDFToExcel.PDFToExcelByPath(model.FileFullPath, saveDealFilePath, saveType, model.SelectedPagesInfo, model.EncryptPswInfo);
                    }
                    else
                    {
                        dealStateModel = pDFToExcel.PDFToExcelByPath(model.FileFullPath, saveDealFilePath, saveType, model.EncryptPswInfo);
                    }
                }
                else if (currentSelectType == "PDFToPPT")
                {
                    // The PPT call passes no saveType; only the mode from convertType is sent.
                    var pDFToPPT = new PDFToPPT();
                    if (model.SelectedPagesInfo != "全部")
                    {
                        dealStateModel = pDFToPPT.PDFToPPTByPath(model.FileFullPath, saveDealFilePath, model.SelectedPagesInfo, convertType, model.EncryptPswInfo);
                    }
                    else
                    {
                        dealStateModel = pDFToPPT.PDFToPPTByPath(model.FileFullPath, saveDealFilePath, convertType, model.EncryptPswInfo);
                    }
                }
                else if (currentSelectType == "PDFToPicture")
                {
                    // For pictures, convertType is the "否"/"是" (no/yes) value of the
                    // merge-into-one option, and saveType is JPG, PNG, BMP or TIFF.
                    var pDFToPicture = new PDFToPicture();
                    if (model.SelectedPagesInfo != "全部")
                    {
                        dealStateModel = pDFToPicture.PDFToPictureByPath(model.FileFullPath, saveDealFilePath, saveType, convertType, model.SelectedPagesInfo, model.EncryptPswInfo);
                    }
                    else
                    {
                        dealStateModel = pDFToPicture.PDFToPictureByPath(model.FileFullPath, saveDealFilePath, saveType, convertType, model.EncryptPswInfo);
                    }
                }
                else if (currentSelectType == "PDFToHTML")
                {
                    // HTML, like Word, receives the model itself rather than the password.
                    var pDFToHTML = new PDFToHTML();
                    if (model.SelectedPagesInfo != "全部")
                    {
                        dealStateModel = pDFToHTML.PDFToHTMLByPath(model.FileFullPath, saveDealFilePath, model.SelectedPagesInfo, model);
                    }
                    else
                    {
                        dealStateModel = pDFToHTML.PDFToHTMLByPath(model.FileFullPath, saveDealFilePath, model);
                    }
                }
                else if (currentSelectType == "PDFToTXT")
                {
                    var pDFToTXT = new PDFToTXT();
                    if (model.SelectedPagesInfo != "全部")
                    {
                        dealStateModel = pDFToTXT.PDFToTXTByPath(model.FileFullPath, saveDealFilePath, model.SelectedPagesInfo, model.EncryptPswInfo);
                    }
                    else
                    {
                        dealStateModel = pDFToTXT.PDFToTXTByPath(model.FileFullPath, saveDealFilePath, model.EncryptPswInfo);
                    }
                }

                //模拟跑完剩下的80%
                while (model.DealPercent < 100)
                {
                    // A cancel arriving here, after the converter has already returned, still
                    // throws away its result and skips the counter.
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    // Steps of 20 with 15 ms pauses: from 20 this takes 4 steps to reach 100; Word
                    // and HTML start at 0 and take 5 steps.
                    model.DealPercent += 20;
                    System.Threading.Thread.Sleep(15);
                }

                // Applies the result only while the state is still "1". If a cancel has set "0",
                // the result is discarded, because the cancel handler has already counted the
                // file.
                if (model.DealState == "1")
                {
                    model.DealErrorInfo = dealStateModel.DealErrorInfo;               
                    model.IsResultFileDirectory = dealStateModel.IsResultFileDirectory;
                    model.DealState = dealStateModel.DealState;
                    // Only when a result path exists is the row unchecked, along with the
                    // select-all box, so a later start-all skips files that are already converted.
                    if (!string.IsNullOrEmpty(dealStateModel.ResultFileFullPath))
                    {
                        model.ResultFileFullPath = dealStateModel.ResultFileFullPath;
                        //将文件取消选中
                        model.IsSelect = false;
                        viewModel.IsAllSelect = false;
                    }

                    // Several tasks and the cancel handler can increment at the same moment, so
                    // they all share lockObj.
                    lock (lockObj)
                        dealIndex++;
                }

            }).ContinueWith(m =>
            {
                //整个记录是否转换完成
                if (dealIndex == dealNum)
                {
                    // The continuation runs after every task, including those that returned early
                    // on cancel. Only the run that finds dealIndex equal to dealNum re-enables the
                    // button and may show the success dialog.
                    viewModel.StartBtnEnabled = true;
                    //记录转换成功，弹框是否已经弹出标记
                    bool dealSucessWindowShow = false;
                    //记录为vip或非vip用户
                    bool isVip = !(SystemVar.CurrentUserInfo == null || !SystemVar.CurrentUserInfo.vip);
                    // The success dialog depends on the state of the file whose continuation
                    // reached this point, not on the rest of the batch.
                    if (model.DealState == "2")
                    {
                        // Windows may only be enumerated and shown on the UI thread, so this part
                        // is posted to the Dispatcher.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            //判断当前是否已弹出窗口"DealSucessWindow"，如果已弹出就不再继续弹出
                            foreach (Window ownerWindow in Application.Current.Windows)
                            {
                                var windowName = ownerWindow.GetType().ToString();
                                LogHelper.Instance.Debug(windowName);
                                if (windowName == "EvteRen.Control.DealSucessWindow")
                                {
                                    dealSucessWindowShow = true;
                                    break;
                                }
                            }

                            //转换完成后弹框提示及下载文件
                            if (!dealSucessWindowShow)
                            {
                                // A true result from the dialog opens the converted file, but only
                                // if its path is set and the file exists on disk.
                                if (DealSucessWindow.ShowDialog(Application.Current.MainWindow, isVip))
                                {
                                    if (!string.IsNullOrWhiteSpace(model.ResultFileFullPath) && File.Exists(model.ResultFileFullPath))
                                    {
                                        System.Diagnostics.Process.Start(model.ResultFileFullPath);
                                    }
                                }
                            }
                        }));
                    }
                }

                //更新数据库转换记录
                string pageCount = string.Empty;
                // This part runs for every file, including cancelled ones. A range "a-b" counts
                // b-a+1 pages: "3-7" gives 5 and "1-1" gives 1. "全部" reports the PageCount text as
                // it is.
                if (model.SelectedPagesInfo != "全部")
                {
                    string[] strArr = model.SelectedPagesInfo.Split('-');
                    List<int> intArr = new List<int>();
                    for (int i = int.Parse(strArr[0]); i < int.Parse(strArr[1]) + 1; i++)
                    {
                        intArr.Add(i);
                    }
                    pageCount = intArr.Count.ToString();
                }
                else
                {
                    pageCount = model.PageCount;
                }
                // Reports the conversion type id, page count, final state and error text of this
                // file.
                UtilHelper.DealResultUpdate(viewModel.ConvertTypeId, pageCount, model.DealState, model.DealErrorInfo);
            });
        }

        #region 拖拽文件添加到查询列表

        /// <summary>
        /// 拖拽区域鼠标左键点击事件
        /// 打开文件夹对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddAndDragFileGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The drop area click, the list's add button and the drop area's add button all lead
            // to the same file dialog.
            AddSelectFilesByOpenFileDialog();
        }

        /// <summary>
        /// 添加按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenFileDialogBtn_Click(object sender, RoutedEventArgs e)
        {
            AddSelectFilesByOpenFileDialog();
        }

        /// <summary>
        /// 清空列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearDataListBtn_Click(object sender, RoutedEventArgs e)
        {
            // The list is only cleared when it is not empty and the user confirms the delete
            // popup; a new empty collection replaces the old one.
            if (viewModel.DealFileInfosDataList.Count > 0 && DeletePopup.ShowDialog(Application.Current.MainWindow))
            {
                viewModel.DealFileInfosDataList = new ObservableCollection<DealFileInfoModel>();
            }
        }

        /// <summary>
        /// 拖拽区域的添加按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddFile_Click(object sender, RoutedEventArgs e)
        {
            AddSelectFilesByOpenFileDialog();
        }

        /// <summary>
        /// 弹出对话框，添加选中文件
        /// </summary>
        private void AddSelectFilesByOpenFileDialog()
        {
            // PDF filter with multi-select. Cancelling the dialog adds nothing.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".pdf";
            openFileDialog.Filter = "PDF文件|*.pdf";
            openFileDialog.Multiselect = true;
            if (openFileDialog.ShowDialog() == true)
            {
                string[] filePaths = openFileDialog.FileNames;
                AddDealFileInfosToList(filePaths.ToList());
            }
        }

        /// <summary>
        /// 添加文件集合进入待处理文件集合
        /// </summary>
        /// <param name="filePaths"></param>
        private void AddDealFileInfosToList(List<string> filePaths)
        {
            // Numbering continues after the Index of the last row. For example, if the last row
            // has Index 3, two new files get 4 and 5.
            int number = 0;
            if (viewModel.DealFileInfosDataList.Count > 0)
                number = viewModel.DealFileInfosDataList.Last().Index;
            foreach (var filePath in filePaths)
            {
                // An unsupported file triggers one alert each time and is skipped; the remaining
                // paths are still processed.
                if (!supportedExtensions.Contains(Path.GetExtension(filePath).ToLower()))
                {
                    AlertPopup.ShowDialog(Application.Current.MainWindow, "当前文件格式不支持！");
                    continue;
                }

                // Duplicates are found by exact path-string equality. A repeated file is skipped
                // silently and does not use up a number.
                var repeatFile = viewModel.DealFileInfosDataList.FirstOrDefault(x => x.FileFullPath == filePath);
                if (repeatFile == null)
                {
                    number++;
                    FileInfo info = new FileInfo(filePath);
                    viewModel.DealFileInfosDataList.Add(new DealFileInfoModel()
                    {
                        Index = number,
                        FileName = info.Name,
                        FileFullPath = filePath
                    });
                }
            }

            // Rebuilds the collection in the same way as the delete and select-all handlers do
            // after changing rows.
            viewModel.DealFileInfosDataList = new ObservableCollection<DealFileInfoModel>(viewModel.DealFileInfosDataList.ToList());
        }

        private void DragFileGrid_Drop(object sender, System.Windows.DragEventArgs e)
        {
            List<string> filePaths = new List<string>();
            // Only file-drop data is read; any other dragged data leaves filePaths empty.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop)) //判断拖进来的是否是文件
            {
                Array arr = (Array)e.Data.GetData(System.Windows.DataFormats.FileDrop);
                foreach (var item in arr)
                {
                    if (File.Exists(item.ToString()))
                    {
                        // Unlike the dialog path, one unsupported dropped file stops the loop.
                        // Items after it are ignored, but files collected before it are still
                        // added.
                        if (!supportedExtensions.Contains(Path.GetExtension(item.ToString()).ToLower()))
                        {
                            AlertPopup.ShowDialog(Application.Current.MainWindow, "当前文件格式不支持！");
                            break;
                        }
                        //跳过临时文件
                        if (item.ToString().Contains("~$"))
                        {
                            continue;
                        }
                        filePaths.Add(item.ToString());
                    }
                    else if (Directory.Exists(item.ToString()))
                    {
                        //文件夹则读取所有文件到集合中
                        DirectoryInfo dirInfo = new DirectoryInfo(item.ToString());
                        // A dropped folder contributes whatever UtilHelper.GetAllFiles returns for
                        // it under the PDF extension list.
                        filePaths.AddRange(UtilHelper.GetAllFiles(dirInfo, supportedExtensions));
                    }
                }
            }

            // Runs even when nothing valid was dropped, in which case it only renumbers nothing
            // and rebuilds the collection.
            AddDealFileInfosToList(filePaths);
        }
        #endregion

        #region 页面加载/退出事件

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // isFirstLoad is an instance field, so this setup runs once per control. Later Loaded
            // events keep the list, the save path and the chosen type.
            if (isFirstLoad)
            {
                isFirstLoad = false;
                viewModel.SaveDealFilePath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                // The list is seeded from SystemVar.PDFToDocumentDealFileInfos.
                viewModel.DealFileInfosDataList = new ObservableCollection<DealFileInfoModel>(SystemVar.PDFToDocumentDealFileInfos);
                // Checking the Word radio button raises RadioButton_Checked. That fills the format
                // and mode lists, which the start handlers need for SelectedDocumentClassfy and
                // First(IsChecked).
                PDFToWordRadioButton.IsChecked = true;
                viewModel.StartBtnEnabled = true;
                // The two save-path choices: the source file's folder, or a custom folder.
                viewModel.DealFileSavePathList = new ObservableCollection<ComboxClassfyModel>(new List<ComboxClassfyModel> { new ComboxClassfyModel() { Code = "1", Info = "原文件目录" }, new ComboxClassfyModel() { Code = "2", Info = "自定义目录" } });
            }
        }

        /// <summary>
        /// 页面加载退出清空内存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Forces a garbage collection whenever the control unloads.
            GC.Collect();
        }

        #endregion

        /// <summary>
        /// 点击不同的文件转换方式时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The radio button's Tag string becomes CurrentSelectType and also drives the
                // switch. DealData compares it against the same literals.
                RadioButton radioButton = sender as RadioButton;
                if (radioButton != null)
                {
                    // The mode selector is hidden first; only Word, PPT and Picture show it again.
                    viewModel.ConvertTypeVisibility = Visibility.Collapsed;
                    var currentSelectType = radioButton.Tag.ToString();
                    viewModel.CurrentSelectType = currentSelectType;
                    // A new GUID per switch gives all mode entries of the new list one shared
                    // GroupName that differs from the group of any earlier list.
                    Guid groupName = Guid.NewGuid();
                    switch (currentSelectType)
                    {
                        case "PDFToWord":
                            viewModel.DocumentClassfySourceList = new ObservableCollection<ComboxClassfyModel>(
                                new List<ComboxClassfyModel>
                                {
                                    new ComboxClassfyModel(){Info="DOCX" },
                                    new ComboxClassfyModel(){Info="DOC"}
                                });
                            viewModel.SelectedConvertTypeTitle = "转换模式:";
                            var convertTypePDFToWord = new List<ComboxClassfyModel>
                            {
                                new ComboxClassfyModel(){Info= "易于编辑"},
                                new ComboxClassfyModel(){Info= "保持排版"}
                            };
                            // The first mode entry starts checked, so First(x => x.IsChecked)
                            // finds an entry. For Word this defaults to "易于编辑" (easy to edit),
                            // which DealData sends to BLCPDFToDOC.
                            convertTypePDFToWord.First().IsChecked = true;
                            convertTypePDFToWord.ForEach(x => x.GroupName = groupName.ToString());
                            viewModel.ConvertTypeSourceList = new ObservableCollection<ComboxClassfyModel>(convertTypePDFToWord);
                            viewModel.ConvertTypeVisibility = Visibility.Visible;
                            break;
                        // Excel, HTML and TXT do not replace ConvertTypeSourceList. The list from
                        // the previously chosen type remains, and its checked entry is what gets
                        // passed as convertType.
                        case "PDFToExcel":
                            viewModel.DocumentClassfySourceList = new ObservableCollection<ComboxClassfyModel>(
                                              new List<ComboxClassfyModel>
                                              {
                                    new ComboxClassfyModel(){Info="XLSX" },
                                    new ComboxClassfyModel(){Info="XLS"}
                                              });
                            break;
                        case "PDFToPPT":
                            viewModel.SelectedConvertTypeTitle = "转换模式:";
                            var convertTypePDFToPPT = new List<ComboxClassfyModel>
                            {
                                new ComboxClassfyModel(){Info= "易于编辑"},
                                new ComboxClassfyModel(){Info= "保持排版"}
                            };
                            convertTypePDFToPPT.First().IsChecked = true;
                            convertTypePDFToPPT.ForEach(x => x.GroupName = groupName.ToString());
                            viewModel.ConvertTypeSourceList = new ObservableCollection<ComboxClassfyModel>(convertTypePDFToPPT);
                            viewModel.DocumentClassfySourceList = new ObservableCollection<ComboxClassfyModel>(
                                              new List<ComboxClassfyModel>
                                              {
                                    new ComboxClassfyModel(){Info="PPTX" },
                                              });
                            viewModel.ConvertTypeVisibility = Visibility.Visible;
                            break;
                        case "PDFToPicture":
                            viewModel.DocumentClassfySourceList = new ObservableCollection<ComboxClassfyModel>(
                                              new List<ComboxClassfyModel>
                                              {
                                    new ComboxClassfyModel(){Info="JPG" },
                                    new ComboxClassfyModel(){Info="PNG"},
                                  new ComboxClassfyModel(){Info="BMP"},
                                    new ComboxClassfyModel(){Info="TIFF"}
                                              });
                            // For pictures the selector is titled "合成一张" (merge into one), with
                            // "否"/"是" (no/yes) choices, and "否" is checked by default.
                            viewModel.SelectedConvertTypeTitle = "合成一张:";
                            var convertTypePDFToPicture = new List<ComboxClassfyModel>
                            {
                                new ComboxClassfyModel(){Info= "否"},
                                new ComboxClassfyModel(){Info= "是"}
                            };
                            convertTypePDFToPicture.First().IsChecked = true;
                            convertTypePDFToPicture.ForEach(x => x.GroupName = groupName.ToString());
                            viewModel.ConvertTypeSourceList = new ObservableCollection<ComboxClassfyModel>(convertTypePDFToPicture);
                            viewModel.ConvertTypeVisibility = Visibility.Visible;
                            break;
                        case "PDFToHTML":
                            viewModel.DocumentClassfySourceList = new ObservableCollection<ComboxClassfyModel>(
                                              new List<ComboxClassfyModel>
                                              {
                                    new ComboxClassfyModel(){Info="HTML" },
                                              });
                            break;
                        case "PDFToTXT":
                            viewModel.DocumentClassfySourceList = new ObservableCollection<ComboxClassfyModel>(
                                              new List<ComboxClassfyModel>
                                              {
                                    new ComboxClassfyModel(){Info="TXT" },
                                              });
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        #region 列表全选

        /// <summary>
        /// Unchecking a row clears select-all. Checking one sets select-all only when no row is
        /// left unselected, which relies on the row's IsSelect already holding the click.
        /// </summary>
        private void checkBox_click(object sender, RoutedEventArgs e)
        {
            var tempCheckBox = sender as CheckBox;
            var tempModel = tempCheckBox.Tag as DealFileInfoModel;
            if (!tempCheckBox.IsChecked.Value)
            {
                viewModel.IsAllSelect = false;
            }
            else
            {
                var tempModelList = viewModel.DealFileInfosDataList.ToList();
                viewModel.IsAllSelect = !tempModelList.Any(x => !x.IsSelect);
            }

        }

        /// <summary>
        /// Copies the header box state to every row, then rebuilds the collection.
        /// </summary>
        private void AllCheck_Click(object sender, RoutedEventArgs e)
        {
            var tempCheckBox = sender as CheckBox;
            foreach (var item in viewModel.DealFileInfosDataList)
            {
                item.IsSelect = tempCheckBox.IsChecked.Value;
            }
            viewModel.DealFileInfosDataList = new ObservableCollection<DealFileInfoModel>(viewModel.DealFileInfosDataList.ToList());
        }
        #endregion

        /// <summary>
        /// 返回MainWindow
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReturnMainWindow_Click(object sender, RoutedEventArgs e)
        {
            // Publishes the return event with an empty string payload.
            EventAggregatorRepository.EventAggregator.GetEvent<ReturnMainWindowEvent>().Publish("");
        }
    }
}
