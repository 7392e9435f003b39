/*
 * Shows a topmost preview window for captured scans. The constructor starts an animated three-dot
 * wait indicator driven by timerWait. The capture code then hands over either raw pixel buffers,
 * which are wrapped in bitmaps and flipped vertically, or a file path, which is loaded into memory
 * once the file appears. A loaded file is shown either flat or on a 3D quad turned by an
 * animation. HideDoubleCapturePreview closes the window a second later, and the Closed handler
 * releases the image sources and stops the timers held in fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Threading;
using WinShell;
using System.Windows.Media.Media3D;
using System.Windows;

namespace VelraDex
{
    /// <summary>
    /// win_PreviewPhoto.xaml 的互動邏輯
    /// </summary>
    public partial class win_PreviewPhoto : Window
    {
        /// <summary>
        /// Polls for the output file in MultPreview. It is set to null once the file is found or
        /// the window closes, so a non-null value means polling is still running.
        /// </summary>
        public DispatcherTimer fileWaitTimer = null;
        string filePath;
        /// <summary>
        /// Step counter of the wait animation. It cycles 0, 1, 2, 3, then goes back to 0 through -1
        /// and the increment.
        /// </summary>
        int nWait = 0;
        /// <summary>
        /// Drives the wait indicator every 150 ms, from the constructor until the window closes.
        /// </summary>
        public DispatcherTimer timerWait = null;

        public win_PreviewPhoto(int capType, string path)
        {
            InitializeComponent();
           
            // Clearing the four image sources and stopping both field timers on close keeps their
            // ticks from touching a closed window. The local timers in HideDoubleCapturePreview
            // and MultPreview are not stopped here.
            this.Closed+=delegate {
                this.img_singlePreview.Source = null;
                this.img_singlePreview2.Source = null;
                this.img_preview.Source = null;
                this.img_preview2.Source = null;

                if (timerWait != null)
                {
                    timerWait.Stop();
                    timerWait = null;
                }

                if (fileWaitTimer != null)
                {
                    fileWaitTimer.Stop();
                    fileWaitTimer = null;
                }
            };

            filePath = path;

            // The handler reads filePath only when clicked, so after SinglePreview_Animation it
            // opens the newest file with its associated shell application.
            this.img_singlePreview2.MouseLeftButtonDown += delegate
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WinShell.API.ShellExecute(IntPtr.Zero, "open", this.filePath, "", "",
                         ShowCommands.SHOWNORMAL
                       );
                }));
            };

            this.Topmost = true;

            // Only capture types 2 and 3 make the window draggable by its main grid. Types 0 and
            // 1, and any other value, leave it fixed.
            switch (capType)
            {
                case 0:
                case 1:
                    break;
                case 2:
                case 3:
                    this.grid_main.MouseLeftButtonDown += delegate {
                        this.DragMove();
                    };
                    break;
            }

            this.sp_wait.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.sp_wait.Visibility = Visibility.Visible;
            }));

            timerWait = new DispatcherTimer();

            timerWait.Interval = new TimeSpan(0,0,0,0,150);

            // Each tick shows one more dot. On the fourth tick (nWait 3) all three hide and nWait
            // becomes -1, so the increment restarts it at 0, giving a 600 ms cycle.
            timerWait.Tick += delegate {
                this.sp_wait.Dispatcher.Invoke(new Action(() =>
                {
                    if (nWait == 3)
                    {
                        this.img_wait_1.Visibility = Visibility.Hidden;
                        this.img_wait_2.Visibility = Visibility.Hidden;
                        this.img_wait_3.Visibility = Visibility.Hidden;
                        nWait = -1;
                    }
                    else if (nWait == 0)
                    {
                        this.img_wait_1.Visibility = Visibility.Visible;
                    }
                    else if (nWait == 1)
                    {
                        this.img_wait_2.Visibility = Visibility.Visible;
                    }
                    else if (nWait == 2)
                    {
                        this.img_wait_3.Visibility = Visibility.Visible;
                    }

                    nWait++;
                }));
            };

            timerWait.Start();
        }

        /// <summary>
        /// Sets img_preview.Source directly, so it has to be called on the window's dispatcher
        /// thread. A null buffer or a zero or negative size is ignored.
        /// </summary>
        public void DoubleCapturePreview(byte[] pixels, int nDoubleCaptureWidth, int nDoubleCaptureHeight, int nDoubleCaptureBpp, int stride)
        {
            if (pixels == null || nDoubleCaptureWidth <= 0 || nDoubleCaptureHeight <= 0)
            {
                return;
            }

            // 8 bpp maps to Gray8 and 1 bpp to BlackWhite. Every other depth is read as Bgr24.
            PixelFormat pf = PixelFormats.Bgr24;
            if (nDoubleCaptureBpp == 8)
            {
                pf = PixelFormats.Gray8;
            }
            else if (nDoubleCaptureBpp == 1)
            {
                pf = PixelFormats.BlackWhite;
            }

            // The last argument is the stride in bytes. pixels must hold at least stride *
            // height bytes, for example 3000 per row for a 1000-pixel Bgr24 row.
            BitmapSource source = System.Windows.Media.Imaging.BitmapSource.Create(nDoubleCaptureWidth, nDoubleCaptureHeight, 96, 96, pf, null, pixels, stride);
            // 圖片上下翻轉 ( 底片數位同層影像序列不穩定 )
            Transform flipTransform = new ScaleTransform(1, -1);
            var tb = new TransformedBitmap();
            tb.BeginInit();
            tb.Source = source;
            tb.Transform = flipTransform;
            tb.EndInit();
            img_preview.Source = tb;
        }

        public void DoubleCapturePreview2(byte[] pixels, int nDoubleCaptureWidth, int nDoubleCaptureHeight, int nDoubleCaptureBpp, int stride)
        {
            // Only these visibility changes are queued. The bitmap below is built and assigned on
            // the calling thread, which therefore has to be the window's thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.img_preview2.Visibility = Visibility.Visible;
                this.txtb_NextPage.Visibility = Visibility.Hidden;
                this.txtb_Cancel_DoubleCapture.Visibility = Visibility.Hidden;
            }));

            PixelFormat pf = PixelFormats.Bgr24;
            if (nDoubleCaptureBpp == 8)
            {
                pf = PixelFormats.Gray8;
            }
            else if (nDoubleCaptureBpp == 1)
            {
                pf = PixelFormats.BlackWhite;
            }

            BitmapSource source = System.Windows.Media.Imaging.BitmapSource.Create(nDoubleCaptureWidth, nDoubleCaptureHeight, 96, 96, pf, null, pixels, stride);
            // 圖片上下翻轉 ( 底片數位同層影像序列不穩定 )
            Transform flipTransform = new ScaleTransform(1, -1);
            var tb = new TransformedBitmap();
            tb.BeginInit();
            tb.Source = source;
            tb.Transform = flipTransform;
            tb.EndInit();

            img_preview2.Source = tb;
        }

        /// <summary>
        /// Closes the window one second after the call, whatever the capture result.
        /// </summary>
        public void HideDoubleCapturePreview()
        {
            DispatcherTimer closeTimer = new DispatcherTimer();

            closeTimer.Interval = new TimeSpan(0, 0, 1);

            closeTimer.Tick += delegate
            {
                //無論成功失敗，隱藏文件

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.img_preview.Source = null;
                    this.img_preview2.Visibility = Visibility.Hidden;
                    this.img_preview2.Source = null;

                    this.txtb_NextPage.Visibility = Visibility.Visible;
                }));

                this.Close();

                // Stopping inside its own Tick makes the timer fire only once.
                if (closeTimer != null)
                {
                    closeTimer.Stop();
                    closeTimer = null;
                }
            };

            closeTimer.Start();
        }

        /// <summary>
        /// Returns null for a missing or unopenable file. The bytes are copied into a MemoryStream
        /// and the reader is closed first, so the returned image does not keep the file open.
        /// </summary>
        public BitmapImage FilePathToBitmapImage(string path)
        {
            if (File.Exists(path))
            {
                BinaryReader binReader = null;
                try
                {
                    // Returns null when the file cannot be opened, so callers see the same result
                    // as for a missing file. Read access lets a read-only file or one that another
                    // reader holds open be read.
                    binReader = new BinaryReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read));
                }
                catch (Exception)
                {
                    return null;
                }
                FileInfo fileInfo = new FileInfo(path);
                byte[] bytes = binReader.ReadBytes((int)fileInfo.Length);
                binReader.Close();
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.StreamSource = new System.IO.MemoryStream(bytes);
                bi.EndInit();
                GC.Collect();
                return bi;
            }

            return null;
        }

        public void SinglePreview_Animation(string path)
        {
            // Hiding sp_wait hides the dots, even though timerWait keeps ticking until the window
            // closes.
            sp_wait.Dispatcher.BeginInvoke(new Action(() =>
            {
                sp_wait.Visibility = Visibility.Hidden;
                img_wait_1.Visibility = Visibility.Hidden;
                img_wait_2.Visibility = Visibility.Hidden;
                img_wait_3.Visibility = Visibility.Hidden;
            }));

            filePath = path;

            // Runs synchronously on the window's dispatcher, so the retry sleeps below block that
            // thread for up to two seconds.
            this.Dispatcher.Invoke(new Action(() =>
            {
                BitmapImage bitmap = this.FilePathToBitmapImage(path);

                // Tries again every 100 ms, for at most two seconds, until the file exists and
                // can be opened; a file that never opens is not shown.
                for (int nTry = 0; bitmap == null && nTry < 20; nTry++)
                {
                    System.Threading.Thread.Sleep(100);
                    bitmap = this.FilePathToBitmapImage(path);
                }
                if (bitmap == null)
                {
                    return;
                }

                // With bHighProfile the image goes onto a 3D quad sized to fit within 400x300
                // while keeping its aspect ratio. Otherwise it is shown in the flat
                // img_singlePreview.
                if (GlobalHelper.g_main.CSI.bHighProfile)
                {
                    this.img_singlePreview2.Source = bitmap;
                    double imgWidth = bitmap.Width;
                    double imgHeight = bitmap.Height;
                    int previewWidth = System.Convert.ToInt32(SystemParameters.PrimaryScreenWidth) / 2;
                    previewWidth = previewWidth > 400 ? 400 : previewWidth;
                    // Example: on a 1920-pixel screen the width caps at 400. A 4000x3000 image
                    // then gives height 300, which stays. A 3000x4000 image gives 533, so the
                    // height becomes 300 and the width 225.
                    int previewHeight = (int)(previewWidth * ((float)imgHeight / (float)imgWidth));

                    if (previewHeight > 300)
                    {
                        previewHeight = 300;
                        previewWidth = (int)(previewHeight * ((float)imgWidth / (float)imgHeight));
                    }

                    Point3D p0 = new Point3D();
                    Point3D p1 = new Point3D();
                    Point3D p2 = new Point3D();
                    Point3D p3 = new Point3D();

                    // The four corners form a quad centred on the origin. Integer division
                    // truncates toward zero, so a width of 225 gives X values of 112 and -112 and
                    // the quad stays symmetric.
                    p0.X = previewWidth / 2;
                    p0.Y = previewHeight / 2;
                    p1.X = previewWidth / 2;
                    p1.Y = -previewHeight / 2;
                    p2.X = -previewWidth / 2;
                    p2.Y = -previewHeight / 2;
                    p3.X = -previewWidth / 2;
                    p3.Y = previewHeight / 2;
                    p3.Z = p2.Z = p1.Z = p0.Z = 0;

                    this.mg3d_singlePreview2.Positions.Clear();

                    this.mg3d_singlePreview2.Positions.Add(p0);
                    this.mg3d_singlePreview2.Positions.Add(p1);
                    this.mg3d_singlePreview2.Positions.Add(p2);
                    this.mg3d_singlePreview2.Positions.Add(p3);

                    // Turns the quad 180 degrees in half a second. MultPreview later sets the
                    // angle back to 0.
                    DoubleAnimation da = new DoubleAnimation();
                    da.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                    da.To = 180;
                    this.axr.BeginAnimation(AxisAngleRotation3D.AngleProperty, da);
                }
                else
                {
                    this.img_singlePreview.Source = bitmap;
                }
            }));
        }

        /// <summary>
        /// Shows the tray's current capture image at once, then polls every 200 ms for the file at
        /// path. Once the file exists, SinglePreview_Animation loads it, and two seconds later the
        /// view switches to grid_morePreview.
        /// </summary>
        public void MultPreview(string path)
        {
            #region 預覽
            this.grid_singlePreview.Visibility = Visibility.Visible;
            this.grid_morePreview.Visibility = Visibility.Hidden;

            int previewWidth = 640;
            int previewHeight = 480;
            int screenWidth = System.Convert.ToInt32(SystemParameters.PrimaryScreenWidth);
            int baseWidth = 1024;
            int baseHeight = 768;

            previewWidth = screenWidth / 2;
            // The preview keeps a 4:3 ratio from 1024x768. On a 1920x1080 screen previewWidth is 960
            // and previewHeight is 720, which exceeds 540, so previewHeight becomes 540 and
            // previewWidth 720.
            previewHeight = (int)(previewWidth * (baseHeight / (float)baseWidth));

            int halfScreenHeight = System.Convert.ToInt32(SystemParameters.PrimaryScreenHeight) / 2;

            if (previewHeight > halfScreenHeight)
            {
                previewHeight = halfScreenHeight;
                previewWidth = (int)(previewHeight * (baseWidth / (float)baseHeight));
            }
            
            this.grid_singlePreview.Width = previewWidth;
            this.grid_singlePreview.Height = previewHeight;
            this.img_singlePreview.Source = GlobalHelper.g_main.w_floatTray.image_cap.Source;

            fileWaitTimer = new DispatcherTimer();

            fileWaitTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);

            fileWaitTimer.Tick += delegate
            {
                if (File.Exists(path))
                {
                    // fileWaitTimer stops on this same tick, so the load and the two-second timer
                    // start only once per call.
                    this.SinglePreview_Animation(path);

                    DispatcherTimer myTimerShowImgFix = new DispatcherTimer();

                    myTimerShowImgFix.Interval = new TimeSpan(0, 0, 2);

                    // Fires once because it stops itself. The 0.01 s animation snaps the rotation
                    // back to 0 while the single preview is hidden.
                    myTimerShowImgFix.Tick += delegate
                    {
                        this.grid_singlePreview.Visibility = Visibility.Hidden;
                        this.grid_morePreview.Visibility = Visibility.Visible;

                        myTimerShowImgFix.Stop();
                        DoubleAnimation da = new DoubleAnimation();
                        da.Duration = new Duration(TimeSpan.FromSeconds(0.01));
                        da.To = 0;
                        this.axr.BeginAnimation(AxisAngleRotation3D.AngleProperty, da);
                    };

                    myTimerShowImgFix.Start();

                    // Nulling the field leaves the Closed handler nothing to stop for this timer.
                    fileWaitTimer.Stop();
                    fileWaitTimer = null;
                }
            };

            fileWaitTimer.Start();
            #endregion
        }
    }
}
