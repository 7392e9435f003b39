// Stand-in for the document camera SDK's small types (MToolkit.Controls.VideoManager): the virtual
// devices and resolutions, the device names the program passes, the auto capture callback and the
// event arguments. See VideoControllerWorkspace.cs.
using System;
using System.Collections.ObjectModel;

namespace MToolkit.Controls.VideoManager
{
    /// <summary>One camera: Key is its index in the device list.</summary>
    public class VideoDevice
    {
        public VideoDevice(int key, string name, params Resolution[] resolutions)
        {
            Key = key;
            Name = name;
            Resolutions = new ObservableCollection<Resolution>(resolutions);
        }

        public int Key { get; private set; }
        public string Name { get; private set; }
        public ObservableCollection<Resolution> Resolutions { get; private set; }
        public override string ToString() { return Name; }
    }

    public class Resolution
    {
        public Resolution(int width, int height) { Width = width; Height = height; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public override string ToString() { return Width + "*" + Height; }
    }
}

namespace MToolkit.Controls.VideoManager.Models
{
    /// <summary>Every name but SubVideo means the main camera; SubVideo is the second (deputy) camera.</summary>
    public enum DeviceType { Video, MainCamera, MainVideo, A_Type_Video, Camera, SubVideo }
}

namespace MToolkit.Controls.VideoManager.SDK
{
    /// <summary>Called once a second during auto capture with the state counting 1..value.</summary>
    public delegate bool AutoCaptureHandler(int state);
}

namespace MToolkit.Controls.VideoManager.EventHandlers
{
    public class ResolutionChangedEventArgs : EventArgs
    {
        public ResolutionChangedEventArgs(int realWidth, int realHeight) { RealWidth = realWidth; RealHeight = realHeight; }
        public int RealWidth { get; private set; }
        public int RealHeight { get; private set; }
    }

    public class DeviceCollectionChangedEventArgs : EventArgs
    {
        /// <summary>The camera licence check: the stand-in camera is never licensed.</summary>
        public bool IsCameraLicense { get { return false; } }
    }

    /// <summary>A device error (USB lost); the virtual camera has none to report.</summary>
    public class ErrorEventArgs : EventArgs
    {
    }
}
