/*
 * Bindable state for a PDF conversion page: the chosen conversion type, combo box sources with
 * their selections, the dragged file list and the start button. Several setters drive other
 * properties. Choosing a type looks up its id, the file list toggles the drop area, which in turn
 * toggles the file grid, and the start flag switches the button caption. The file list setter also
 * copies the list into SystemVar.PDFToDocumentDealFileInfos and fills page counts on a background
 * task. These setters raise PropertyChanged even when the value is unchanged.
 */
namespace EvteRen.ViewModel
{
    using EvteRen.UIModel;
    using EvteRen.Util;
    using Microsoft.Practices.Prism.ViewModel;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    public class PDFToDocumentViewModel : NotificationObject
    {
        /// <summary>
        ///   首字母小写符合C#语言基本规范
        /// </summary>
        private string _currentSelectType = "PDFToWord";

        /// <summary>
        ///   当前操作的转换类型
        /// </summary>
        public string CurrentSelectType
        {
            get => this._currentSelectType;
            set
            {
                // The id lookup runs only through this setter, so the initial PDFToWord field
                // value leaves ConvertTypeId at 0 until the setter is called.
                this._currentSelectType = value;
                this.RaisePropertyChanged("CurrentSelectType");

                if (!string.IsNullOrWhiteSpace(this._currentSelectType))
                {
                    // Matches by ConvertTypeEnName in SystemVar.AllConvertTypeModel. With no
                    // match, for example an unknown name, ConvertTypeId keeps its previous value.
                    var type = SystemVar.AllConvertTypeModel.Find(x =>
                    {
                        return x.ConvertTypeEnName == this._currentSelectType;
                    });
                    if (type != null)
                    {
                        //给转换类型id属性赋值
                        this.ConvertTypeId = type.Id;
                    }
                }
            }
        }

        #region 拖拽文件显示与否
        /// <summary>
        /// Defaults to Visible, the zero value of Visibility, so the drop area shows first while
        /// the file grid starts collapsed.
        /// </summary>
        private Visibility _DragFileGridVisibility;
        public Visibility DragFileGridVisibility
        {
            get => this._DragFileGridVisibility;
            set
            {
                this._DragFileGridVisibility = value;
                this.RaisePropertyChanged("DragFileGridVisibility");
                // Keeps the two areas exclusive: Collapsed shows the file grid, while Visible or
                // Hidden collapses it.
                if (this._DragFileGridVisibility == Visibility.Collapsed)
                {
                    FileListGridVisibility = Visibility.Visible;
                }
                else
                {
                    FileListGridVisibility = Visibility.Collapsed;
                }
            }
        }


        #endregion

        #region 文件显示与否
        private Visibility _FileListGridVisibility = Visibility.Collapsed;
        /// <summary>
        /// Setting this directly does not update DragFileGridVisibility, so the two areas stay
        /// exclusive only when changes go through that property.
        /// </summary>
        public Visibility FileListGridVisibility
        {
            get => this._FileListGridVisibility;
            set
            {
                this._FileListGridVisibility = value;
                this.RaisePropertyChanged("FileListGridVisibility");
            }
        }

        #endregion

        #region 开始转换按钮是否可点击
        private bool _StartBtnEnabled = true;
        public bool StartBtnEnabled
        {
            get => this._StartBtnEnabled;
            set
            {
                this._StartBtnEnabled = value;
                this.RaisePropertyChanged("StartBtnEnabled");
                // The caption follows this flag, so a value written straight to StartBtnContent is
                // replaced the next time this flag is set.
                if (this._StartBtnEnabled)
                {
                    StartBtnContent = "开始转换";
                }
                else
                {
                    StartBtnContent = "转换中";
                }
            }
        }

        #endregion

        #region 文档类型列表及选择状态改变时的处理

        /// <summary>
        /// Starts as Visible, the default Visibility value.
        /// </summary>
        private Visibility _ConvertTypeVisibility;
        public Visibility ConvertTypeVisibility
        {
            get => this._ConvertTypeVisibility;
            set
            {
                this._ConvertTypeVisibility = value;
                this.RaisePropertyChanged("ConvertTypeVisibility");
            }
        }

        private ObservableCollection<ComboxClassfyModel> _DocumentClassfySourceList = new ObservableCollection<ComboxClassfyModel>();

        public ObservableCollection<ComboxClassfyModel> DocumentClassfySourceList
        {
            get => this._DocumentClassfySourceList;
            set
            {
                this._DocumentClassfySourceList = value;
                this.RaisePropertyChanged("DocumentClassfySourceList");
                // A first item is picked only when nothing is selected yet and the new list is not
                // empty. Replacing the list keeps an existing selection, even one that is not in
                // the new list.
                if (this.SelectedDocumentClassfy == null && this._DocumentClassfySourceList.Count > 0)
                {
                    this.SelectedDocumentClassfy = this._DocumentClassfySourceList.First();
                }
            }
        }

        private ComboxClassfyModel _SelectedDocumentClassfy;

        public ComboxClassfyModel SelectedDocumentClassfy
        {
            get => this._SelectedDocumentClassfy;
            set
            {
                this._SelectedDocumentClassfy = value;
                this.RaisePropertyChanged("SelectedDocumentClassfy");
            }
        }

        #endregion

        #region 转换类型 下拉框

        private ObservableCollection<ComboxClassfyModel> _ConvertTypeSourceList = new ObservableCollection<ComboxClassfyModel>();

        /// <summary>
        ///   转换类型 数据源
        /// </summary>
        public ObservableCollection<ComboxClassfyModel> ConvertTypeSourceList
        {
            get => this._ConvertTypeSourceList;
            set
            {
                this._ConvertTypeSourceList = value;
                this.RaisePropertyChanged("ConvertTypeSourceList");
                // Same rule as the document list: the first entry becomes the selection only when
                // none exists.
                if (this.SelectedConvertType == null && this._ConvertTypeSourceList.Count > 0)
                {
                    this.SelectedConvertType = this._ConvertTypeSourceList.First();
                }
            }
        }

        private ComboxClassfyModel _SelectedConvertType;

        /// <summary>
        ///  转换类型 绑定属性
        /// </summary>
        public ComboxClassfyModel SelectedConvertType
        {
            get => this._SelectedConvertType;
            set
            {
                this._SelectedConvertType = value;
                this.RaisePropertyChanged("SelectedConvertType");
            }
        }

        #endregion

        #region 处理文件 下拉框

        private ObservableCollection<ComboxClassfyModel> _DealFileSavePathList = new ObservableCollection<ComboxClassfyModel>();

        /// <summary>
        ///   处理文件 下拉框数据源
        /// </summary>
        public ObservableCollection<ComboxClassfyModel> DealFileSavePathList
        {
            get => this._DealFileSavePathList;
            set
            {
                this._DealFileSavePathList = value;
                this.RaisePropertyChanged("DealFileSavePathList");
                // Picking the first entry also runs the SelectedDealFileSavePath setter, which
                // sets the save path visibility.
                if (this.SelectedDealFileSavePath == null && this._DealFileSavePathList.Count > 0)
                {
                    this.SelectedDealFileSavePath = this._DealFileSavePathList.First();
                }
            }
        }

        private ComboxClassfyModel _SelectedDealFileSavePath;

        /// <summary>
        ///   处理文件 下拉框绑定属性
        /// </summary>
        public ComboxClassfyModel SelectedDealFileSavePath
        {
            get => this._SelectedDealFileSavePath;
            set
            {
                this._SelectedDealFileSavePath = value;
                this.RaisePropertyChanged("SelectedDealFileSavePath");
                // Code "1" hides the save path input and any other code shows it; a null selection
                // leaves SavePathVisibility as it was.
                if (this._SelectedDealFileSavePath != null)
                {
                    if (this._SelectedDealFileSavePath.Code == "1")
                    {
                        this.SavePathVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.SavePathVisibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Starts Collapsed until a selection with a code other than "1" is made.
        /// </summary>
        private Visibility _SavePathVisibility = Visibility.Collapsed;

        /// <summary>
        ///   保存路径显示与否
        /// </summary>
        public Visibility SavePathVisibility
        {
            get => this._SavePathVisibility;
            set
            {
                this._SavePathVisibility = value;
                this.RaisePropertyChanged("SavePathVisibility");
            }
        }

        #endregion

        /// <summary>
        /// 转换选择的转换类型，显示为中文
        /// </summary>
        private string _SelectedConvertTypeTitle = "";
        /// <summary>
        /// 转换选择的转换类型，显示为中文
        /// </summary>
        public string SelectedConvertTypeTitle
        {
            get => this._SelectedConvertTypeTitle;
            set
            {
                this._SelectedConvertTypeTitle = value;
                this.RaisePropertyChanged("SelectedConvertTypeTitle");
            }
        }

        /// <summary>
        /// 拖拽的文件列表信息源
        /// </summary>
        private ObservableCollection<DealFileInfoModel> _DealFileInfosDataList = new ObservableCollection<DealFileInfoModel>();

        /// <summary>
        /// 拖拽的文件列表信息,DataGrid绑定的项
        /// </summary>
        public ObservableCollection<DealFileInfoModel> DealFileInfosDataList
        {
            get => this._DealFileInfosDataList;
            set
            {
                this._DealFileInfosDataList = value;
                this.RaisePropertyChanged("DealFileInfosDataList");
                if (this._DealFileInfosDataList != null)
                {
                    // ToList makes a separate list that holds the same item objects. Adds or
                    // removals in the observable collection therefore reach SystemVar only when
                    // this setter runs again, while item changes such as PageCount are shared.
                    SystemVar.PDFToDocumentDealFileInfos = this._DealFileInfosDataList.ToList();
                    // An empty list shows the drop area. Any file hides it, and
                    // DragFileGridVisibility then shows the file grid.
                    if (this._DealFileInfosDataList.Count == 0)
                    {
                        DragFileGridVisibility = Visibility.Visible;
                    }
                    else
                    {
                        DragFileGridVisibility = Visibility.Collapsed;
                    }
                    // Runs off the UI thread, so page counts may still be filling in after the
                    // setter returns.
                    Task t = new Task(() =>
                    {
                        // True when no item is unselected, so an empty list also gives true. For
                        // example, three items with one unselected give false.
                        this.IsAllSelect = !this._DealFileInfosDataList.Any(x => { return !x.IsSelect; });
                        foreach (var item in this._DealFileInfosDataList)
                        {
                            //赋值当前PDF所占页数
                            item.PageCount = AsposeHelper.GetPDFPagesByPath(item.FileFullPath);
                        }
                    });
                    t.Start();
                }
                else
                {
                    // A null list becomes an empty list in SystemVar, while this property itself
                    // stays null.
                    SystemVar.PDFToDocumentDealFileInfos = new List<DealFileInfoModel>();
                    DragFileGridVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 是否全部选择
        /// </summary>
        private bool _IsAllSelect = false;

        /// <summary>
        /// 是否全部选择
        /// </summary>
        public bool IsAllSelect
        {
            get => this._IsAllSelect;
            set
            {
                this._IsAllSelect = value;
                this.RaisePropertyChanged("IsAllSelect");
            }
        }

        /// <summary>
        /// 保存文件路径
        /// </summary>
        private string _SaveDealFilePath = "";

        /// <summary>
        /// 保存文件路径
        /// </summary>
        public string SaveDealFilePath
        {
            get => this._SaveDealFilePath;
            set
            {
                this._SaveDealFilePath = value;
                this.RaisePropertyChanged("SaveDealFilePath");
            }
        }

        /// <summary>
        /// 正在转换按钮的内容为正在转换
        /// </summary>
        private string _StartBtnContent = "开始转换";

        /// <summary>
        /// 正在转换按钮的内容为正在转换
        /// </summary>
        public string StartBtnContent
        {
            get => this._StartBtnContent;
            set
            {
                this._StartBtnContent = value;
                this.RaisePropertyChanged("StartBtnContent");
            }
        }

        /// <summary>
        /// Set by CurrentSelectType from the matching conversion type's Id; it stays 0 until a
        /// match is found.
        /// </summary>
        private int _ConvertTypeId;

        /// <summary>
        /// 转换类型的Id
        /// </summary>
        public int ConvertTypeId
        {
            get => this._ConvertTypeId;
            set
            {
                this._ConvertTypeId = value;
                this.RaisePropertyChanged("ConvertTypeId");
            }
        }
    }


}
