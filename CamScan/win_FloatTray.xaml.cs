using System.Windows;
using System.Windows.Input;

namespace VelraDex
{
    /// <summary>
    /// win_FloatTray.xaml 的交互逻辑：主界面隐藏到桌面时的悬浮窗，显示实时预览
    /// </summary>
    public partial class win_FloatTray : Window
    {
        //悬浮窗是否显示中
        public static bool bTrayState = false;

        public win_FloatTray()
        {
            InitializeComponent();
            GlobalHelper._Wwin_FloatTray = this;
            // Bindings in the tray's XAML resolve against the main window.
            this.DataContext = GlobalHelper.g_main;

            //桌面右下角
            this.Left = SystemParameters.WorkArea.Right - this.Width - 10;
            // WorkArea leaves out the taskbar, so the tray sits 10 pixels in from the visible
            // corner.
            this.Top = SystemParameters.WorkArea.Bottom - this.Height - 10;

            // Drag moves the tray; a double click brings the main window back.
            this.image_cap.MouseLeftButtonDown += (a, b) =>
            {
                if (b.ClickCount == 2)
                {
                    HideTray_ShowMain();
                }
                else
                {
                    this.DragMove();
                }
            };
        }

        /// <summary>
        /// 隐藏悬浮窗，显示主界面（MainWindow.ShowTray_HideMain 的反向操作）
        /// </summary>
        public void HideTray_ShowMain()
        {
            bTrayState = false;
            // Hide, not Close, so this same window can be shown again later.
            this.Hide();
            GlobalHelper.g_main.Show();
        }
    }
}
