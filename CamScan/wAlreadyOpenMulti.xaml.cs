using System.Windows;

namespace VelraDex
{
    /// <summary>
    /// wAlreadyOpenMulti.xaml 的交互逻辑：多图裁切与其它拍摄方式冲突时询问是否切换
    /// </summary>
    public partial class wAlreadyOpenMulti : Window
    {
        //是否确定
        public bool _bIsOK = false;

        public wAlreadyOpenMulti()
        {
            InitializeComponent();

            // _bIsOK becomes true only through OK. Cancel, or closing the window any other way,
            // leaves it false for the caller.
            this.btn_ok.Click += (a, b) =>
            {
                _bIsOK = true;
                this.Close();
            };
            this.btn_cancel.Click += (a, b) =>
            {
                this.Close();
            };
        }
    }
}
