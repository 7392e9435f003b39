/*
 * A small tip window with two modes. The one-argument constructor shows msg and closes the window
 * after two seconds through a local DispatcherTimer. The two-argument constructor shows msg with a
 * trail of dots that changes every 500 ms and keeps the window open until someone else closes it,
 * and then the Closed handler stops the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VelraDex
{
    /// <summary>
    /// win_Tip.xaml 的交互逻辑
    /// </summary>
    public partial class win_Tip : Window
    {
        public System.Windows.Threading.DispatcherTimer myTimer;
        int nDotStep = 3;

        public win_Tip(string msg)
        {
            this.InitializeComponent();
            this.Width = 300;
            this.Height = 100;
            // The constructor runs on the window's own UI thread, so Invoke runs this delegate
            // synchronously, before the constructor returns.
            this.lbl_tip.Dispatcher.Invoke(new Action(delegate
            {
                this.lbl_tip.Content = msg;

                // The timer is local; its one tick stops it and closes the window.
                System.Windows.Threading.DispatcherTimer closeTimer = new System.Windows.Threading.DispatcherTimer();
                closeTimer.Interval = new TimeSpan(0, 0, 2);             //2s
                closeTimer.Tick += delegate(object sender, EventArgs e)
                {
                    closeTimer.Stop();
                    this.Close();
                };
                closeTimer.Start();
            }));

        }
        public win_Tip(string msg, bool isMultiCapture)
        {
            this.InitializeComponent();
            this.Width = 400;
            this.Height = 40;

            //界面完成之后 抓取连拍后关闭该提示窗口
            if (myTimer != null)
            {
                nDotStep = 3;
                myTimer.Stop();
                myTimer = null;
            }
            myTimer = new System.Windows.Threading.DispatcherTimer();
            // At 500 ms per tick, the four label states make a full cycle every two seconds. The
            // first tick comes half a second after Start, and until then the label shows its XAML
            // content.
            myTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);

            myTimer.Tick += delegate(object sender, EventArgs e)
            {
                this.lbl_tip.Dispatcher.Invoke(new Action(delegate
                    {
                        this.lbl_tip.Content = msg;
                        // nDotStep cycles 3 → -1 → 0 → 1 → 2 → 0 …: after the first tick it shows no
                        // dots, then 1, 2, 3 dots and repeats. The padding keeps the label width
                        // steady.
                        if (nDotStep == 3)
                        {
                            this.lbl_tip.Content = msg + "      ";
                            nDotStep = -1;
                        }
                        else if (nDotStep == 0)
                        {
                            this.lbl_tip.Content = msg + ".     ";
                        }
                        else if (nDotStep == 1)
                        {
                            this.lbl_tip.Content = msg + ". .   ";
                        }
                        else if (nDotStep == 2)
                        {
                            this.lbl_tip.Content = msg + ". . . ";
                        }
                        nDotStep++;
                    }));
            };

            myTimer.Start();
            // Closed from outside: the timer stops with the window.
            this.Closed += delegate { myTimer.Stop(); };
        }
    }
}
