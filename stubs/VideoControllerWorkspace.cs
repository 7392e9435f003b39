// Stand-in for the document camera SDK's workspace (MToolkit.Controls.VideoManager.VideoControllerWorkspace):
// a virtual camera. A main device and a second (deputy) device each draw their own moving test card
// (colour bars, a moving bar and a clock) ten times a second; a capture writes the current frame, cut
// to the custom crop box when one is set, to the path in the format its extension names; in document
// mode the frame is written in grey. The rest of the SDK's own image processing (auto crop and
// multi-image crop, document enhancement, watermark) is beyond a plain stand-in: AutoCrop only keeps
// the crop type. There is no touch key (GetSnapState never reports a press), no camera button
// (clickHandler is never raised), no USB to lose (OnError is never raised), and the camera is never
// licensed (IsCameraLicense is false).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MToolkit.Controls.VideoManager.EventHandlers;
using MToolkit.Controls.VideoManager.Models;
using MToolkit.Controls.VideoManager.SDK;

namespace MToolkit.Controls.VideoManager
{
    public class VideoControllerWorkspace : INotifyPropertyChanged
    {
        /// <summary>The camera's own capture button.</summary>
        public static event Action clickHandler;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<ResolutionChangedEventArgs> ResolutionChanged;
        public event EventHandler<DeviceCollectionChangedEventArgs> OnDeviceCollectionChanging;
        public event EventHandler<DeviceCollectionChangedEventArgs> DeviceCollectionChanged;
        public event EventHandler<ErrorEventArgs> OnError;

        // Video processing amp properties by index (0 brightness, 1 contrast, 2 hue, 3 saturation,
        // 4 sharpness): min, max, default, flag (2 = manual).
        private static readonly int[,] paramRange = { { -64, 64, 0, 2 }, { 0, 64, 32, 2 }, { -40, 40, 0, 2 }, { 0, 128, 64, 2 }, { 0, 6, 3, 2 } };
        private readonly int[] paramValue = { 0, 32, 0, 64, 3 };

        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
        private DispatcherTimer frameTimer;
        private readonly DispatcherTimer[] autoTimer = new DispatcherTimer[2];
        private readonly Int32Rect[] cropArea = new Int32Rect[2];
        private readonly int[] autoCropType = new int[2];
        private bool beeBirdReady;
        private int tick;

        private VideoDevice currentDevice, currentDeputyDevice;
        private Resolution currentResolution;
        private string currentVideoType = "MJPG";
        private ImageSource videoFrame, deputyFrame;
        private bool deputyEnable;

        public ObservableCollection<VideoDevice> DeviceCollection { get; } = new ObservableCollection<VideoDevice>();
        public ObservableCollection<VideoDevice> DeputyCollection { get; } = new ObservableCollection<VideoDevice>();
        public ObservableCollection<string> VideoTypeCollection { get; } = new ObservableCollection<string> { "MJPG", "YUY2" };

        public VideoDevice CurrentDevice
        {
            get { return currentDevice; }
            set
            {
                currentDevice = value;
                Raise("CurrentDevice");
                CurrentResolution = value == null ? null : value.Resolutions[0];
            }
        }

        /// <summary>The second camera while it runs; null while it is off.</summary>
        public VideoDevice CurrentDeputyDevice
        {
            get { return currentDeputyDevice; }
            set { currentDeputyDevice = value; Raise("CurrentDeputyDevice"); }
        }

        public Resolution CurrentResolution
        {
            get { return currentResolution; }
            set
            {
                currentResolution = value;
                Raise("CurrentResolution");
                if (value != null && ResolutionChanged != null)
                {
                    ResolutionChanged(this, new ResolutionChangedEventArgs(value.Width, value.Height));
                }
            }
        }

        public string CurrentVideoType
        {
            get { return currentVideoType; }
            set { currentVideoType = value; Raise("CurrentVideoType"); }
        }

        /// <summary>The main camera's latest frame (a frozen BitmapSource).</summary>
        public ImageSource VideoFrame
        {
            get { return videoFrame; }
            private set { videoFrame = value; Raise("VideoFrame"); }
        }

        /// <summary>The second camera's latest frame; null while it is off.</summary>
        public ImageSource DeputyFrame
        {
            get { return deputyFrame; }
            private set { deputyFrame = value; Raise("DeputyFrame"); }
        }

        /// <summary>Starts (true) or stops (false) the second camera.</summary>
        public bool DeputyEnable
        {
            get { return deputyEnable; }
            set
            {
                deputyEnable = value;
                Raise("DeputyEnable");
                if (value)
                {
                    CurrentDeputyDevice = DeputyCollection.Count > 0 ? DeputyCollection[0] : null;
                }
                else
                {
                    StopDeputy();
                }
            }
        }

        public void StopDeputy()
        {
            CurrentDeputyDevice = null;
            DeputyFrame = null;
        }

        /// <summary>
        /// Finds the devices: the lists and the current device are filled when the call returns.
        /// OnDeviceCollectionChanging is raised only when filled lists are replaced; the other
        /// events are posted to the dispatcher, so a caller that subscribes right after this call
        /// still gets them.
        /// </summary>
        public void InitializeDeviceCollection()
        {
            DeviceCollectionChangedEventArgs args = new DeviceCollectionChangedEventArgs();
            if (DeviceCollection.Count > 0 && OnDeviceCollectionChanging != null) OnDeviceCollectionChanging(this, args);
            DeviceCollection.Clear();
            DeputyCollection.Clear();
            DeviceCollection.Add(new VideoDevice(0, "Virtual Document Camera", new Resolution(1280, 720), new Resolution(640, 480)));
            DeputyCollection.Add(new VideoDevice(1, "Virtual Second Camera", new Resolution(640, 480)));
            currentDevice = DeviceCollection[0];
            Raise("CurrentDevice");
            dispatcher.BeginInvoke(new Action(() =>
            {
                if (DeviceCollectionChanged != null) DeviceCollectionChanged(this, args);
                CurrentResolution = currentDevice.Resolutions[0];
                if (frameTimer == null)
                {
                    frameTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Background, (s, e) => DrawFrames(), dispatcher);
                }
            }));
        }

        /// <summary>Sets up the touch key (the "BeeBird" module); until then GetSnapState answers -1.</summary>
        public void InitializedBeeBird()
        {
            beeBirdReady = true;
        }

        /// <summary>The touch key state: 1 pressed. The virtual camera's key is never pressed (0).</summary>
        public int GetSnapState(int devKey)
        {
            return beeBirdReady ? 0 : -1;
        }

        public void GetVideoParameter(int dev, int type, int index, ref int min, ref int max, ref int value, ref int def, ref int flag)
        {
            min = paramRange[index, 0];
            max = paramRange[index, 1];
            def = paramRange[index, 2];
            flag = paramRange[index, 3];
            value = paramValue[index];
        }

        /// <summary>Capture size over preview size: the capture is the preview frame itself.</summary>
        public void GetCaptureScale(int devKey, out float scaleX, out float scaleY)
        {
            scaleX = 1f;
            scaleY = 1f;
        }

        /// <summary>Keeps the auto crop type (0 off, 1 single, 2 multi); the virtual camera does not crop by itself.</summary>
        public void AutoCrop(DeviceType dev, int cropType)
        {
            autoCropType[Index(dev)] = cropType;
        }

        /// <summary>The box a capture is cut to, in frame pixels; an empty box means the whole frame.</summary>
        public void CustomCropArea(DeviceType dev, int left, int top, int right, int bottom)
        {
            cropArea[Index(dev)] = new Int32Rect(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
        }

        /// <summary>
        /// Writes the device's current frame to path; captureSize 0 is the original photo, 1 document
        /// processing (the frame in grey). 0 on success, 1 on failure.
        /// </summary>
        public int SnapshotCapture(DeviceType dev, string path, int jpegQuality, int captureSize = 0)
        {
            BitmapSource frame = (Index(dev) == 0 ? VideoFrame : DeputyFrame) as BitmapSource;
            if (frame == null)
            {
                return 1;
            }
            Int32Rect box = cropArea[Index(dev)];
            int x = Math.Clamp(box.X, 0, frame.PixelWidth), y = Math.Clamp(box.Y, 0, frame.PixelHeight);
            int w = Math.Min(box.Width, frame.PixelWidth - x), h = Math.Min(box.Height, frame.PixelHeight - y);
            if (w > 0 && h > 0)
            {
                frame = new CroppedBitmap(frame, new Int32Rect(x, y, w, h));
            }
            if (captureSize == 1)
            {
                frame = new FormatConvertedBitmap(frame, PixelFormats.Gray8, null, 0);
            }
            try
            {
                return ImageFile.Save(frame, path, jpegQuality) ? 0 : 1;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>0 when the device is there (the virtual camera is always in focus), 1 otherwise.</summary>
        public int AutoFocus(DeviceType dev, int mode)
        {
            return (Index(dev) == 0 ? CurrentDevice : CurrentDeputyDevice) != null ? 0 : 1;
        }

        /// <summary>
        /// type 1 timed (value = seconds), 0 auto (value = sensitivity): once a second calls
        /// handler with 1, 2, .., value, then again from 1, until StopAutoCapture.
        /// </summary>
        public void StartAutoCapture(DeviceType dev, int type, int value, AutoCaptureHandler handler)
        {
            StopAutoCapture(dev);
            int state = 0;
            autoTimer[Index(dev)] = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Normal, (s, e) =>
            {
                state = state >= value ? 1 : state + 1;
                handler(state);
            }, dispatcher);
        }

        public void StopAutoCapture(DeviceType dev)
        {
            DispatcherTimer timer = autoTimer[Index(dev)];
            if (timer != null)
            {
                timer.Stop();
            }
        }

        private static int Index(DeviceType dev)
        {
            return dev == DeviceType.SubVideo ? 1 : 0;
        }

        private void DrawFrames()
        {
            tick++;
            if (CurrentDevice != null && CurrentResolution != null)
            {
                VideoFrame = DrawCard(CurrentDevice.Name, CurrentResolution, Color.FromRgb(40, 48, 64));
            }
            if (CurrentDeputyDevice != null)
            {
                DeputyFrame = DrawCard(CurrentDeputyDevice.Name, CurrentDeputyDevice.Resolutions[0], Color.FromRgb(32, 64, 40));
            }
        }

        // A test card: colour bars, a bar sweeping across, the device name, resolution, video type and clock.
        private BitmapSource DrawCard(string name, Resolution res, Color back)
        {
            int w = res.Width, h = res.Height;
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.DrawRectangle(new SolidColorBrush(back), null, new Rect(0, 0, w, h));
                Color[] bars = { Colors.White, Colors.Yellow, Colors.Cyan, Colors.Lime, Colors.Magenta, Colors.Red, Colors.Blue };
                for (int i = 0; i < bars.Length; i++)
                {
                    dc.DrawRectangle(new SolidColorBrush(bars[i]), null, new Rect(i * w / (double)bars.Length, 0, w / (double)bars.Length, h / 2.0));
                }
                dc.DrawRectangle(Brushes.Black, null, new Rect(tick * 8 % w, 0, w / 40.0, h));
                string text = name + "\n" + res + "  " + CurrentVideoType + "\n" + DateTime.Now.ToString("HH:mm:ss.f");
                dc.DrawText(new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), h / 16.0, Brushes.White, 1.0), new Point(w / 20.0, h * 0.6));
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        private void Raise(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
