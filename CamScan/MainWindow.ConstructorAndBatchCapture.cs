/*
 * Sets up the main capture window and runs batch capture from the camera. The constructor loads
 * the software info XML and picks the title and icon by language. It then creates the settings
 * objects, registers the window in GlobalHelper, and calls Load and InitEvent before wiring
 * handlers for the image list menu, the tray, left-panel pinning and the two batch modes. During a
 * batch, OnAutoCapture is fed a state value and, when that value hits its trigger, saves frames
 * into _listFilePath using the Capture_ settings. The stop handlers call CloseSCCapture or
 * CloseACCapture, which can show a merge window first. They then process and list the collected
 * paths on a worker thread, keeping sp_cap disabled until that work ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CamScan_Language;
using MToolkit.Controls.VideoManager;
using MToolkit.Controls.VideoManager.Models;
using VelraDex.Helper;

namespace VelraDex
{
	public partial class MainWindow : Window, INotifyPropertyChanged
	{
		/// <summary>
		/// Field initializers (the cursors, timers and lists below) have already run when this body
		/// starts.
		/// </summary>
		public MainWindow()
		{
			this.InitializeComponent();
			CmRecognizeHelper.cardOCRInitIDCardOCR();
			XMLHelper.ReadXML(XMLHelper.strSoftInfoXMLPath);
			string currentLanguageFile = Common.CurrentLanguageFile;
			// Only the exact _CN dictionary file name selects Soft_Name1/Soft_Name2. Any other
			// value, including a different casing, selects the _En pair. The window title is the
			// two parts joined with no separator.
			if (currentLanguageFile == "Dictionary_Language_CN.xaml" || currentLanguageFile.Equals("Dictionary_Language_CN.xaml"))
			{
				this.tb_title.Text = XMLHelper.si.Soft_Name1;
				this.tb_t.Text = XMLHelper.si.Soft_Name2;
				this.Title = XMLHelper.si.Soft_Name1 + XMLHelper.si.Soft_Name2;
			}
			else
			{
				this.tb_title.Text = XMLHelper.si.Soft_Name1_En;
				this.tb_t.Text = XMLHelper.si.Soft_Name2_En;
				this.Title = XMLHelper.si.Soft_Name1_En + XMLHelper.si.Soft_Name2_En;
			}
			// The icon path is the base directory plus the configured relative name. If that file
			// is missing, a relative URI to the bundled .ico is used instead.
			string iconPath = AppDomain.CurrentDomain.BaseDirectory + XMLHelper.si.Soft_WindowsIcon;
			if (File.Exists(iconPath))
			{
				this.Icon = new BitmapImage(new Uri(iconPath, UriKind.Absolute));
			}
			else
			{
				this.Icon = new BitmapImage(new Uri("CamScan_ico.ico", UriKind.RelativeOrAbsolute));
			}
			this.ReadResolution();
			base.Topmost = true;
			base.Loaded += this.MainWindow_Loaded;
			this.btn_capture.Click += this.btn_capture_Click;
			// The batch file under cfg/bat runs before the keyboard hook is installed and before
			// any settings object exists.
			this.ExecuteBat(AppDomain.CurrentDomain.BaseDirectory + "/cfg/bat/CloseService.bat");
			this.InstallKeyBoardHook();
			// The settings objects are created ahead of Load and InitEvent, so those calls find
			// fresh instances rather than null fields.
			this.dvi = new DevInfo();
			this.ipi = new ImgProInfo();
			this.si = new SaveInfo();
			this._leftBorderInfo = new LeftBordInfo();
			this.mi = new MergerInfo();
			this.ri = new RcoInfo();
			this._vi = new VMInfo();
			this._csi = new CSystemSetInfo();
			this._li = new LoginInfo();
			this.wminfo = new WMInfo();
			this.dvi = new DevInfo();
			// _listFilePath gathers the saved paths of one batch. _bNewCapture set to true means
			// processed results get added to the photo list.
			this._listFilePath = new List<string>();
			this._bNewCapture = true;
			// Default auto-area rectangle: 10 from the top and left, 500 by 500.
			this.AutoArea_Top = 10.0;
			this.AutoArea_Left = 10.0;
			this.AutoArea_Width = 500.0;
			this.AutoArea_Height = 500.0;
			// g_main is set before Load so that code going through GlobalHelper during loading
			// already reaches this window.
			GlobalHelper.g_main = this;
			this.Load();
			this.InitEvent();
			// The flag is inverted just before UpdateRightBord reads it. For example, a false
			// loaded value becomes true.
			if (this.isOpenRight)
			{
				this.isOpenRight = false;
			}
			else
			{
				this.isOpenRight = true;
			}
			this.UpdateRightBord();
			this.border_proportion.MouseLeftButtonUp += delegate (object a, MouseButtonEventArgs b)
			{
				this.popup_proportion.IsOpen = true;
			};
			this.listbox_proportion.SelectionChanged += delegate (object a, SelectionChangedEventArgs b)
			{
				this.popup_proportion.IsOpen = false;
			};
			// Right-clicking the thumbnail list enables context-menu entries according to the
			// current selection.
			this.listbox_img.MouseRightButtonUp += delegate (object a, MouseButtonEventArgs b)
			{
				// With nothing selected, every item command is disabled and only the naming-rule
				// entry stays available.
				if (this.listbox_img.SelectedIndex == -1)
				{
					this.menu_copy.IsEnabled = false;
					this.menu_open.IsEnabled = false;
					this.menu_PDF.IsEnabled = false;
					this.menu_rename.IsEnabled = false;
					this.menu_delete.IsEnabled = false;
					this.menu_contrast.IsEnabled = false;
					this.menu_TIF.IsEnabled = false;
					this.menu_property.IsEnabled = false;
					this.menu_print.IsEnabled = false;
					this.menu_namerule.IsEnabled = true;
					return;
				}
				// One missing file clears allExist. One extension outside jpg/bmp/tif/png
				// (compared lower-cased) clears allImages, so ".jpeg" or ".tiff" counts as a
				// non-image.
				bool allImages = true;
				bool allExist = true;
				// The enumerator is walked by hand and disposed in finally, which behaves like a
				// foreach loop.
				IEnumerator enumerator = this.listbox_img.SelectedItems.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						Photo photo = enumerator.Current as Photo;
						string path = photo.Path;
						if (!File.Exists(path))
						{
							allExist = false;
						}
						string extension = Path.GetExtension(path).ToLower();
						if (!(".jpg" == extension) && !(extension == ".bmp") && !(".tif" == extension) && !(".png" == extension))
						{
							allImages = false;
						}
					}
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = (enumerator as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
				// If any selected file is missing, no entry is touched, so the menu keeps whatever
				// state the previous right-click left.
				if (allExist)
				{
					if (allImages)
					{
						this.menu_copy.IsEnabled = true;
						this.menu_open.IsEnabled = true;
						this.menu_PDF.IsEnabled = true;
						this.menu_rename.IsEnabled = true;
						this.menu_delete.IsEnabled = true;
						// Comparison allows at most 6 items. Selecting 7 images disables it.
						if (this.listbox_img.SelectedItems.Count <= 6)
						{
							this.menu_contrast.IsEnabled = true;
						}
						else
						{
							this.menu_contrast.IsEnabled = false;
						}
						this.menu_TIF.IsEnabled = true;
						this.menu_property.IsEnabled = true;
						this.menu_print.IsEnabled = true;
					}
					else
					{
						// A selection with a non-image file keeps the file-level commands but
						// disables the image-only ones: PDF, contrast, TIF and print.
						this.menu_copy.IsEnabled = true;
						this.menu_open.IsEnabled = true;
						this.menu_PDF.IsEnabled = false;
						this.menu_rename.IsEnabled = true;
						this.menu_delete.IsEnabled = true;
						this.menu_contrast.IsEnabled = false;
						this.menu_TIF.IsEnabled = false;
						this.menu_property.IsEnabled = true;
						this.menu_print.IsEnabled = false;
					}
					// Whenever the selected files all exist, the naming rule is disabled, whatever
					// their types.
					this.menu_namerule.IsEnabled = false;
				}
			};
			// Both stop buttons reset b_MultiCap_IsFirst before ending their batch mode.
			this.uAC.btn_stop.Click += delegate (object a, RoutedEventArgs b)
			{
				this.b_MultiCap_IsFirst = true;
				this.CloseACCapture();
			};
			this.uSC.btn_stop.Click += delegate (object a, RoutedEventArgs b)
			{
				this.b_MultiCap_IsFirst = true;
				this.CloseSCCapture();
			};
			// The timed event acts only while the timed panel is visible, with CaptureStyle 2 and
			// CaptureType 1. Dispatcher.Invoke runs CapturePicture on the UI thread and blocks the
			// raising thread until it returns.
			this.uSC.EventCapture_ByTime += delegate (object a, EventArgs b)
			{
				if (this.uSC.Visibility != Visibility.Visible)
				{
					return;
				}
				if (this.Capture_LBI.CaptureStyle == 2 && this.Capture_MI.CaptureType == 1)
				{
					this.Dispatcher.Invoke(new Action(delegate ()
					{
						LogHelper.WriteLog("定时拍摄*********");
						this.CapturePicture();
					}));
				}
			};
			this.listbox_img.SelectionChanged += delegate (object a, SelectionChangedEventArgs b)
			{
				this.SetPicSize();
			};
			// The tray window is always created. It is shown, and the main window hidden, only
			// when the tray option and g_isIndependent are both on.
			this.w_floatTray = new win_FloatTray();
			if (!this._bIsShowTray)
			{
				this.Visibility = Visibility.Visible;
				this.grid_ToSmall.Visibility = Visibility.Collapsed;
				this.img_ToSmall.Visibility = Visibility.Collapsed;
			}
			else
			{
				this.grid_ToSmall.Visibility = Visibility.Visible;
				this.img_ToSmall.Visibility = Visibility.Visible;
				if (GlobalHelper.g_isIndependent)
				{
					if (this._drawThread != null)
					{
						this._drawThread.Abort();
					}
					this.Visibility = Visibility.Hidden;
					this.w_floatTray.Show();
				}
			}
			this.img_ToSmall.MouseLeftButtonDown += delegate (object a, MouseButtonEventArgs b)
			{
				this.ShowTray_HideMain();
			};
			// Exp equal to 1 switches the manual canvas to a cross cursor and sets up its four
			// lines.
			if (this.LeftBorderInfo.Exp == 1)
			{
				this.canvas_shoudong.Cursor = System.Windows.Input.Cursors.Cross;
				this.Init4Line();
			}
			// Restores the pinned state of the left panel. img_fix1 shows while unpinned and
			// img_fix2 while pinned, and only the pinned start also opens the panel.
			if (this.LeftBorderInfo.IsLeftBoardOpen)
			{
				this.FixLeft(true);
				this.img_fix1.Visibility = Visibility.Collapsed;
				this.img_fix2.Visibility = Visibility.Visible;
				this.OpenLeftBord();
			}
			else
			{
				this.FixLeft(false);
				this.img_fix1.Visibility = Visibility.Visible;
				this.img_fix2.Visibility = Visibility.Collapsed;
			}
			// Clicking either pin image flips the state and stores it in
			// LeftBorderInfo.IsLeftBoardOpen.
			this.img_fix1.MouseDown += delegate (object a, MouseButtonEventArgs b)
			{
				this.FixLeft(true);
				this.img_fix1.Visibility = Visibility.Collapsed;
				this.img_fix2.Visibility = Visibility.Visible;
				this.LeftBorderInfo.IsLeftBoardOpen = true;
			};
			this.img_fix2.MouseDown += delegate (object a, MouseButtonEventArgs b)
			{
				this.FixLeft(false);
				this.img_fix1.Visibility = Visibility.Visible;
				this.img_fix2.Visibility = Visibility.Collapsed;
				this.LeftBorderInfo.IsLeftBoardOpen = false;
			};
		}

		/// <summary>
		/// Called with a state counter while a batch runs. It returns false when state is 0 and
		/// true otherwise, including when neither batch panel is visible.
		/// </summary>
		public bool OnAutoCapture(int state)
		{
			// Timed mode: the label shows uSC.Sec minus state, for example Sec 5 and state 2 show
			// "3". The update is queued with BeginInvoke, so it can appear after the capture
			// below.
			if (this.uSC.Visibility == Visibility.Visible)
			{
				this.Dispatcher.BeginInvoke(new Action(delegate ()
				{
					this.uSC.lbl_sc.Content = (this.uSC.Sec - state).ToString();
				}));
				if (state == 0)
				{
					return false;
				}
				// The capture runs on the calling thread once state equals Capture_MI.Sec. It
				// saves into _listFilePath and counts the shot.
				if (state == this.Capture_MI.Sec)
				{
					ImageProcessInfo imgInfo = this.SetCaptureParameter();
					CaptureSound();
					GetPictures(imgInfo, _listFilePath);
					this.uSC.CurCount++;
				}
			}
			else if (this.uAC.Visibility == Visibility.Visible)
			{
				// Auto mode: the progress bar runs from 0 to Capture_MI.Sensitivity with state as
				// its value.
				this.Dispatcher.BeginInvoke(new Action(delegate ()
				{
					this.uAC.pro_load.Visibility = Visibility.Visible;
					this.uAC.lbl_acStatic.Visibility = Visibility.Visible;
					this.uAC.lb_HintChangePage.Visibility = Visibility.Collapsed;
					this.uAC.pro_load.Maximum = this.Capture_MI.Sensitivity;
					this.uAC.pro_load.Value = state;
					this.uAC.lbl_curcount.Content = this.uAC.CurCount;
				}));
				// State 0 hides the progress and shows the page-change hint synchronously before
				// returning false.
				if (state == 0)
				{
					this.Dispatcher.Invoke(new Action(delegate ()
					{
						this.uAC.pro_load.Visibility = Visibility.Collapsed;
						this.uAC.lbl_acStatic.Visibility = Visibility.Collapsed;
						this.uAC.lb_HintChangePage.Visibility = Visibility.Visible;
					}));
					return false;
				}
				// A frame is captured only when state reaches Sensitivity exactly, for example 3
				// of 3.
				if (state == this.Capture_MI.Sensitivity)
				{
					ImageProcessInfo imgInfo = this.SetCaptureParameter();
					CaptureSound();
					GetPictures(imgInfo, _listFilePath);
					this.uAC.CurCount++;
				}
			}
			return true;
		}

		/// <summary>
		/// Bundles the Capture_ fields, which hold the settings taken when the capture started,
		/// rather than the live IPI/MI/SI values.
		/// </summary>
		private ImageProcessInfo SetCaptureParameter()
		{
			return new ImageProcessInfo
			{
				LeftBordInformation = this.Capture_LBI,
				ImageInformation = this.Capture_IPI,
				MergeInformation = this.Capture_MI,
				ViceVideoInfo = this.Capture_VI,
				SaveInformation = this.Capture_SI,
				WaterMark = this.WMINFO,
				RcoInformation = this.Capture_RI,
				DVI = this.Capture_DI
			};
		}

		/// <summary>
		/// Ends timed capture and hands the collected paths on for processing.
		/// </summary>
		private void CloseSCCapture()
		{
			// StopAutoCapture runs on the thread pool and is not awaited, so the rest of this
			// method continues while the camera stops.
			Task.Factory.StartNew(delegate ()
			{
				VelraDex.Helper.SnapShotHelper.StopAutoCapture(DeviceType.MainCamera);
			});
			this.sp_cap.Dispatcher.Invoke(new Action(delegate ()
			{
				this.sp_cap.IsEnabled = true;
				this._bIsMulCap = true;
			}));
			this.uSC.Visibility = Visibility.Collapsed;
			// With paths collected, a merge window comes first when _MI_CheckedSelected is 1.
			// Otherwise processing starts at once.
			if (this._listFilePath.Count > 0)
			{
				if (GlobalHelper._MI_CheckedSelected == 1)
				{
					// The merge window receives one Photo per path, titled with its file name.
					this.wb = new wMerge();
					this.wb.MI = this.Capture_MI;
					for (int i = 0; i < this._listFilePath.Count; i++)
					{
						Photo photo = new Photo(this._listFilePath[i], Path.GetFileName(this._listFilePath[i]));
						this.wb.uc_fi._photos.Add(photo);
					}
					// On close, _listFilePath is rebuilt from the photos left in the merge window,
					// in their order. Capture_MI takes the window's settings only when IsOK is
					// set.
					this.wb.Closed += delegate (object a, EventArgs b)
					{
						this.Dispatcher.BeginInvoke(new Action(delegate ()
						{
							// The processing tip is shown and sp_cap disabled while the worker
							// thread below runs.
							this.winMultiTip = new win_Tip(Application.Current.Resources["string_main_image_processing"] as string, true);
							this.winMultiTip.Show();
							this._bIsMulCap = false;
							this.sp_cap.IsEnabled = false;
						}));
						this._listFilePath.Clear();
						if (this.wb != null && this.wb.uc_fi._photos.Count > 0)
						{
							for (int j = 0; j < this.wb.uc_fi._photos.Count; j++)
							{
								string path = this.wb.uc_fi._photos[j].Path;
								this._listFilePath.Add(path);
							}
						}
						if (this.wb != null && this.wb.IsOK)
						{
							this.Capture_MI = this.wb.MI;
						}
						new Thread(delegate ()
						{
							// For type 8, Fun gets the raw captured files before
							// MultiCaptureImgPro; for other types it gets the processed list after
							// the photos are added.
							if (this.Capture_FunType == 8)
							{
								this.Fun(this._listFilePath, this.Capture_FunType);
								if (this._listFilePath.Count > 0)
								{
									// MultiCaptureImgPro receives the first path, the merge
									// settings and the whole list. Its returned list replaces
									// _listFilePath.
									this._listFilePath = this.MultiCaptureImgPro(this._listFilePath[0], this.Capture_MI, this._listFilePath);
								}
								// When _bNewCapture is false, the results are neither listed nor
								// cleared, so _listFilePath keeps them.
								if (this._bNewCapture)
								{
									foreach (string path in this._listFilePath)
									{
										Photo photo = new Photo(path);
										this.AddToList(photo);
									}
									this._listFilePath.Clear();
								}
							}
							else
							{
								if (this._listFilePath.Count > 0)
								{
									this._listFilePath = this.MultiCaptureImgPro(this._listFilePath[0], this.Capture_MI, this._listFilePath);
								}
								if (this._bNewCapture)
								{
									for (int k = 0; k < this._listFilePath.Count; k++)
									{
										Photo photo = new Photo(this._listFilePath[k]);
										this.AddToList(photo);
									}
									this.Fun(this._listFilePath, this.Capture_FunType);
									this._listFilePath.Clear();
								}
							}
							// Back on the UI thread: the MergeProcess dot timer is stopped, the
							// tip closed, and capture re-enabled.
							this.Dispatcher.BeginInvoke(new Action(delegate ()
							{
								if (this._timerMP != null)
								{
									this._timerMP.Stop();
									this._timerMP = null;
								}
								this.winMultiTip.Close();
								this.sp_cap.Dispatcher.Invoke(new Action(delegate ()
								{
									this.sp_cap.IsEnabled = true;
									this._bIsMulCap = true;
								}));
							}));
							this.wb = null;
						}).Start();
					};
					this.wb.Show();
				}
				else
				{
					this.Dispatcher.BeginInvoke(new Action(delegate ()
					{
						this.winMultiTip = new win_Tip(Application.Current.Resources["string_main_image_processing"] as string, true);
						this.winMultiTip.Show();
						this._bIsMulCap = false;
						this.sp_cap.IsEnabled = false;
					}));
					new Thread(delegate ()
					{
						if (this.Capture_FunType == 8)
						{
							this.Fun(this._listFilePath, this.Capture_FunType);
							if (this._listFilePath.Count > 0)
							{
								this._listFilePath = this.MultiCaptureImgPro(this._listFilePath[0], this.Capture_MI, this._listFilePath);
							}
							if (this._bNewCapture)
							{
								foreach (string path in this._listFilePath)
								{
									Photo photo = new Photo(path);
									this.AddToList(photo);
								}
								this._listFilePath.Clear();
							}
						}
						else
						{
							if (this._listFilePath.Count > 0)
							{
								this._listFilePath = this.MultiCaptureImgPro(this._listFilePath[0], this.Capture_MI, this._listFilePath);
							}
							if (this._bNewCapture)
							{
								for (int i = 0; i < this._listFilePath.Count; i++)
								{
									Photo photo = new Photo(this._listFilePath[i]);
									this.AddToList(photo);
								}
								this.Fun(this._listFilePath, this.Capture_FunType);
								this._listFilePath.Clear();
							}
						}
						this.Dispatcher.BeginInvoke(new Action(delegate ()
						{
							if (this._timerMP != null)
							{
								this._timerMP.Stop();
								this._timerMP = null;
							}
							this.winMultiTip.Close();
							this.sp_cap.Dispatcher.Invoke(new Action(delegate ()
							{
								this.sp_cap.IsEnabled = true;
								this._bIsMulCap = true;
							}));
						}));
					}).Start();
				}
				// _bNewCapture is reset as soon as processing has been started, not when it
				// finishes.
				this._bNewCapture = true;
			}
			else
			{
				this.sp_cap.Dispatcher.Invoke(new Action(delegate ()
				{
					this.sp_cap.IsEnabled = true;
					this._bIsMulCap = true;
				}));
			}
			// The capture, more-settings and video-settings buttons are re-enabled, and the shot
			// count reset, on every path out of timed capture.
			this.Dispatcher.Invoke(new Action(delegate ()
			{
				this.btn_capture.IsEnabled = true;
				this.btn_moreset.IsEnabled = true;
				this.btn_vSet.IsEnabled = true;
			}));
			this.uSC.CurCount = 0;
		}

		/// <summary>
		/// Ends auto capture. It clears the auto-capture count and flag before deciding what to do
		/// with the collected paths.
		/// </summary>
		private void CloseACCapture()
		{
			Task.Factory.StartNew(delegate ()
			{
				VelraDex.Helper.SnapShotHelper.StopAutoCapture(DeviceType.MainCamera);
			});
			this._bIsMulCap = true;
			this._nAutoCaptureCount = 0;
			this._bIsAutoCapture = false;
			this.uAC.Visibility = Visibility.Collapsed;
			if (this._listFilePath.Count > 0)
			{
				// Auto capture chooses the merge window from MI.OpenAF, while timed capture uses
				// GlobalHelper._MI_CheckedSelected.
				if (this.MI.OpenAF == 1)
				{
					this.wb = new wMerge();
					this.wb.MI = this.Capture_MI;
					for (int i = 0; i < this._listFilePath.Count; i++)
					{
						Photo photo = new Photo(this._listFilePath[i], Path.GetFileName(this._listFilePath[i]));
						this.wb.uc_fi._photos.Add(photo);
					}
					this.wb.Closed += delegate (object a, EventArgs b)
					{
						this.Dispatcher.BeginInvoke(new Action(delegate ()
						{
							// Same sequence as timed capture: show the tip, block capture, rebuild
							// the list from the merge window, then process on a new thread.
							this.winMultiTip = new win_Tip(Application.Current.Resources["string_main_image_processing"] as string, true);
							this.winMultiTip.Show();
							this._bIsMulCap = false;
							this.sp_cap.IsEnabled = false;
						}));
						this._listFilePath.Clear();
						if (this.wb.uc_fi._photos.Count > 0)
						{
							for (int j = 0; j < this.wb.uc_fi._photos.Count; j++)
							{
								string path = this.wb.uc_fi._photos[j].Path;
								this._listFilePath.Add(path);
							}
						}
						if (this.wb.IsOK)
						{
							this.Capture_MI = this.wb.MI;
						}
						new Thread(delegate ()
						{
							if (this.Capture_FunType == 8)
							{
								this.Fun(this._listFilePath, this.Capture_FunType);
								if (this._listFilePath.Count > 0)
								{
									this._listFilePath = this.MultiCaptureImgPro(this._listFilePath[0], this.Capture_MI, this._listFilePath);
								}
								if (this._bNewCapture)
								{
									foreach (string path in this._listFilePath)
									{
										Photo photo = new Photo(path);
										this.AddToList(photo);
									}
									this._listFilePath.Clear();
								}
							}
							else
							{
								if (this._listFilePath.Count > 0)
								{
									this._listFilePath = this.MultiCaptureImgPro(this._listFilePath[0], this.Capture_MI, this._listFilePath);
								}
								if (this._bNewCapture)
								{
									foreach (string path in this._listFilePath)
									{
										Photo photo = new Photo(path);
										this.AddToList(photo);
									}
									this.Fun(this._listFilePath, this.Capture_FunType);
									this._listFilePath.Clear();
								}
							}
							this.Dispatcher.BeginInvoke(new Action(delegate ()
							{
								if (this._timerMP != null)
								{
									this._timerMP.Stop();
									this._timerMP = null;
								}
								this.winMultiTip.Close();
								this.sp_cap.Dispatcher.Invoke(new Action(delegate ()
								{
									this.sp_cap.IsEnabled = true;
									this._bIsMulCap = true;
								}));
							}));
							this.wb = null;
						}).Start();
					};
					this.wb.Show();
				}
				else
				{
					// Without a merge window, the collected list is processed directly on a new
					// thread.
					this.Dispatcher.BeginInvoke(new Action(delegate ()
					{
						this.winMultiTip = new win_Tip(Application.Current.Resources["string_main_image_processing"] as string, true);
						this.winMultiTip.Show();
						this._bIsMulCap = false;
						this.sp_cap.IsEnabled = false;
					}));
					new Thread(delegate ()
					{
						if (this.Capture_FunType == 8)
						{
							this.Fun(this._listFilePath, this.Capture_FunType);
							if (this._listFilePath.Count > 0)
							{
								this._listFilePath = this.MultiCaptureImgPro(this._listFilePath[0], this.Capture_MI, this._listFilePath);
							}
							if (this._bNewCapture)
							{
								foreach (string path in this._listFilePath)
								{
									Photo photo = new Photo(path);
									this.AddToList(photo);
								}
								this._listFilePath.Clear();
							}
						}
						else
						{
							if (this._listFilePath.Count > 0)
							{
								this._listFilePath = this.MultiCaptureImgPro(this._listFilePath[0], this.Capture_MI, this._listFilePath);
							}
							if (this._bNewCapture)
							{
								foreach (string path in this._listFilePath)
								{
									Photo photo = new Photo(path);
									this.AddToList(photo);
								}
								this.Fun(this._listFilePath, this.Capture_FunType);
								this._listFilePath.Clear();
							}
						}
						this.Dispatcher.BeginInvoke(new Action(delegate ()
						{
							if (this._timerMP != null)
							{
								this._timerMP.Stop();
								this._timerMP = null;
							}
							this.winMultiTip.Close();
							this.sp_cap.Dispatcher.Invoke(new Action(delegate ()
							{
								this.sp_cap.IsEnabled = true;
								this._bIsMulCap = true;
							}));
						}));
					}).Start();
				}
				this._bNewCapture = true;
				return;
			}
			// With no paths collected, capture controls are simply re-enabled.
			this.sp_cap.Dispatcher.Invoke(new Action(delegate ()
			{
				this.sp_cap.IsEnabled = true;
				this._bIsMulCap = true;
			}));
		}

		/// <summary>
		/// Animates "msg" with dots in label_capture_tooltip until another caller stops _timerMP.
		/// </summary>
		public void MergeProcess(string msg)
		{
			// Starting again while a timer runs resets _nMP to 3 and drops the old timer, so only
			// one animation ticks.
			if (this._timerMP != null)
			{
				this._nMP = 3;
				this._timerMP.Stop();
				this._timerMP = null;
			}
			this.label_capture_tooltip.Dispatcher.Invoke(new Action(delegate ()
			{
				this.label_capture_tooltip.Content = "";
			}));
			this._timerMP = new DispatcherTimer();
			this._timerMP.Interval = new TimeSpan(0, 0, 0, 0, 500);
			// Each 500 ms tick cycles _nMP: 3 shows no dots and becomes -1, then 0 after ++. After
			// that 0, 1 and 2 show one, two and three dots. Each suffix is 6 characters, so the
			// label width stays the same, and one full cycle takes 2 seconds.
			this._timerMP.Tick += delegate (object a, EventArgs b)
			{
				this.label_capture_tooltip.Dispatcher.Invoke(new Action(delegate ()
				{
					this.label_capture_tooltip.Content = msg + "      ";
					if (this._nMP == 3)
					{
						this.label_capture_tooltip.Content = msg + "      ";
						this._nMP = -1;
					}
					else if (this._nMP == 0)
					{
						this.label_capture_tooltip.Content = msg + ".     ";
					}
					else if (this._nMP == 1)
					{
						this.label_capture_tooltip.Content = msg + ". .   ";
					}
					else if (this._nMP == 2)
					{
						this.label_capture_tooltip.Content = msg + ". . . ";
					}
					this._nMP++;
				}));
			};
			this._timerMP.Start();
		}

		/// <summary>
		/// Single-shot capture from the capture button.
		/// </summary>
		private void btn_capture_Click(object sender, RoutedEventArgs e)
		{
			this.btn_capture.IsEnabled = false;
			this.sp_cap.IsEnabled = false;
			// DoEvents lets the disabled buttons render before the work starts.
			this.DoEvents();
			// If the sub camera is on but has shown no frame, the capture is refused and the
			// buttons are re-enabled straight away.
			if (this.LeftBorderInfo.bSubIsOn && this.img_capture_vcapvideo.Source == null)
			{
				this.CaptureTooltip(Application.Current.Resources["string_main_SubCaptureFault"] as string, 1);
				this.btn_capture.IsEnabled = true;
				this.sp_cap.IsEnabled = true;
				return;
			}
			// The preview is set on the UI thread before the background capture begins.
			this.SetPreviewPicture();
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += delegate (object a, DoWorkEventArgs b)
			{
				// The worker copies the live settings into the Capture_ fields, marks the shot as
				// type 0 and not planned, and clears the button name before capturing.
				this.Capture_IPI = this.IPI;
				this.Capture_LBI = this.LeftBorderInfo;
				this.Capture_MI = this.MI;
				this.Capture_VI = this.VI;
				this.Capture_FunType = 0;
				this.Capture_SI = this.SI;
				this.Capture_RI = this.RI;
				this.Capture_DI = this.DVI;
				this.IsPlanCapture = false;
				GlobalHelper._strCapBtnName = "";
				this.CapturePicture();
			};
			// The worker was started from the UI thread, so this completion handler re-enables the
			// buttons there, even when CapturePicture throws.
			backgroundWorker.RunWorkerCompleted += delegate (object a, RunWorkerCompletedEventArgs b)
			{
				this.btn_capture.IsEnabled = true;
				this.sp_cap.IsEnabled = true;
			};
			backgroundWorker.RunWorkerAsync();
		}

		private List<string> FilePathList = new List<string>();

		/// <summary>
		/// Placeholder Photo labelled "loading", built from Format_Null.png under the base
		/// directory.
		/// </summary>
		private Photo loadingPhoto = new Photo(AppDomain.CurrentDomain.BaseDirectory + "\\Format\\Format_Null.png", "loading");

		/// <summary>
		/// The working directory at window creation, which can differ from the application base
		/// directory.
		/// </summary>
		private string strfilePath = Directory.GetCurrentDirectory();

		/// <summary>
		/// Both cursors load from resource\ico under the base directory when the window object is
		/// built.
		/// </summary>
		private Cursor cursorFist = new Cursor(AppDomain.CurrentDomain.BaseDirectory + "\\resource\\ico\\hand-close.cur");

		private Cursor customHand = new Cursor(AppDomain.CurrentDomain.BaseDirectory + "\\resource\\ico\\hand-open.cur");

		public bool _bOpenModel = true;

		public List<DevResInfo> _listDevRes = new List<DevResInfo>();

		/// <summary>
		/// Reset to true by both batch stop buttons.
		/// </summary>
		private bool b_MultiCap_IsFirst = true;

		public string strOCRTitleName = "";

		/// <summary>
		/// Default widths of the right list (150) and the left board (59).
		/// </summary>
		private GridLength rightListLength = new GridLength(150.0);

		private GridLength leftBordLength = new GridLength(59.0);

		private DispatcherTimer _zoomTimer = new DispatcherTimer();

		private DispatcherTimer _capTipTimer = new DispatcherTimer();

		private DispatcherTimer _timerLeft = new DispatcherTimer();

		public string curImgPath = "";

		public ObservableCollection<Photo> _photos = new ObservableCollection<Photo>();

		public ObservableCollection<Photo> _mergePhotos = new ObservableCollection<Photo>();

		public List<ButtonInfo> ListBTI = new List<ButtonInfo>();

		public List<ButtonInfo> SelBTI = new List<ButtonInfo>();

		public int _nAutoCaptureResult = -1;

		/// <summary>
		/// The value is copied from GlobalHelper once at creation, so later changes to the global
		/// are not seen here.
		/// </summary>
		public int SpecialControl = GlobalHelper.SpecialControl;

		public int imgIndex = 1;

		private List<Button> _planBt = new List<Button>();

		private bool _bOCRTitle = true;

		private bool _bNewCapture = true;

		private SaveInfo _Capture_SI = new SaveInfo();

		private double originalWidth = 1.0;

		private double originalHeight = 1.0;

		/// <summary>
		/// Starting at 3 makes the first MergeProcess tick show the no-dot phase.
		/// </summary>
		private int _nMP = 3;

		private string strPreviewPath = "";

		private int nBarcodeIndex = 1;

		private int index = 1;

		private DispatcherTimer _CloseLeftBordTimer = new DispatcherTimer();

		private int nCaptureButtonID = -1;

		public bool bIsSetImgOver = true;

		public bool bIsProcessImgOver = true;

		private List<RadioButton> _listCus = new List<RadioButton>();
	}
}
