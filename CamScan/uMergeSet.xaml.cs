using System.Windows.Controls;

namespace VelraDex
{
    /// <summary>
    /// uMergeSet.xaml 的交互逻辑
    /// </summary>
    public partial class uMergeSet : UserControl
    {
        private MergerInfo mi;
        /// <summary>
        /// Setting MI shows its fields (bound, or filled here) and every edit is written straight
        /// back to it.
        /// </summary>
        public MergerInfo MI
        {
            get
            {
                return mi;
            }
            set
            {
                mi = value;
                this.DataContext = mi;
                this.ck_OpenAF.IsChecked = (mi.OpenAF == 1);
                this.ck_OpenSC.IsChecked = (GlobalHelper._MI_CheckedSelected == 1);
            }
        }

        public uMergeSet()
        {
            InitializeComponent();
            this.MI = new MergerInfo();

            //自动拍摄结束后打开合并窗口
            this.ck_OpenAF.Checked += (a, b) =>
            {
                this.mi.OpenAF = 1;
            };
            this.ck_OpenAF.Unchecked += (a, b) =>
            {
                this.mi.OpenAF = 0;
            };
            //定时拍摄结束后打开合并窗口
            this.ck_OpenSC.Checked += (a, b) =>
            {
                GlobalHelper._MI_CheckedSelected = 1;
            };
            this.ck_OpenSC.Unchecked += (a, b) =>
            {
                GlobalHelper._MI_CheckedSelected = 0;
            };
        }
    }
}
