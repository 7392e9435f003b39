using System.Windows;

namespace VelraDex
{
    /// <summary>
    /// wSet.xaml 的交互逻辑：设置窗口，每个设置对象一页
    /// </summary>
    public partial class wSet : Window
    {
        public DevInfo DVI
        {
            get { return u_DevSet.DVI; }
            set { u_DevSet.DVI = value; }
        }
        public ImgProInfo IPI
        {
            get { return u_ImgProSet.IPI; }
            set { u_ImgProSet.IPI = value; }
        }
        public SaveInfo SI
        {
            get { return u_SaveSet.SI; }
            set { u_SaveSet.SI = value; }
        }
        public MergerInfo MI
        {
            get { return u_MergeSet.MI; }
            set { u_MergeSet.MI = value; }
        }
        // These four pages are bound to their objects when the window loads, so values the
        // caller changes after handing them over (e.g. VI's box position) are shown.
        public RcoInfo RI { get; set; }
        internal VMInfo VI { get; set; }
        public CSystemSetInfo CSI { get; set; }
        public WMInfo wminfo { get; set; }

        //关闭时显示的页
        public int CurSelect
        {
            get { return tab_set.SelectedIndex; }
        }

        //是否点击确定关闭
        public bool IsOK = false;

        public wSet(int tab)
        {
            InitializeComponent();
            tab_set.SelectedIndex = tab;

            this.Loaded += (a, b) =>
            {
                ti_rco.DataContext = RI;
                ti_vcap.DataContext = VI;
                ti_sys.DataContext = CSI;
                ti_wm.DataContext = wminfo;
            };
            this.btn_ok.Click += (a, b) =>
            {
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
