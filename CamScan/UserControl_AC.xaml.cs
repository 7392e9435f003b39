/*
 * The constructor loads the XAML layout and attaches handlers to the grid's MouseDown and the stop
 * button's Click, whose bodies are empty, so neither event changes any state here.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VelraDex
{
    /// <summary>
    /// UserControl_AC.xaml 的交互逻辑
    /// </summary>
    public partial class UserControl_AC : UserControl
    {
        private int _curCount;
        private EventArgs _stop;
        public int value;

        public int CurCount
        {
            get { return _curCount; }
            set { _curCount = value; }
        }

        /// <summary>
        /// Stop holds an EventArgs value behind a getter and setter; it is not an event.
        /// </summary>
        public EventArgs Stop
        {
            get { return _stop; }
            set { _stop = value; }
        }

        public UserControl_AC()
        {
            InitializeComponent();

            this.grid_move.MouseDown += (a, b) =>
            {
            };

            this.btn_stop.Click += (a, b) =>
            {
            };
        }
    }
}
