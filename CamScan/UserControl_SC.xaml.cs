using System;
using System.Windows;
using System.Windows.Controls;

namespace VelraDex
{
    /// <summary>
    /// UserControl_SC.xaml 的交互逻辑（定时拍摄面板）
    /// </summary>
    public partial class UserControl_SC : UserControl
    {
        private int _sec;
        private int _curCount;

        /// <summary>
        /// The main window handles this event (a timed capture while the panel shows); the countdown
        /// itself comes from the camera's auto capture through MainWindow.OnAutoCapture.
        /// </summary>
        public event EventHandler EventCapture_ByTime;

        //定时秒数
        public int Sec
        {
            get { return _sec; }
            set { _sec = value; }
        }

        //已拍张数
        public int CurCount
        {
            get { return _curCount; }
            set { _curCount = value; }
        }

        public UserControl_SC()
        {
            InitializeComponent();
        }
    }
}
