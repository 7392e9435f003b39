using System.Windows;

namespace VelraDex
{
    /// <summary>
    /// wMerge.xaml 的交互逻辑：定时/自动拍摄结束后整理图片（uc_fi）并选择文件合并方式
    /// </summary>
    public partial class wMerge : Window
    {
        private MergerInfo mi;
        /// <summary>
        /// Only 1 and 2 tick a radio. Any other FileMergeType leaves both unticked.
        /// </summary>
        public MergerInfo MI
        {
            get { return mi; }
            set
            {
                mi = value;
                // FileMergeType 1 PDF, 2 TIF
                this.radio_PDF.IsChecked = (mi.FileMergeType == 1);
                this.radio_TIF.IsChecked = (mi.FileMergeType == 2);
            }
        }

        //是否点击确定
        public bool IsOK = false;

        public wMerge()
        {
            InitializeComponent();

            // With neither radio ticked, FileMergeType keeps its previous value, and IsOK is still
            // set to true.
            this.btn_ok.Click += (a, b) =>
            {
                if (this.radio_PDF.IsChecked == true)
                {
                    mi.FileMergeType = 1;
                }
                else if (this.radio_TIF.IsChecked == true)
                {
                    mi.FileMergeType = 2;
                }
                IsOK = true;
                this.Close();
            };
            this.btn_cancel.Click += (a, b) =>
            {
                this.Close();
            };
        }
    }
}
