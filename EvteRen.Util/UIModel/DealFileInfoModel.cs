/*
 * Bindable row model for one file in a conversion list. Each property has a private backing field,
 * and its setter stores the value and then raises PropertyChanged with the property's name so
 * bound views refresh. The notification fires even when the value has not changed. The defaults
 * describe a fresh row: page count still loading, all pages selected, state 0, row selected, no
 * password. tokenSource is a plain field without notification and stays null until it is assigned.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Threading;
using System.Windows;

namespace EvteRen.UIModel
{
    /// <summary>
    /// 待处理文件的信息，列表中的一行
    /// </summary>
    public class DealFileInfoModel : NotificationObject
    {
        /// <summary>
        /// 取消转换
        /// </summary>
        public CancellationTokenSource tokenSource;

        private int _Index;

        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get => this._Index;
            set
            {
                this._Index = value;
                // The name string must match the property exactly, or bindings on it are not
                // refreshed. The same holds for every setter below.
                this.RaisePropertyChanged("Index");
            }
        }

        private string _FileName;

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            get => this._FileName;
            set
            {
                this._FileName = value;
                this.RaisePropertyChanged("FileName");
            }
        }

        private string _FileFullPath;

        /// <summary>
        /// 文件全路径
        /// </summary>
        public string FileFullPath
        {
            get => this._FileFullPath;
            set
            {
                this._FileFullPath = value;
                this.RaisePropertyChanged("FileFullPath");
            }
        }

        /// <summary>
        /// Starts as "读取中" until a page count is read. AsposeHelper.GetPDFPagesByPath returns ready
        /// strings such as "加密" or "0", while the other counters return numbers that have to be
        /// turned into text.
        /// </summary>
        private string _PageCount = "读取中";

        /// <summary>
        /// 页数：读取中、加密或页数
        /// </summary>
        public string PageCount
        {
            get => this._PageCount;
            set
            {
                this._PageCount = value;
                this.RaisePropertyChanged("PageCount");
            }
        }

        /// <summary>
        /// The text follows PDFDocumentReader.GetPageIndexes: "全部", or "start-end" with 1-based
        /// inclusive pages such as "2-4". BLCPDFToDOC reads it directly.
        /// </summary>
        private string _SelectedPagesInfo = "全部";

        /// <summary>
        /// 转换的页数：全部或起始页-结束页
        /// </summary>
        public string SelectedPagesInfo
        {
            get => this._SelectedPagesInfo;
            set
            {
                this._SelectedPagesInfo = value;
                this.RaisePropertyChanged("SelectedPagesInfo");
            }
        }

        /// <summary>
        /// Kept separate from SelectedPagesInfo, so the choice shown and the range converted can
        /// differ. Nothing here copies one to the other.
        /// </summary>
        private string _BindSelectedPagesInfo = "全部";

        /// <summary>
        /// 界面显示的页数选择
        /// </summary>
        public string BindSelectedPagesInfo
        {
            get => this._BindSelectedPagesInfo;
            set
            {
                this._BindSelectedPagesInfo = value;
                this.RaisePropertyChanged("BindSelectedPagesInfo");
            }
        }

        /// <summary>
        /// Kept as text. PDFDocumentReader.Convert produces "2" on success and "3" on failure.
        /// </summary>
        private string _DealState = "0";

        /// <summary>
        /// 处理状态：0 未处理，1 转换中，2 完成，3 失败
        /// </summary>
        public string DealState
        {
            get => this._DealState;
            set
            {
                this._DealState = value;
                this.RaisePropertyChanged("DealState");
            }
        }

        private int _DealPercent;

        /// <summary>
        /// 处理进度
        /// </summary>
        public int DealPercent
        {
            // A plain int with no range check; the setter accepts any value.
            get => this._DealPercent;
            set
            {
                this._DealPercent = value;
                this.RaisePropertyChanged("DealPercent");
            }
        }

        private string _DealErrorInfo;

        /// <summary>
        /// 处理结果说明
        /// </summary>
        public string DealErrorInfo
        {
            get => this._DealErrorInfo;
            set
            {
                this._DealErrorInfo = value;
                this.RaisePropertyChanged("DealErrorInfo");
            }
        }

        private string _ResultFileFullPath;

        /// <summary>
        /// 结果文件全路径
        /// </summary>
        public string ResultFileFullPath
        {
            // For per-page image output this is a folder path, which IsResultFileDirectory marks.
            get => this._ResultFileFullPath;
            set
            {
                this._ResultFileFullPath = value;
                this.RaisePropertyChanged("ResultFileFullPath");
            }
        }

        private bool _IsResultFileDirectory;

        /// <summary>
        /// 结果是否为文件夹
        /// </summary>
        public bool IsResultFileDirectory
        {
            // PDFDocumentReader.Convert sets it from Directory.Exists on the result path.
            get => this._IsResultFileDirectory;
            set
            {
                this._IsResultFileDirectory = value;
                this.RaisePropertyChanged("IsResultFileDirectory");
            }
        }

        /// <summary>
        /// New rows start selected.
        /// </summary>
        private bool _IsSelect = true;

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelect
        {
            get => this._IsSelect;
            set
            {
                this._IsSelect = value;
                this.RaisePropertyChanged("IsSelect");
            }
        }

        /// <summary>
        /// Empty by default, which makes PDFDocumentReader open the file without a password.
        /// PDFToDOC, BLCPDFToDOC and PDFToHTML read the password from here.
        /// </summary>
        private string _EncryptPswInfo = "";

        /// <summary>
        /// 文件密码
        /// </summary>
        public string EncryptPswInfo
        {
            get => this._EncryptPswInfo;
            set
            {
                this._EncryptPswInfo = value;
                this.RaisePropertyChanged("EncryptPswInfo");
            }
        }

        private int _DealFileInfoModelCount;

        /// <summary>
        /// 列表中的文件数
        /// </summary>
        public int DealFileInfoModelCount
        {
            get => this._DealFileInfoModelCount;
            set
            {
                this._DealFileInfoModelCount = value;
                this.RaisePropertyChanged("DealFileInfoModelCount");
            }
        }

        /// <summary>
        /// Uses the WPF Visibility type, so the model depends on the WPF assemblies.
        /// </summary>
        private Visibility _SelectPageBtnVisibility = Visibility.Visible;

        /// <summary>
        /// 选择页数按钮显示与否
        /// </summary>
        public Visibility SelectPageBtnVisibility
        {
            get => this._SelectPageBtnVisibility;
            set
            {
                this._SelectPageBtnVisibility = value;
                this.RaisePropertyChanged("SelectPageBtnVisibility");
            }
        }

        private string _DealBtnStyle;

        /// <summary>
        /// 处理按钮样式
        /// </summary>
        public string DealBtnStyle
        {
            get => this._DealBtnStyle;
            set
            {
                this._DealBtnStyle = value;
                this.RaisePropertyChanged("DealBtnStyle");
            }
        }
    }
}
