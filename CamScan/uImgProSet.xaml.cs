using System.Windows.Controls;

namespace VelraDex
{
    /// <summary>
    /// uImgProSet.xaml 的交互逻辑
    /// </summary>
    public partial class uImgProSet : UserControl
    {
        private ImgProInfo ipi;
        /// <summary>
        /// Setting IPI shows its fields (the controls are bound to it) and every edit is written
        /// straight back to it.
        /// </summary>
        public ImgProInfo IPI
        {
            get
            {
                return ipi;
            }
            set
            {
                ipi = value;
                this.DataContext = ipi;
            }
        }

        public uImgProSet()
        {
            InitializeComponent();
            this.IPI = new ImgProInfo();
        }
    }
}
