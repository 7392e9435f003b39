/*
 * Animates a looping progress bar in a draggable window on a 100 ms DispatcherTimer, which the
 * stop button or any other close of the window halts.
 */
using System.Windows;
using System.Windows.Threading;

namespace VelraDex
{
    /// <summary>
    /// wAC.xaml 的交互逻辑
    /// </summary>
    public partial class wAC : Window
    {
        public wAC()
        {
            InitializeComponent();

            // DragMove is called only while the left button is down, as WPF requires.
            grid_move.MouseDown += (a, b) => { if (b.LeftButton == System.Windows.Input.MouseButtonState.Pressed) DragMove(); };    //拖动移动窗口事件
            btn_stop.Click += (a, b) => { timer.Stop(); this.Close(); };// 停止按钮点击  
            // However the window closes, the timer stops with it.
            this.Closed += (a, b) => { timer.Stop(); };

            timer = new DispatcherTimer();
            // At 100 ms per tick and a step of 5, one sweep from 0 past 100 takes 22 ticks, about
            // 2.2 seconds.
            timer.Interval = System.TimeSpan.FromMilliseconds(100);
            timer.Tick += new System.EventHandler(timer_Tick);
            timer.Start();
        }
        private int _curCount;
        public int CurCount
        {
            get { return _curCount; }
            set { _curCount = value; }
        }
        public int nProgress = 0;
        private System.EventArgs _stop;
        public System.EventArgs Stop
        {
            get { return _stop; }
            set { _stop = value; }
        }
        /// <summary>
        /// 计时器
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// 计时器事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            // The bar shows the value from before this tick's step: after showing 100, nProgress
            // becomes 105, which is shown next tick, then reset to 0 and stepped to 5.
            pro_load.Value = nProgress;
            if (nProgress > 100) { nProgress = 0; }
            nProgress = nProgress + 5;
        }
    }
}
