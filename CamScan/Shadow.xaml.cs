using System;
using System.Windows;
using System.Windows.Threading;

namespace VelraDex
{
    /// <summary>
    /// Shadow.xaml 的交互逻辑：uMerge 拖动图片时跟随鼠标显示图片名
    /// </summary>
    public partial class Shadow : Window
    {
        public DispatcherTimer timer;

        public Shadow(string name)
        {
            InitializeComponent();
            this.lbl_name.Content = name;

            // Follows the cursor until uMerge stops the timer and closes the window.
            timer = new DispatcherTimer();
            // 20 ms gives about 50 position updates a second.
            timer.Interval = TimeSpan.FromMilliseconds(20);
            timer.Tick += (a, b) =>
            {
                // 鼠标位置为屏幕像素，换算成窗口坐标；偏移一点，不挡住列表
                System.Drawing.Point p = System.Windows.Forms.Control.MousePosition;
                // FromVisual is null while the window has no presentation source, so the window
                // must be shown before the first tick. TransformFromDevice divides by the DPI
                // scale: at 150%, pixel 300 becomes 200.
                Point pt = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(new Point(p.X, p.Y));
                this.Left = pt.X + 12;
                this.Top = pt.Y + 12;
            };
            timer.Start();
        }
    }
}
