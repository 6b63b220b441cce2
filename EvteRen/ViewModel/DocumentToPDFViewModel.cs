/*
 * Holds the bindable state of a document-to-PDF screen with four modes, Word, Excel, PPT and
 * picture files, picked by the CurrentSelectType string. The setters call into each other. Setting
 * the mode updates ConvertTypeId and two column labels. Assigning a file list copies it into the
 * matching SystemVar list, swaps the drag area for the file list, and starts a background task
 * that fills each file's PageCount. Each setter raises PropertyChanged before it runs its side
 * effects, and a combo source list selects its first item when nothing is selected yet.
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
    /// 文档转PDF类 DocumentToPDFViewModel
    /// </summary>
    public class DocumentToPDFViewModel : NotificationObject
    {
        /// <summary>
        /// 当前选择文件功能
        /// </summary>
        private string _currentSelectType = "WordToPDF";
        /// <summary>
        /// The mode keys checked here and in DealFileInfosDataList are the literal strings
        /// WordToPDF, ExcelToPDF, PPTToPDF and PictureToPDF. Any other non-blank value still looks
        /// up ConvertTypeId and gets the page-count labels. The field initializer does not run this
        /// setter, so ConvertTypeId stays 0 until the mode is first assigned.
        /// </summary>
        public string CurrentSelectType
        {
            get { return _currentSelectType; }
            set
            {
                _currentSelectType = value;
                RaisePropertyChanged("CurrentSelectType");
                // A null or whitespace mode skips every side effect, so ConvertTypeId and both
                // labels keep their previous values.
                if (!string.IsNullOrWhiteSpace(_currentSelectType))
                {
                    // Takes the first SystemVar.AllConvertTypeModel entry whose English name
                    // equals the mode. If none matches, ConvertTypeId keeps its old value rather
                    // than being reset.
                    ConvertTypeModel currentModel = SystemVar.AllConvertTypeModel.Find(x => x.ConvertTypeEnName == _currentSelectType);
                    if (currentModel != null)
                        ConvertTypeId = currentModel.Id;
                    // Only picture mode shows the size and order columns. For example,
                    // PictureToPDF sets 大小 and 顺序, while ExcelToPDF sets 页数 and 选择页面.
                    if (CurrentSelectType == "PictureToPDF")
                    {
                        FileSizeOrCount = "大小";
                        FileSort = "顺序";
                    }
                    else
                    {
                        FileSizeOrCount = "页数";
                        FileSort = "选择页面";
                    }
                }
            }
        }
        /// <summary>
        /// 拖拽区域显示隐藏
        /// </summary>
        private Visibility _DragFileGridVisibility;
        /// <summary>
        /// Keeps the drag area and the file list mutually exclusive. Collapsed here makes the list
        /// Visible, and Visible or Hidden here collapses the list. The backing field starts at
        /// Visibility.Visible, the enum default, which matches the list's initial Collapsed.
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
        /// <summary>
        /// Setting this property directly leaves DragFileGridVisibility unchanged, so the pairing
        /// only works when driven from the drag area side.
        /// </summary>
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
        /// 开始按钮是否可用
        /// </summary>
        private bool _StartBtnEnabled = true;
        /// <summary>
        /// Also sets the caption, so StartBtnContent follows this flag: true gives 开始转换 and false
        /// gives 转换中. A direct write to StartBtnContent holds only until this flag is set again.
        /// </summary>
        public bool StartBtnEnabled
        {
            get { return _StartBtnEnabled; }
            set
            {
                _StartBtnEnabled = value;
                RaisePropertyChanged("StartBtnEnabled");
                if (_StartBtnEnabled)
                {
                    StartBtnContent = "开始转换";
                }
                else
                {
                    StartBtnContent = "转换中";

                }
            }
        }

        /// <summary>
        /// 转换格式类型
        /// </summary>
        private Visibility _ConvertTypeVisibility = Visibility.Collapsed;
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
        /// 转换格式列表
        /// </summary>
        private ObservableCollection<ComboxClassfyModel> _ConvertTypeSourceList = new ObservableCollection<ComboxClassfyModel>();
        /// <summary>
        /// Replacing the list selects its first item only while SelectedConvertType is still null,
        /// so an earlier selection survives a new list even if the new list does not contain it.
        /// The assigned list must not be null, because Count is read.
        /// </summary>
        public ObservableCollection<ComboxClassfyModel> ConvertTypeSourceList
        {
            get { return _ConvertTypeSourceList; }
            set
            {
                _ConvertTypeSourceList = value;
                RaisePropertyChanged("ConvertTypeSourceList");
                if (SelectedConvertType == null && _ConvertTypeSourceList.Count > 0)
                {
                    SelectedConvertType = _ConvertTypeSourceList.First();
                }
            }
        }

        /// <summary>
        /// 选中的转换格式项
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
        /// 等待处理文件集合
        /// </summary>
        private ObservableCollection<DealFileInfoModel> _DealFileInfosDataList = new ObservableCollection<DealFileInfoModel>();
        /// <summary>
        /// Assigning a collection is what loads files. Adding to or removing from the current
        /// collection in place does not run this setter, so the counts, the SystemVar copy and the
        /// page counts only refresh when a new collection is assigned.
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
                        // Each item gets the total for the list. For example, three files each get
                        // DealFileInfoModelCount 3.
                        item.DealFileInfoModelCount = _DealFileInfosDataList.Count;
                    }
                    // ToList builds a new List that holds the same item objects. Later edits to an
                    // item show in both places, but adding or removing items in the observable
                    // collection does not change the copy.
                    if (CurrentSelectType == "WordToPDF")
                    {
                        SystemVar.WordDocumentToPDFDealFileInfos = _DealFileInfosDataList.ToList();
                    }
                    else if (CurrentSelectType == "ExcelToPDF")
                    {
                        SystemVar.ExcelDocumentToPDFDealFileInfos = _DealFileInfosDataList.ToList();
                    }
                    else if (CurrentSelectType == "PPTToPDF")
                    {
                        SystemVar.PPTDocumentToPDFDealFileInfos = _DealFileInfosDataList.ToList();
                    }
                    else if (CurrentSelectType == "PictureToPDF")
                    {
                        SystemVar.PictureDocumentToPDFDealFileInfos = _DealFileInfosDataList.ToList();
                    }
                    // A non-null but empty list shows the drag area again, which in turn collapses
                    // the file list.
                    if (_DealFileInfosDataList.Count == 0)
                    {
                        DragFileGridVisibility = Visibility.Visible;
                    }
                    else
                    {
                        DragFileGridVisibility = Visibility.Collapsed;
                    }
                    // Page counting opens every file, so it runs off the UI thread. The setter
                    // returns before PageCount is filled in. The task keeps the type and the list of
                    // this assignment, so a change made meanwhile does not reach the files it counts.
                    string selectType = CurrentSelectType;
                    ObservableCollection<DealFileInfoModel> dealFileInfos = _DealFileInfosDataList;
                    Task task = new Task(() =>
                    {
                        // Set to true only when no file is unselected. An empty list makes Any
                        // return false, so IsAllSelect becomes true.
                        IsAllSelect = !dealFileInfos.Any(x => !x.IsSelect);
                        // Files are processed one at a time in list order. If a helper throws, the
                        // task stops and the remaining files get no PageCount.
                        foreach (DealFileInfoModel fileModel in dealFileInfos)
                        {
                            if (selectType == "WordToPDF")
                            {
                                //获取文件页数
                                fileModel.PageCount = AsposeHelper.GetWordPagesByPath(fileModel.FileFullPath).ToString();
                            }
                            else if (selectType == "ExcelToPDF")
                            {
                                //获取文件页数
                                fileModel.PageCount = AsposeHelper.GetExcelPagesByPath(fileModel.FileFullPath).ToString();
                            }
                            else if (selectType == "PictureToPDF")
                            {
                                //获取文件大小
                                fileModel.PageCount = UtilHelper.GetFileCountSize(fileModel.FileFullPath);
                                // Picture rows hide the page-selection button. Hidden still
                                // reserves the button's layout space, unlike Collapsed.
                                fileModel.SelectPageBtnVisibility = Visibility.Hidden;
                            }
                            else if (selectType == "PPTToPDF")
                            {
                                //获取文件页数
                                fileModel.PageCount = AsposeHelper.GetPPTPagesByPath(fileModel.FileFullPath).ToString();
                            }
                        }
                    });
                    task.Start();

                }
                else
                {
                    // For a null list, the current mode's SystemVar list is reset to a new empty
                    // List rather than to null.
                    if (CurrentSelectType == "WordToPDF")
                    {
                        SystemVar.WordDocumentToPDFDealFileInfos = new List<DealFileInfoModel>();
                    }
                    else if (CurrentSelectType == "ExcelToPDF")
                    {
                        SystemVar.ExcelDocumentToPDFDealFileInfos = new List<DealFileInfoModel>();
                    }
                    else if (CurrentSelectType == "PPTToPDF")
                    {
                        SystemVar.PPTDocumentToPDFDealFileInfos = new List<DealFileInfoModel>();
                    }
                    else if (CurrentSelectType == "PictureToPDF")
                    {
                        SystemVar.PictureDocumentToPDFDealFileInfos = new List<DealFileInfoModel>();
                    }
                    // A null list shows the drag area the same way an empty list does, but no
                    // page-count task starts and IsAllSelect keeps its value.
                    DragFileGridVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 处理后文件保存路径类型集合
        /// </summary>
        private ObservableCollection<ComboxClassfyModel> _DealFileSavePathList = new ObservableCollection<ComboxClassfyModel>();
        /// <summary>
        /// Uses the same first-item default as ConvertTypeSourceList. Selecting that item runs the
        /// SelectedDealFileSavePath setter, which also sets SavePathVisibility.
        /// </summary>
        public ObservableCollection<ComboxClassfyModel> DealFileSavePathList
        {
            get { return _DealFileSavePathList; }
            set
            {
                _DealFileSavePathList = value;
                RaisePropertyChanged("DealFileSavePathList");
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
                // Code "1" hides the save-folder control and any other code, such as "2", shows
                // it. A null selection leaves SavePathVisibility unchanged.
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
        /// The page-count task writes this as well as the bindings, so its notification can be
        /// raised off the UI thread.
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
        /// 开始按钮文本
        /// </summary>
        private string _StartBtnContent = "开始转换";
        public string StartBtnContent
        {
            get { return _StartBtnContent; }
            set
            {
                _StartBtnContent = value;
                RaisePropertyChanged("StartBtnContent");
            }
        }

        /// <summary>
        /// 当前转换格式类型Id
        /// </summary>
        private int _ConvertTypeId;

        /// <summary>
        /// Only CurrentSelectType sets this inside the class. It holds the Id of the matching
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
        /// 文件页数还是大小
        /// </summary>
        private string _FileSizeOrCount = "页面";

        /// <summary>
        /// CurrentSelectType switches this header between 大小 and 页数. Until the mode is first
        /// assigned, the value comes from this field initializer.
        /// </summary>
        public string FileSizeOrCount
        {
            get { return _FileSizeOrCount; }
            set
            {
                _FileSizeOrCount = value;
                RaisePropertyChanged("FileSizeOrCount");
            }
        }

        /// <summary>
        /// 顺序还是页数
        /// </summary>
        private string _FileSort = "选择页面";

        /// <summary>
        /// Changes together with FileSizeOrCount: 顺序 for picture mode, 选择页面 for all other modes.
        /// </summary>
        public string FileSort
        {
            get { return _FileSort; }
            set
            {
                _FileSort = value;
                RaisePropertyChanged("FileSort");
            }
        }
    }
}
