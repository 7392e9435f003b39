using System.Windows.Controls;

namespace VelraDex
{
    /// <summary>
    /// uDevSet.xaml 的交互逻辑
    /// </summary>
    public partial class uDevSet : UserControl
    {
        private DevInfo dvi;
        /// <summary>
        /// Setting DVI shows its PhotoModel on the slider; moving the slider writes it back.
        /// Device and resolution are chosen in the main window's popups.
        /// </summary>
        public DevInfo DVI
        {
            get
            {
                return dvi;
            }
            set
            {
                dvi = value;
                this.slider_photo.Value = dvi.PhotoModel;
            }
        }

        public uDevSet()
        {
            InitializeComponent();
            this.dvi = new DevInfo();

            this.slider_photo.ValueChanged += (a, b) =>
            {
                this.dvi.PhotoModel = (int)this.slider_photo.Value;
            };
        }
    }
}
