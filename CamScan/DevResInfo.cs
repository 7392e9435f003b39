/*
 * A plain property bag pairing a device's VID and PID strings with an integer width, an integer
 * height and a type string; it has no behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelraDex
{
    public class DevResInfo
    {
        public string Dev_VID { get; set; }
        public string Dev_PID { get; set; }
        public int Dev_Width { get; set; }
        public int Dev_Height { get; set; }
        public string Dev_Type { get; set; }
    }
}
