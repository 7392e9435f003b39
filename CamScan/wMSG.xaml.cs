/*
 * A small message dialog: text passed to the constructor appears in tb_msg, the OK button closes
 * the window, and a left-button press on grid_move drags it.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MToolkit.Controls.VideoManager;
using System.Windows.Controls.Primitives;
using MToolkit.Controls.Transforms;

namespace VelraDex
{
    public partial class wMSG : Window
    {
        public wMSG()
        {
            // With this constructor, tb_msg keeps whatever text the XAML markup gives it.
            InitializeComponent();
        }

        public wMSG(string msg)
        {
            // This must run before the assignment below, because tb_msg only exists once the XAML
            // is loaded.
            InitializeComponent();

            tb_msg.Text = msg;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void grid_move_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)  //禁止右键触发移动窗体的方法
            {
                return;
            }

            // DragMove throws unless the left mouse button is held down, so every other button
            // returns above.
            DragMove();  //触发移动窗体的方法
        }
    }
}
