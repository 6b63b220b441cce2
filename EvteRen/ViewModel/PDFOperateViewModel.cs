/*
 * Holds the bindable state of a PDF operation screen. Its mode string, such as PDFSplit,
 * PDFEncrypt, PDFDecrypt or PDFMerge, sets ConvertTypeId and controls how loaded files are
 * flagged. Assigning a file list stamps each item with the total count, copies the list into
 * SystemVar.PDFOperateDealFileInfos and swaps the drag area for the file list. It then starts a
 * background task that reads each PDF's page count and deselects files that do not fit the encrypt
 * or decrypt mode. Combo source lists select their first item by default, and the chosen save path
 * shows or hides the save-folder control.
 */
using EvteRen.Event;
using EvteRen.UIModel;
using EvteRen.Util;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace EvteRen.ViewModel
{
    /// <summary>
    /// PDF操作类 PDFOperateViewModel
    /// </summary>
    public class PDFOperateViewModel : NotificationObject
    {
        /// <summary>
        /// 当前选择文件功能
        /// </summary>
        private string _currentSelectType = "PDFSplit";
        /// <summary>
        /// Changing the mode here sets no labels. Only ConvertTypeId follows it, and only when a
        /// SystemVar.AllConvertTypeModel entry has the same English name. The PDFSplit initializer
        /// does not run this setter, so ConvertTypeId is 0 until the mode is first assigned.
        /// </summary>
        public string CurrentSelectType
        {
            get { return _currentSelectType; }
            set
            {
                _currentSelectType = value;
                RaisePropertyChanged("CurrentSelectType");
                if (!string.IsNullOrWhiteSpace(_currentSelectType))
                {
                    ConvertTypeModel currentModel = SystemVar.AllConvertTypeModel.Find(x => x.ConvertTypeEnName == _currentSelectType);
                    if (currentModel != null)
                        ConvertTypeId = currentModel.Id;
                }
            }
        }

        /// <summary>
        /// 拖拽区域显示隐藏
        /// </summary>
        private Visibility _DragFileGridVisibility;
        /// <summary>
        /// Collapsed shows the file list, and Visible or Hidden collapses it. The field starts at
        /// Visibility.Visible, the enum default, while the list starts Collapsed.
        /// </summary>
        public Visibility DragFileGridVisibility
        {
            get { return _DragFileGridVisibility; }
            set
            {
                _DragFileGridVisibility = value;
                RaisePropertyChanged("DragFileGridVisibility");
                if (_DragFileGridVisibility == Visibility.Collapsed)
                {
                    FileListGridVisibility = Visibility.Visible;
                }
                else
                {
                    FileListGridVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 文件列表区域显示隐藏
        /// </summary>
        private Visibility _FileListGridVisibility = Visibility.Collapsed;
        public Visibility FileListGridVisibility
        {
            get { return _FileListGridVisibility; }
            set
            {
                _FileListGridVisibility = value;
                RaisePropertyChanged("FileListGridVisibility");

            }
        }

        /// <summary>
        /// 所有加密按钮显示隐藏 PDFEncrypt
        /// </summary>
        private Visibility _AllEncryptBtnVisibility = Visibility.Collapsed;
        public Visibility AllEncryptBtnVisibility
        {
            get { return _AllEncryptBtnVisibility; }
            set
            {
                _AllEncryptBtnVisibility = value;
                RaisePropertyChanged("AllEncryptBtnVisibility");
            }
        }

        /// <summary>
        /// 开始按钮是否可用
        /// </summary>
        private bool _StartBtnEnabled = true;
        /// <summary>
        /// This flag changes no caption here. BtnDealContent and BtnReturnContent are separate
        /// properties that must be set on their own.
        /// </summary>
        public bool StartBtnEnabled
        {
            get { return _StartBtnEnabled; }
            set
            {
                _StartBtnEnabled = value;
                RaisePropertyChanged("StartBtnEnabled");
            }
        }

        /// <summary>
        /// PDF转文档类型
        /// </summary>
        private Visibility _DocumentToPDFTypeVisibility = Visibility.Collapsed;
        public Visibility DocumentToPDFTypeVisibility
        {
            get { return _DocumentToPDFTypeVisibility; }
            set
            {
                _DocumentToPDFTypeVisibility = value;
                RaisePropertyChanged("DocumentToPDFTypeVisibility");
            }
        }

        /// <summary>
        /// 转换格式类型
        /// </summary>
        private Visibility _ConvertTypeVisibility;
        public Visibility ConvertTypeVisibility
        {
            get { return _ConvertTypeVisibility; }
            set
            {
                _ConvertTypeVisibility = value;
                RaisePropertyChanged("ConvertTypeVisibility");
            }
        }


        /// <summary>
        /// 转换Document格式列表
        /// </summary>
        private ObservableCollection<ComboxClassfyModel> _DocumentClassfySourceList = new ObservableCollection<ComboxClassfyModel>();
        /// <summary>
        /// Selects the first item only when SelectedDocumentClassfy is still null, so an existing
        /// choice is kept across new lists. The assigned list must not be null, because Count is
        /// read.
        /// </summary>
        public ObservableCollection<ComboxClassfyModel> DocumentClassfySourceList
        {
            get { return _DocumentClassfySourceList; }
            set
            {
                _DocumentClassfySourceList = value;
                RaisePropertyChanged("DocumentClassfySourceList");
                if (SelectedDocumentClassfy == null && _DocumentClassfySourceList.Count > 0)
                {
                    SelectedDocumentClassfy = _DocumentClassfySourceList.First();
                }
            }
        }

        /// <summary>
        /// 选中的转换Document格式项
        /// </summary>
        private ComboxClassfyModel _SelectedDocumentClassfy;
        public ComboxClassfyModel SelectedDocumentClassfy
        {
            get { return _SelectedDocumentClassfy; }
            set
            {
                _SelectedDocumentClassfy = value;
                RaisePropertyChanged("SelectedDocumentClassfy");
            }
        }
        /// <summary>
        /// 选中的转换格式
        /// </summary>
        private ComboxClassfyModel _SelectedConvertType;
        public ComboxClassfyModel SelectedConvertType
        {
            get { return _SelectedConvertType; }
            set
            {
                _SelectedConvertType = value;
                RaisePropertyChanged("SelectedConvertType");
            }
        }


        /// <summary>
        /// 转换格式类型标题
        /// </summary>
        private string _SelectedConvertTypeTitle = "";
        public string SelectedConvertTypeTitle
        {
            get { return _SelectedConvertTypeTitle; }

            set
            {
                _SelectedConvertTypeTitle = value;
                RaisePropertyChanged("SelectedConvertTypeTitle");
            }
        }


        /// <summary>
        /// 等待处理文件集合
        /// </summary>
        private ObservableCollection<DealFileInfoModel> _DealFileInfosDataList = new ObservableCollection<DealFileInfoModel>();
        /// <summary>
        /// Only assigning a new collection triggers the refresh below. Adding to or removing from
        /// the current collection in place changes nothing here.
        /// </summary>
        public ObservableCollection<DealFileInfoModel> DealFileInfosDataList
        {
            get { return _DealFileInfosDataList; }
            set
            {
                _DealFileInfosDataList = value;
                RaisePropertyChanged("DealFileInfosDataList");
                if (_DealFileInfosDataList != null)
                {

                    //获取文件总数
                    foreach (var item in _DealFileInfosDataList)
                    {
                        // Each item gets the full count. For example, four PDFs each get
                        // DealFileInfoModelCount 4.
                        item.DealFileInfoModelCount = _DealFileInfosDataList.Count;

                    }
                    // All PDF modes share one SystemVar list. It is a new List that holds the same
                    // item objects, so later item edits are visible through it.
                    SystemVar.PDFOperateDealFileInfos = _DealFileInfosDataList.ToList();
                    if (_DealFileInfosDataList.Count == 0)
                    {
                        DragFileGridVisibility = Visibility.Visible;
                    }
                    else
                    {
                        DragFileGridVisibility = Visibility.Collapsed;
                    }
                    // Reading page counts opens every PDF, so it runs in the background. The
                    // selection states below are set after the setter has returned, as each file
                    // is processed, by the type and for the list of this assignment.
                    string selectType = CurrentSelectType;
                    ObservableCollection<DealFileInfoModel> dealFileInfos = _DealFileInfosDataList;
                    Task task = new Task(() =>
                    {
                        // Computed from the selections as loaded, before any page count is read.
                        // The encrypt and decrypt checks below can then force it to false, so a
                        // non-empty list can end up false even if every file started selected.
                        IsAllSelect = !dealFileInfos.Any(x => !x.IsSelect);
                        foreach (DealFileInfoModel fileModel in dealFileInfos)
                        {
                            //获取文件页数
                            fileModel.PageCount = AsposeHelper.GetPDFPagesByPath(fileModel.FileFullPath);
                            // The code treats a PageCount of 加密 as an encrypted file and any other
                            // value, including a number, as unencrypted. In encrypt mode, an
                            // encrypted file is deselected and marked with DealState "4". For
                            // example, with three files where only the second reads 加密, the first
                            // and third keep their loaded selection.
                            if (selectType == "PDFEncrypt")
                            {
                                //已加密文件不选中
                                if (fileModel.PageCount == "加密")
                                {
                                    fileModel.IsSelect = false;
                                    IsAllSelect = false;
                                    fileModel.DealState = "4";
                                }
                            }
                            // Decrypt mode is the reverse: any file whose PageCount is not 加密,
                            // such as "12", is deselected and marked with DealState "5".
                            if (selectType == "PDFDecrypt")
                            {
                                //未加密文件不选中
                                if (fileModel.PageCount != "加密")
                                {
                                    fileModel.IsSelect = false;
                                    IsAllSelect = false;
                                    fileModel.DealState = "5";

                                }
                            }
                            // In merge mode every file gets DealBtnStyle "0", whatever its page
                            // count.
                            if (selectType == "PDFMerge")
                            {
                                fileModel.DealBtnStyle = "0";
                            }
                        }
                    });
                    task.Start();

                }
                else
                {
                    // A null list resets the shared SystemVar list to an empty List and shows the
                    // drag area. No task starts and IsAllSelect keeps its value.
                    SystemVar.PDFOperateDealFileInfos = new List<DealFileInfoModel>();
                    DragFileGridVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 处理后保存文件目录
        /// </summary>
        private string _SaveDealFilePath = "";
        public string SaveDealFilePath
        {
            get { return _SaveDealFilePath; }
            set
            {
                _SaveDealFilePath = value;
                RaisePropertyChanged("SaveDealFilePath");
            }
        }

        /// <summary>
        /// 压缩进度
        /// </summary>
        private int _ZipOpacity = 50;

        /// <summary>
        /// A plain notifying integer that starts at 50. This class does not derive it from anything
        /// else.
        /// </summary>
        public int ZipOpacity
        {
            get { return _ZipOpacity; }
            set
            {
                _ZipOpacity = value;
                RaisePropertyChanged("ZipOpacity");
            }
        }
        /// <summary>
        /// 处理后文件保存路径类型集合
        /// </summary>
        private ObservableCollection<ComboxClassfyModel> _DealFileSavePathList = new ObservableCollection<ComboxClassfyModel>();
        public ObservableCollection<ComboxClassfyModel> DealFileSavePathList
        {
            get { return _DealFileSavePathList; }
            set
            {
                _DealFileSavePathList = value;
                RaisePropertyChanged("DealFileSavePathList");
                // Same first-item default as DocumentClassfySourceList. Selecting that item runs
                // the SelectedDealFileSavePath setter, which sets SavePathVisibility.
                if (SelectedDealFileSavePath == null && _DealFileSavePathList.Count > 0)
                {
                    SelectedDealFileSavePath = _DealFileSavePathList.First();
                }
            }
        }

        /// <summary>
        /// 选中的处理后文件保存路径类型
        /// </summary>
        private ComboxClassfyModel _SelectedDealFileSavePath;
        public ComboxClassfyModel SelectedDealFileSavePath
        {
            get { return _SelectedDealFileSavePath; }
            set
            {
                _SelectedDealFileSavePath = value;
                RaisePropertyChanged("SelectedDealFileSavePath");
                // Code "1" collapses the save-folder control and any other code shows it. A null
                // selection leaves the control as it was.
                if (_SelectedDealFileSavePath != null)
                {
                    if (_SelectedDealFileSavePath.Code == "1")
                    {
                        SavePathVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        SavePathVisibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// 指定目录处理按钮显示隐藏
        /// </summary>
        private Visibility _SavePathVisibility = Visibility.Collapsed;
        public Visibility SavePathVisibility
        {
            get { return _SavePathVisibility; }
            set
            {
                _SavePathVisibility = value;
                RaisePropertyChanged("SavePathVisibility");

            }
        }

        /// <summary>
        /// 是否个全部选择
        /// </summary>
        private bool _IsAllSelect = false;
        /// <summary>
        /// Both the page-count task and the bindings write this, so its notification can be raised
        /// off the UI thread.
        /// </summary>
        public bool IsAllSelect
        {
            get { return _IsAllSelect; }
            set
            {
                _IsAllSelect = value;
                RaisePropertyChanged("IsAllSelect");
            }
        }

        /// <summary>
        /// 处理按钮文本
        /// </summary>
        private string _BtnDealContent = "";

        public string BtnDealContent
        {
            get { return _BtnDealContent; }
            set
            {
                _BtnDealContent = value;
                RaisePropertyChanged("BtnDealContent");
            }
        }

        /// <summary>
        /// 返回按钮文本
        /// </summary>
        private string _BtnReturnContent = "";

        public string BtnReturnContent
        {
            get { return _BtnReturnContent; }
            set
            {
                _BtnReturnContent = value;
                RaisePropertyChanged("BtnReturnContent");
            }
        }

        /// <summary>
        /// 当前转换格式类型Id
        /// </summary>
        private int _ConvertTypeId;

        /// <summary>
        /// Only CurrentSelectType sets this inside the class, using the Id of the matching
        /// SystemVar.AllConvertTypeModel entry.
        /// </summary>
        public int ConvertTypeId
        {
            get { return _ConvertTypeId; }
            set
            {
                _ConvertTypeId = value;
                RaisePropertyChanged("ConvertTypeId");
            }
        }
        /// <summary>
        /// PDF加密解密密码框显示隐藏
        /// </summary>
        private Visibility _DecryptTxtVisibility = Visibility.Collapsed;

        /// <summary>
        /// Starts Collapsed. Switching to PDFEncrypt or PDFDecrypt does not change it inside this
        /// class.
        /// </summary>
        public Visibility DecryptTxtVisibility
        {
            get { return _DecryptTxtVisibility; }
            set
            {
                _DecryptTxtVisibility = value;
                RaisePropertyChanged("DecryptTxtVisibility");
            }
        }
    }
}
