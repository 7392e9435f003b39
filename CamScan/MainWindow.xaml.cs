  /*
   * Holds the main window's state: wrappers over settings objects, backups of those settings for
   * base-image capture, zoom and rotation values that raise change notifications for binding,
   * Win32 keyboard-hook declarations, and the threads, timers and flags the window's handlers
   * share. Most wrappers only read and write a private field. Scale is the busiest: it clamps the
   * value, builds the percentage text, shows a tooltip on the UI thread and then notifies
   * bindings. The DVI setter also pushes the device and resolution indexes into two list boxes.
   */
  using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using MToolkit.Controls.Transforms;
using MToolkit.Controls.Transforms.Models;
using MToolkit.Controls.VideoManager.SDK;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Image = System.Windows.Controls.Image;
using CamScan_Language;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Bitmap = System.Drawing.Bitmap;
using Separator = System.Windows.Controls.Separator;



namespace VelraDex
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region 成员

        /// <summary>
        /// Like the other plain wrappers up to LI, this raises no PropertyChanged, so bindings on
        /// these properties do not see a reassignment.
        /// </summary>
        public int CurSelectTab
        {
            get { return _curSelect; }
            set { _curSelect = value; }
        }
        public WMInfo WMINFO
        {
            get { return wminfo; }
            set { wminfo = value; }
        }
        public ImgProInfo IPI
        {
            get { return ipi; }
            set { ipi = value; }
        }
        public RcoInfo RI
        {
            get { return ri; }
            set { ri = value; }
        }
        public MergerInfo MI
        {
            get { return mi; }
            set { mi = value; }
        }

        /// <summary>
        /// Assigning a new device info moves the device and resolution list selections to its
        /// CurDev and CurRes indexes, keeping the lists in step with the object. The setter reads
        /// both fields, so assigning null throws NullReferenceException after the field has already
        /// been replaced.
        /// </summary>
        public DevInfo DVI
        {
            get { return dvi; }
            set 
            { 
                dvi = value;
                // SelectedIndex is written only when it differs, so assigning an object whose
                // indexes already match leaves the list untouched.
                if (listbox_DeviceItem.SelectedIndex != dvi.CurDev)
                {
                    listbox_DeviceItem.SelectedIndex = dvi.CurDev;
                }
                if (listbox_Resolution.SelectedIndex != dvi.CurRes)
                {
                    listbox_Resolution.SelectedIndex = dvi.CurRes;
                }
            }
        }

        public SaveInfo SI
        {
            get { return si; }
            set { si = value; }
        }
        public LeftBordInfo LeftBorderInfo
        {
            get { return _leftBorderInfo; }
            set { _leftBorderInfo = value; }
        }
        internal VMInfo VI
        {
            get { return _vi; }
            set { _vi = value; }
        }
        public CSystemSetInfo CSI
        {
            get { return _csi; }
            set { _csi = value; }
        }
        public LoginInfo LI
        {
            get { return _li; }
            set { _li = value; }
        }

        /// <summary>
        /// Defaults to false and is not changed by any code here.
        /// </summary>
        private bool isUninitFinish = false;

        public bool IsDeputyCapture = false;

        private Thread _threadTouchKey;
        private bool isLicense;
        public Line _lineAB;
        public Line _lineBC;
        public Line _lineCD;
        public Line _lineDA;
        public win_Tip winMultiTip;
        private System.Windows.Point _pointDown;
        private System.Windows.Point _pointDownInImg;
        private wSet ws;
        private ListBoxItem _listLBI;
        public bool _bIsAutoCapture;
        public wAC _winWAC;
        public int _nAutoCaptureCount;
        public win_FloatTray w_floatTray;
        public Thread _threadDetectGPIO;
        public Thread _threadWordExcel;
        public bool _bIsMulCap;
        private int _curSelect;
        private bool _bIsACing;
        private WMInfo wminfo;
        private ImgProInfo ipi;
        private RcoInfo ri;
        private MergerInfo mi;
        private DevInfo dvi;
        private SaveInfo si;
        private LeftBordInfo _leftBorderInfo;
        private VMInfo _vi;
        private CSystemSetInfo _csi;
        private LoginInfo _li;
        private wMerge wb;
        private DispatcherTimer _timerMP;
        private bool IsTouchKeyAnswered;
        public double dPreviewMarginLeft;
        private bool _isMouseDown;
        public bool _bIsShowTray;
        public bool bIsBtnClose;
        public bool TempBarCodeResult;
        public List<string> TempBarCode;
        private bool bIsDoubleCapOver;
        /// <summary>
        /// An index counter that starts at zero, alongside the double-capture flag above.
        /// </summary>
        private int nCapWaitIndex;
        private FileStream fsBarCode;
        private System.Windows.Forms.DialogResult Dial;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///自动裁切区域  上
        /// </summary>
        public double AutoArea_Top { get; set; }

        /// <summary>
        /// 自动裁切区域  左
        /// </summary>
        public double AutoArea_Left { get; set; }

        /// <summary>
        /// 自动裁切区域  宽
        /// </summary>
        public double AutoArea_Width { get; set; }

        /// <summary>
        /// 自动裁切区域  高
        /// </summary>
        public double AutoArea_Height { get; set; }

        /// <summary>
        /// 底图采集中 左侧栏信息备份
        /// </summary>
        public LeftBordInfo Capture_LBI { get; set; }

        /// <summary>
        /// 底图采集中 图片处理信息备份
        /// </summary>
        public ImgProInfo Capture_IPI { get; set; }

        /// <summary>
        /// 底图采集中 设备（视频）信息备份
        /// </summary>
        public DevInfo Capture_DI { get; set; }

        /// <summary>
        /// 底图采集中 文字识别信息备份
        /// </summary>
        public SaveInfo Capture_SI
        {
            get { return _Capture_SI; }
            set
            {
                _Capture_SI = value;
            }
        }

        /// <summary>
        /// 底图采集中 拼接信息备份
        /// </summary>
        public MergerInfo Capture_MI { get; set; }

        /// <summary>
        /// 底图采集中 视频防护信息备份
        /// </summary>
        public VMInfo Capture_VI { get; set; }

        /// <summary>
        /// 底图采集中 旋转信息备份
        /// </summary>
        public RcoInfo Capture_RI { get; set; }

        /// <summary>
        /// 底图采集中 功能类型  0：自动裁切   1：照片处理
        /// </summary>
        public int Capture_FunType { get; set; }

        /// <summary>
        /// 根据裁切状态判断 是不是多文件裁切
        /// </summary>
        public bool IsOpenMultiCut { get { if (LeftBorderInfo.Skew == 2) { return true; } return false; } }

        /// <summary>
        /// 根据采集状态判断是不是多文件采集
        /// </summary>
        public bool IsOpenMultiCapture { get { if (LeftBorderInfo.CaptureStyle != 0 || _bIsVcapOpen) { return true; } return false; } }

        /// <summary>
        /// 是否通过方案进入采集  true：通过方案    false：直接进入的
        /// </summary>
        public bool IsPlanCapture { get; set; }
        #endregion
        #region 工具
        /// <summary>
        /// Low-level keyboard hooking uses this declaration with WH_KEYBOARD_LL; the returned int
        /// is the hook handle that UnhookWindowsHookEx and CallNextHookEx take.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int idHook);
        /// <summary>
        /// A hook procedure passes events on through this call, so other hooks in the chain still
        /// receive them.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int CallNextHookEx(int idHook, int nCode, int wParam, IntPtr lParam);
        /// <summary>
        /// Returns a module handle of the kind SetWindowsHookEx takes as its hInstance argument.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);
        /// <summary>
        /// WM_KEYDOWN and WM_SYSKEYDOWN are the standard Win32 key-press messages. WM_SYSKEYDOWN
        /// arrives when Alt is held or F10 is pressed.
        /// </summary>
        private const int WM_KEYDOWN = 0x100;
        private const int WM_SYSKEYDOWN = 0x104;
        /// <summary>
        /// Native code keeps only a function pointer to a hook callback, so the delegate must stay
        /// referenced for as long as the hook is installed. A field that holds it keeps it from
        /// being collected.
        /// </summary>
        private HookProc KeyboardHookProcedure;
        public const int WH_KEYBOARD_LL = 13;
        #endregion
        #region 控件初始化
        private bool bLeftIsFix = false;
        #endregion

        #region 绑定成员

        /// <summary>
        /// Backs RotateAngle. The setter notifies on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        private int rotateangle = 0;
        public int RotateAngle
        {
            get
            {
                return rotateangle;
            }
            set
            {
                rotateangle = value;
                RaisePropertyChanged("RotateAngle");
            }
        }

        /// <summary>
        /// 图片的原始宽  （图片的真实大小，缩放级别为 100%）
        /// </summary>
        public double OriginalWidth
        {
            get { return originalWidth; }
            // Stores the value and then notifies. Nothing here checks for zero or negative sizes.
            set { originalWidth = value; RaisePropertyChanged("OriginalWidth"); }
        }

        /// <summary>
        /// 图片的原始高  （图片的真实大小，缩放级别为 100%）
        /// </summary>
        public double OriginalHeight
        {
            get { return originalHeight; }
            set { originalHeight = value; RaisePropertyChanged("OriginalHeight"); }
        }

        /// <summary>
        /// 最小缩放
        /// </summary>
        private double minScale;
        /// <summary>
        /// Lower bound read by the Scale setter: the zoom view's fitted scale, handed over by the
        /// MinScale binding in MainWindow.xaml. Changing it does not re-clamp a Scale that is
        /// already set.
        /// </summary>
        public double MinScale
        {
            get { return minScale; }
            set { minScale = value; }
        }

        /// <summary>
        /// 描述：缩放级别信息
        /// </summary>
        private string scaleNumber;
        /// <summary>
        /// 传出缩放信息 供显示使用  （和 Scale 唯一的区别 为25   50  75   100%）
        /// </summary>
        public string ScaleNumber
        {
            get
            {
                return scaleNumber;
            }
            set
            {
                scaleNumber = value;
                RaisePropertyChanged("ScaleNumber");
            }
        }



        private double scale;

        /// <summary>
        /// The setter clamps first, then derives the text. Anything at or below MinScale becomes
        /// MinScale, and anything above 3 becomes 3. For example, 3.7 becomes 3 and shows "300%".
        /// With MinScale 0.25, an input of 0.2 becomes 0.25 and shows "25%". A value of 1.5 passes
        /// through and shows "150%".
        /// </summary>
        public double Scale
        {
            get { return scale; }
            set
            {
                if (value <= MinScale)
                {
                    scale = MinScale;
                }
                else if (value > 3)
                {
                    scale = 3;
                }
                else
                {

                    scale = value;
                }
                // Only the display text is rounded to two decimals. The stored scale keeps full
                // precision.
                double dRounded = Math.Round(scale, 2);
                ScaleNumber = (dRounded * 100).ToString() + "%";
                // Invoke is synchronous, so ZoomTooltip runs on the window's UI thread before the
                // setter returns. A caller on another thread blocks until the tooltip call
                // finishes.
                Dispatcher.Invoke(new Action(() =>
                {
                    ZoomTooltip(ScaleNumber);
                }));
                // ScaleNumber has already raised its own notification above, so listeners get the
                // text change first and then Scale.
                RaisePropertyChanged("Scale");

            }
        }

        private ViewMode viewMode;
        /// <summary>
        /// Stores the mode and notifies on every assignment.
        /// </summary>
        public ViewMode ViewMode
        {
            get { return viewMode; }
            set
            {
                viewMode = value;
                RaisePropertyChanged("ViewMode");
            }
        }

        #endregion

        #region 全局热键
        /// <summary>
        /// Signature for hook callbacks such as KeyboardHookProcedure. wParam carries the message
        /// id, for example WM_KEYDOWN, and lParam points to the event data.
        /// </summary>
        public delegate int HookProc(int nCode, int wParam, IntPtr lParam);
        #endregion

        #region 声音
        /// <summary>
        /// 播放声音，多线程播放
        /// </summary>
        private Thread _threadSound = null; //------多线程使用声音播放

        private System.Windows.Threading.DispatcherTimer timerHotKey = null; //------截图热键
        #endregion

        #region 绑定属性

        /// <summary>
        /// Handler type from the video SDK, shared with the auto-capture flags and counter declared
        /// above.
        /// </summary>
        public MToolkit.Controls.VideoManager.SDK.AutoCaptureHandler autoCapture;
        private win_Tip wtpNoCamera = null;
        private System.Windows.Threading.DispatcherTimer TouchKeyTimer = null;

        #endregion
        #region 左侧栏信息

        /// <summary>
        /// Defaults to false, unlike isOpenLeft below.
        /// </summary>
        public bool isOpenRight;

        /// <summary>
        /// 标识，左侧栏  true 为展开    false 为缩进，  缩进只显示相机开关    缩进功能已废除，所以此变量一直保持默认值 true
        /// </summary>
        private bool isOpenLeft = true;

        #endregion


        #region 视频方案截图

        /// <summary>
        /// 把图片资源文件路径信息存在此集合 图片类型 全部为支持格式
        /// </summary>
        private List<string> _listFilePath = new List<string>();

        #endregion

        #region 副头开启关闭
        /// <summary>
        /// Setting this to true alone makes IsOpenMultiCapture return true, whatever CaptureStyle
        /// is.
        /// </summary>
        public bool _bIsVcapOpen = false;//vcap副头开启状态
        public Thread _drawThread = null;
        #endregion
    }
}
