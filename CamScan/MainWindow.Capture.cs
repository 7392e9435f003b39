/*
 * Captures still images from the main and secondary video devices and turns them into saved files,
 * photo-list entries, PDFs or OCR result files. CapturePicture picks a path by
 * Capture_LBI.CaptureStyle: an immediate shot, a two-press combined shot, or a timed or
 * motion-triggered auto capture. Each path collects its output paths in the shared FilePathList.
 * GetPictures takes the single main-camera shot, renaming files after a decoded barcode or
 * renumbering multi-file output. SetPreviewPicture adds the loadingPhoto placeholder that
 * CapturePicture removes when nothing was captured, and OCRPicture turns captured files into CSV
 * results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;

using VelraDex.Helper;

using MToolkit.Controls.VideoManager.Models;
using MToolkit.Controls.VideoManager.SDK;

using System.Windows.Threading;
using System.Security.Policy;
using System.Windows.Media.Effects;
using WinShell;
using System.Windows.Media.Media3D;
using System.Runtime.InteropServices;
using System.IO.Ports;
using MToolkit.Controls.Transforms;
using Newtonsoft.Json;
using System.Windows.Markup;
namespace VelraDex
{
	/// MainWindow.xaml 的交互逻辑
	public partial class MainWindow : Window, INotifyPropertyChanged, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Runs one capture request and returns the image paths it produced. With no device it
		/// shows an error and returns a new empty list, leaving FilePathList untouched. In the
		/// two-press style the list is empty after the first press and holds the combined image
		/// after the second. The auto styles and any other style return it empty, and auto shots
		/// are left to the callback passed to StartAutoCapture.
		/// </summary>
		public List<string> CapturePicture()
		{
			if (GlobalHelper.VideoControl.DeviceCollection.Count <= 0)
			{
				CaptureTooltip(System.Windows.Application.Current.Resources["string_CaptureHelper_CapturePicError"] as string, 1);
				return new List<string>();
			}
			// imgInfo is built once and shared by every snapshot and combine call below, so a Skew
			// change made to it affects every later shot in this request.
			ImageProcessInfo imgInfo = SetCaptureParameter();
			imgInfo.CaptureFunctionType = Capture_FunType;
			// FilePathList is cleared only after the device check, so each later return hands back
			// only this request's paths.
			FilePathList.Clear();
			// With Exp 1 and no file merge, the crop is the con_shoudong box placed at
			// CropAreaOuter's offset: a box at (50, 30) sized 400×300 crops to (50, 30)–(450,
			// 330). Otherwise the whole canvas_shoudong is used. Both read layout values on the UI
			// thread.
			if (Capture_LBI.Exp == 1 && Capture_MI.FileMergeType != 1)
			{
				base.Dispatcher.Invoke(new Action(delegate
				{
					CropAreaHelper.CustomCropArea(DeviceType.MainVideo, (int)CropAreaOuter.Rect.Left, 
						(int)CropAreaOuter.Rect.Top, 
						(int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth), 
						(int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
				}));
			}
			else
			{
				base.Dispatcher.Invoke(new Action(delegate
				{
					CropAreaHelper.CustomCropArea(DeviceType.MainVideo, 0, 0, (int)canvas_shoudong.ActualWidth, (int)canvas_shoudong.ActualHeight);
				}));
			}
			// Style 0 shoots immediately, and every branch inside it ends in a return.
			if (Capture_LBI.CaptureStyle == 0)
			{
				CaptureSound();
				// Takes a single main-camera shot when there is no secondary device or bSubIsOn
				// is false. Otherwise it takes two separate files, or one merged
				// picture-in-picture image when IsMerge is set.
				if (GlobalHelper.VideoControl.CurrentDeputyDevice == null || !Capture_LBI.bSubIsOn)
				{
					FilePathList = GetPictures(imgInfo, FilePathList);
				}
				else if (!Capture_VI.IsMerge)
				{
					string fp = GetFilePath(Capture_SI, Capture_IPI);
					// A Skew of 2 is lowered to 1 before the two separate shots, and both shots
					// use that value.
					if (imgInfo.LeftBordInformation.Skew == 2)
					{
						imgInfo.LeftBordInformation.Skew = 1;
					}
					SnapShotHelper.SnapshotCapture(DeviceType.MainVideo, imgInfo, new StringBuilder(fp, 1024));
					FilePathList.Add(fp);
					// The secondary path comes from a second GetFilePath call and is added after
					// the main one, keeping main-then-secondary order in the list.
					string nfp = GetFilePath(Capture_SI, Capture_IPI);
					SnapShotHelper.SnapshotCapture(DeviceType.SubVideo, imgInfo, new StringBuilder(nfp, 1024));
					FilePathList.Add(nfp);
				}
				else
				{
					// In the merged case, lowering Skew also checks rb_dantucaiqie, and both are
					// done together on the UI thread.
					if (imgInfo.LeftBordInformation.Skew == 2)
					{
						base.Dispatcher.Invoke(new Action(delegate
						{
							imgInfo.LeftBordInformation.Skew = 1;
							rb_dantucaiqie.IsChecked = true;
						}));
					}
					// The temp files go inside the TEMP folder, whether or not it ends in a backslash.
					string tempDirectory = Environment.GetEnvironmentVariable("TEMP");
					string imgFilePath_MainVideo_temp = Path.Combine(tempDirectory, Guid.NewGuid().ToString().ToUpper() + ".JPG");
					string imgFilePath_SubVideo_temp = Path.Combine(tempDirectory, Guid.NewGuid().ToString().ToUpper() + ".JPG");
					// Both shots go to temporary JPGs. Only imgFilePath_Pip, from GetFilePath,
					// receives the merged result and is added to the list.
					SnapShotHelper.SnapshotCapture(DeviceType.MainVideo, imgInfo, new StringBuilder(imgFilePath_MainVideo_temp, 1024));
					string imgFilePath_Pip = GetFilePath(Capture_SI, Capture_IPI);
					SnapShotHelper.SnapshotCapture(DeviceType.SubVideo, imgInfo, new StringBuilder(imgFilePath_SubVideo_temp, 1024));
					double left = 0.0;
					double top = 0.0;
					base.Dispatcher.Invoke(new Action(delegate
					{
						left = Canvas.GetLeft(con_vcap);
						top = Canvas.GetTop(con_vcap);
					}));
					float scaleX = 0f;
					float scaleY = 0f;
					GlobalHelper.VideoControl.GetCaptureScale(GlobalHelper.VideoControl.CurrentDevice.Key, out scaleX, out scaleY);
					double vcapWidth = 0.0;
					double vcapHeight = 0.0;
					double vcapScale = 0.0;
					double vcapScaleY = 0.0;
					base.Dispatcher.Invoke(new Action(delegate
					{
						// The inset size in image pixels is the resolution times con_vcap's share
						// of border_Video. At 1920 wide with a 960 border and a 240 inset, 1920 /
						// (960 / 240) = 480. vcapScale and vcapScaleY are the plain
						// preview-to-image ratios used for the offsets below.
						vcapWidth = GlobalHelper.VideoControl.CurrentResolution.Width / (border_Video.ActualWidth / con_vcap.ActualWidth);
						vcapHeight = GlobalHelper.VideoControl.CurrentResolution.Height / (border_Video.ActualHeight / con_vcap.ActualHeight);
						vcapScale = GlobalHelper.VideoControl.CurrentResolution.Width / border_Video.ActualWidth;
						vcapScaleY = GlobalHelper.VideoControl.CurrentResolution.Height / border_Video.ActualHeight;
					}));
					// Each offset is scaled by its own ratio. Example: a left of 100 at 1920/960
					// becomes 200.
					left *= vcapScale;
					top *= vcapScaleY;
					// The position type comes from imgInfo.ViceVideoInfo. The position and size
					// come from the on-screen inset computed above.
					CombineFileHelper.CombineImage(imgFilePath_MainVideo_temp, imgFilePath_SubVideo_temp, imgFilePath_Pip, imgInfo.ViceVideoInfo.PosType, (int)left, (int)top, (int)vcapWidth, (int)vcapHeight);
					FilePathList.Add(imgFilePath_Pip);
				}
				// This branch runs for a merge into one file or for the PDF format. It lists the
				// PDFs instead of the images but still returns the image paths.
				if ((Capture_MI.FileMergeType == 1 && FilePathList.Count > 0) || Capture_IPI.Format == 4)
				{
					{
						// Merging writes one PDF of every image, named after the first; the PDF
						// format alone writes one PDF per image, named after it.
						foreach (string fp in FilePathList)
						{
							string outpath = string.Concat(fp.Substring(0, fp.LastIndexOf(".")), ".PDF");
							CombineFileHelper.CombinePDF(Capture_MI.FileMergeType == 1 ? FilePathList : new List<string> { fp }, outpath, Capture_IPI.PDFP);
							Photo photo = new Photo(outpath);
							AddToList(photo);
							if (Capture_MI.FileMergeType == 1)
							{
								break;
							}
						}
						return FilePathList;
					}
				}
				if (FilePathList.Count > 0)
				{
					{
						// Each image is listed with IsGif hidden, unlike the loadingPhoto
						// placeholder, which SetPreviewPicture shows with IsGif visible.
						foreach (string path in FilePathList)
						{
							Photo photo = new Photo(path);
							photo.IsGif = Visibility.Hidden;
							AddToList(photo);
						}
						return FilePathList;
					}
				}
				// Reached only when nothing was captured. It removes the preview placeholder loadingPhoto
				// from the photo list.
				base.Dispatcher.Invoke(new Action(delegate
				{
					_photos.Remove(loadingPhoto);
				}));
				return FilePathList;
			}
			// Style 1 builds one image from two presses, all inside a single Dispatcher.Invoke.
			// The static DoubleCapture_FirstImg carries the first shot's temp path between
			// presses, and a null img_combine.Source marks a first press.
			if (Capture_LBI.CaptureStyle == 1)
			{
				string tempDirectory = Environment.GetEnvironmentVariable("TEMP");
				this.Dispatcher.Invoke(new Action(delegate
				{
					if (this.img_combine.Source == null)
					{
						MainWindow.DoubleCapture_FirstImg = Path.Combine(tempDirectory, Guid.NewGuid().ToString().ToUpper() + ".JPG");
						this.CaptureSound();
						SnapShotHelper.SnapshotCapture(DeviceType.MainVideo, imgInfo, new StringBuilder(MainWindow.DoubleCapture_FirstImg, 1024));
						// MergerType 0 stacks the preview vertically; any other value lays it out
						// horizontally.
						if (this.Capture_MI.MergerType == 0)
						{
							this.sp_combine.Orientation = Orientation.Vertical;
						}
						else
						{
							this.sp_combine.Orientation = Orientation.Horizontal;
						}
						// If the snapshot file is missing, Source stays null and the next press is
						// treated as a first press again, although sp_combine is already shown.
						if (File.Exists(MainWindow.DoubleCapture_FirstImg))
						{
							this.img_combine.Source = new BitmapImage(new Uri(MainWindow.DoubleCapture_FirstImg, UriKind.RelativeOrAbsolute));
						}
						this.sp_combine.Visibility = Visibility.Visible;
						this.sp_combine.Margin = new Thickness(this.dPreviewMarginLeft, 0.0, 0.0, 0.0);
						// This return only leaves the delegate; CapturePicture then returns
						// FilePathList still empty.
						return;
					}
					string imgFilePath_Second_temp = Path.Combine(tempDirectory, System.Guid.NewGuid().ToString().ToUpper() + ".JPG");
					this.CaptureSound();
					SnapShotHelper.SnapshotCapture(DeviceType.MainVideo, imgInfo, new StringBuilder(imgFilePath_Second_temp, 1024));
					string imgFilePath = this.GetFilePath(this.Capture_SI, this.Capture_IPI);
					// CombineImage gets position type 4 for MergerType 1. For MergerType 0 it gets
					// 9 when Capture_FunType is 2, otherwise 7. Any other MergerType writes no
					// combined file, but imgFilePath is still listed.
					if (this.Capture_MI.MergerType == 1)
					{
						CombineFileHelper.CombineImage(MainWindow.DoubleCapture_FirstImg, imgFilePath_Second_temp, imgFilePath, 4, (int)imgInfo.ViceVideoInfo.X, (int)imgInfo.ViceVideoInfo.Y, 0, 0);
					}
					else if (this.Capture_MI.MergerType == 0)
					{
						if (this.Capture_FunType == 2)
						{
							CombineFileHelper.CombineImage(MainWindow.DoubleCapture_FirstImg, imgFilePath_Second_temp, imgFilePath, 9, (int)imgInfo.ViceVideoInfo.X, (int)imgInfo.ViceVideoInfo.Y, 0, 0);
						}
						else
						{
							CombineFileHelper.CombineImage(MainWindow.DoubleCapture_FirstImg, imgFilePath_Second_temp, imgFilePath, 7, (int)imgInfo.ViceVideoInfo.X, (int)imgInfo.ViceVideoInfo.Y, 0, 0);
						}
					}
					Photo photo = new Photo(imgFilePath);
					this.AddToList(photo);
					this.FilePathList.Add(imgFilePath);
					// Clearing img_combine.Source and the static path makes the next press a first
					// press again.
					this.sp_combine.Visibility = Visibility.Collapsed;
					this.img_combine.Source = null;
					MainWindow.DoubleCapture_FirstImg = string.Empty;
					this.sp_cap.IsEnabled = true;
				}));
				return FilePathList;
			}
			if (Capture_LBI.CaptureStyle == 2)
			{
				// OnAutoCapture is stored in autoCapture before either auto mode starts and is
				// passed to StartAutoCapture as its last argument.
				autoCapture = OnAutoCapture;
				if (Capture_MI.CaptureType == 1)
				{
					// For the timed mode, sp_cap and the capture, settings and video buttons are
					// disabled on the UI thread before the device check.
					base.Dispatcher.Invoke(new Action(delegate
					{
						sp_cap.IsEnabled = false;
						btn_capture.IsEnabled = false;
						btn_moreset.IsEnabled = false;
						btn_vSet.IsEnabled = false;
					}));
					if (GlobalHelper.VideoControl.DeviceCollection.Count > 0)
					{
						// BeginInvoke queues the countdown setup and the timed start without
						// blocking. CaptureType 1 is timed using Capture_MI.Sec, and CaptureType 0 is
						// motion-triggered using Sensitivity.
						base.Dispatcher.BeginInvoke(new Action(delegate
						{
							uSC.Visibility = Visibility.Visible;
							uSC.Margin = new Thickness(dPreviewMarginLeft, 0.0, 0.0, 0.0);
							// The countdown control starts at Capture_MI.Sec with CurCount 0, and
							// the same Sec is passed to StartAutoCapture in mode 1.
							uSC.Sec = Capture_MI.Sec;
							uSC.CurCount = 0;
							uSC.lbl_sc.Content = uSC.Sec.ToString();
							SnapShotHelper.StartAutoCapture(DeviceType.MainVideo, 1, Capture_MI.Sec, autoCapture);
						}));
					}
					else
					{
						CaptureTooltip(System.Windows.Application.Current.Resources["string_CaptureHelper_CapturePicError"] as string, 1);
					}
					// _bNewCapture is set for the timed mode whether or not a device was found.
					_bNewCapture = true;
				}
				else if (Capture_MI.CaptureType == 0)
				{
					if (GlobalHelper.VideoControl.DeviceCollection.Count > 0)
					{
						// Motion mode resets both the control's counter and _nAutoCaptureCount to
						// 0 and sets _bIsAutoCapture before starting.
						uAC.CurCount = 0;
						_nAutoCaptureCount = 0;
						uAC.Dispatcher.Invoke(new Action(delegate
						{
							sp_cap.IsEnabled = false;
							uAC.lbl_curcount.Content = uAC.CurCount.ToString();
							uAC.Visibility = Visibility.Visible;
							uAC.Margin = new Thickness(dPreviewMarginLeft, 0.0, 0.0, 0.0);
						}));
						_bIsAutoCapture = true;
						SnapShotHelper.StartAutoCapture(DeviceType.MainVideo, 0, Capture_MI.Sensitivity, autoCapture);
					}
					else
					{
						CaptureTooltip(System.Windows.Application.Current.Resources["string_CaptureHelper_CapturePicError"] as string, 1);
					}
				}
				return FilePathList;
			}
			// For any other style value, a barcode reader is released when Capture_SI.Barcode is
			// 1, and the empty list is returned.
			if (Capture_SI.Barcode == 1)
			{
				Barcode barCode = new Barcode();
				barCode.UnInitBarcoder();
			}
			return FilePathList;
		}
		/// <summary>
		/// Takes one main-camera shot and appends its final path or paths to filePath, which it
		/// returns. The 1024-capacity buffer is read back after the call and split on ';', so the
		/// capture can report several output files through it.
		/// </summary>
		private List<string> GetPictures(ImageProcessInfo imgInfo, List<string> filePath)
		{
			string fp = GetFilePath(Capture_SI, Capture_IPI);
			StringBuilder fp_build = new StringBuilder(fp, 1024);
			int result = SnapShotHelper.SnapshotCapture(DeviceType.MainVideo, imgInfo, fp_build);
			// With Barcode 1, the file is renamed after the decoded code, with characters not
			// allowed in Windows file names turned into '_'. nBarcodeIndex restarts at 1 on every
			// shot.
			if (Capture_SI.Barcode == 1)
			{
				nBarcodeIndex = 1;
				if (File.Exists(fp))
				{
					string code = CmRecognizeHelper.RecognizeBarcode(fp, 0, 0, 0, 0);
					code = code.Replace('\\', '_');
					code = code.Replace("/", "_");
					code = code.Replace(':', '_');
					code = code.Replace('*', '_');
					code = code.Replace('?', '_');
					code = code.Replace('"', '_');
					code = code.Replace('<', '_');
					code = code.Replace('>', '_');
					code = code.Replace('|', '_');
					if (code.Length > 0)
					{
						string folder = Path.GetDirectoryName(fp);
						string fileType = Path.GetExtension(fp);
						string barcodePath = folder + "\\" + code + fileType;
						// Name clashes get _1, _2 and so on. If "ABC.jpg" and "ABC_1.jpg" exist,
						// the file becomes "ABC_2.jpg".
						while (File.Exists(barcodePath))
						{
							barcodePath = folder + "\\" + code + "_" + nBarcodeIndex + fileType;
							nBarcodeIndex++;
						}
						// If the move fails, the file keeps its old name and fp_build points to it.
						try
						{
							File.Move(fp, barcodePath);
						}
						catch (Exception)
						{
							barcodePath = fp;
						}
						// The buffer is replaced by the single renamed path, so the split below
						// sees one entry.
						fp_build = new StringBuilder(barcodePath, 1024);
					}
				}
			}
			// A zero result means success. Otherwise a tooltip is shown and imgIndex is stepped
			// back by one.
			if (result == 0)
			{
				string[] paths = fp_build.ToString().Split(new string[]
				{
					";"
				}, StringSplitOptions.RemoveEmptyEntries);
				// Several outputs are renumbered 1..n by walking backwards and then reversing, so
				// the list ends in ascending order: "x_a.jpg;x_b.jpg" becomes x_1.jpg, x_2.jpg.
				// Reverse acts on the whole list, which CapturePicture clears before calling.
				if (paths.Length > 1)
				{
					for (int i = paths.Length - 1; i >= 0; i--)
					{
						MainWindow.ConvertMultiplePaths(filePath, paths, i);
					}
					filePath.Reverse();
				}
				else if (Capture_LBI.Skew == 2 && isLicense)
				{
					MainWindow.ConvertMultiplePaths(filePath, paths, 0);
				}
				else
				{
					filePath.Add(paths[0]);
				}
			}
			else
			{
				CaptureTooltip(System.Windows.Application.Current.Resources["string_wMerge_tooltip_Capture_Error"] as string, MessageType.Information);
				imgIndex--;
			}
			return filePath;
		}
		/// <summary>
		/// Renames paths[i] by replacing the text between its last '_' and its last '.' with i + 1,
		/// then appends the new path. For i = 2, "D:\scan\doc_0007.jpg" becomes
		/// "D:\scan\doc_3.jpg". File.Move throws if the target already exists.
		/// </summary>
		private static void ConvertMultiplePaths(List<string> filePath, string[] paths, int i)
		{
			int index = paths[i].LastIndexOf("_");
			int point = paths[i].LastIndexOf(".");
			string front = paths[i].Substring(0, index + 1);
			string end = paths[i].Substring(point);
			string NewImgPath = front + (i + 1) + end;
			File.Move(paths[i], NewImgPath);
			filePath.Add(NewImgPath);
		}
		/// <summary>
		/// Saves the current video frame as a preview JPG and shows it as the loadingPhoto
		/// placeholder at the end of the photo list, selected and scrolled into view. Nothing
		/// happens while img_capture_video has no source.
		/// </summary>
		private void SetPreviewPicture()
		{
			if (this.img_capture_video.Source == null)
			{
				return;
			}
			this.Dispatcher.Invoke(new Action(delegate
			{
				JpegBitmapEncoder encoder = new JpegBitmapEncoder();
				// Rotating by 180° and flipping horizontally together mirror the frame top to
				// bottom. QualityLevel 1 is the lowest JPEG quality.
				encoder.Rotation = Rotation.Rotate180;
				encoder.QualityLevel = 1;
				encoder.FlipHorizontal = true;
				BitmapSource imageSource = (BitmapSource)GlobalHelper.VideoControl.VideoFrame;
				encoder.Frames.Add(BitmapFrame.Create(imageSource));
				// The name depends only on imgIndex, so a repeated index overwrites the earlier
				// preview file.
				this.strPreviewPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\tmp" + this.imgIndex + ".jpg";
				using (FileStream fileStream = new FileStream(this.strPreviewPath, FileMode.Create))
				{
					encoder.Save(fileStream);
				}
				// The wait sleeps 200 ms per check, at most nine times (about 1.8 s), and it runs
				// on the UI thread.
				int attempt = 1;
				while (attempt != 10 && !File.Exists(this.strPreviewPath))
				{
					attempt++;
					Thread.Sleep(200);
				}
				this.loadingPhoto.IsDistort = Visibility.Collapsed;
				this.loadingPhoto.Path = this.strPreviewPath;
				this.loadingPhoto.IsGif = Visibility.Visible;
				this._photos.Add(this.loadingPhoto);
				this.listbox_img.SelectedIndex = this.listbox_img.Items.Count - 1;
				this.listbox_img.ScrollIntoView(this.listbox_img.Items[this.listbox_img.Items.Count - 1]);
			}));
		}
		/// <summary>
		/// Runs recognition over captured files, writes the results to CSV files, and lists and
		/// optionally opens them. The static DoubleCapture_FirstImg is borrowed to hold the CSV
		/// path and is reset to empty after each use. Every pass ends by selecting the last
		/// photo-list item, including for RcoType values other than 0 and 2.
		/// </summary>
		private void OCRPicture(List<string> filePath)
		{
			ImageProcessInfo imgInfo = this.SetCaptureParameter();
			imgInfo.CaptureFunctionType = this.Capture_FunType;
			for (int i = 0; i < filePath.Count; i++)
			{
				switch (imgInfo.RcoInformation.RcoType)
				{
					case 0:
						// The CSV is named after filePath[0] rather than the current file, so
						// every file in the batch targets the same path. For "C:\s\a.jpg" that is
						// "C:\s\a.csv".
						if (this.Capture_RI.PassportType == 0)
						{
							string idcard_outpath = Path.GetDirectoryName(filePath[0]) + "\\" + Path.GetFileNameWithoutExtension(filePath[0]);
							MainWindow.DoubleCapture_FirstImg = idcard_outpath + ".csv";
							OCRHelper.IDCardOCR(filePath[i], MainWindow.DoubleCapture_FirstImg);
							if (File.Exists(MainWindow.DoubleCapture_FirstImg))
							{
								this.AddToList(MainWindow.DoubleCapture_FirstImg);
								if (this.RI.IsOpenResult == 1)
								{
									API.ShellExecute(IntPtr.Zero, "open", MainWindow.DoubleCapture_FirstImg, "", "", ShowCommands.SW_SHOWNORMAL);
								}
							}
							MainWindow.DoubleCapture_FirstImg = string.Empty;
						}
						break;
					case 2:
						// The CSV goes beside the first file, under the first free name among
						// BarCode.csv, BarCode1.csv, BarCode2.csv and so on.
						string folder = Path.GetDirectoryName(filePath[0]);
						string csvPath = folder + "\\BarCode.csv";
						int n = 1;
						while (File.Exists(csvPath))
						{
							csvPath = folder + "\\BarCode" + n + ".csv";
							n++;
						}
						MainWindow.DoubleCapture_FirstImg = csvPath;
						// With no pending barcode result, a failure tooltip is shown. Otherwise
						// each TempBarCode entry is prefixed in place with an apostrophe and
						// appended as its own line, reopening the file for each line, and then the
						// list is cleared.
						if (!this.TempBarCodeResult)
						{
							this.CaptureTooltip(System.Windows.Application.Current.Resources["string_main_OCR_Fail"] as string, MessageType.Information);
						}
						else
						{
							this.TempBarCodeResult = false;
							MainWindow.codeResult = true;
							try
							{
								for (int j = 0; j < this.TempBarCode.Count; j++)
								{
									this.TempBarCode[j] = "'" + this.TempBarCode[j];
									using (FileStream fileStream = new FileStream(MainWindow.DoubleCapture_FirstImg, FileMode.Append))
									{
										using (StreamWriter sw = new StreamWriter(fileStream, Encoding.Default))
										{
											sw.WriteLine(this.TempBarCode[j]);
										}
									}
								}
							}
							catch (IOException)
							{
								// The break leaves the switch, so TempBarCode is not cleared, the
								// image is not deleted and the CSV is not listed for this file,
								// while codeResult stays true.
								MessageBox.Show("File is occupied and cannot be written!" + Environment.NewLine + "Please close the file and try again", "File Write Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
								break;
							}
							this.TempBarCode.Clear();
						}
						// This is the same condition under which CapturePicture combined the
						// images into PDFs, and here the source image is deleted.
						if ((this.Capture_MI.FileMergeType == 1 && filePath.Count > 0) || this.Capture_IPI.Format == 4)
						{
							File.Delete(filePath[i]);
						}
						if (File.Exists(MainWindow.DoubleCapture_FirstImg) && MainWindow.codeResult)
						{
							Photo photo = new Photo(MainWindow.DoubleCapture_FirstImg);
							this.AddToList(photo);
						}
						// codeResult is static and is cleared only on this open path, so with
						// IsOpenResult off it stays true into later calls.
						if (this.RI.IsOpenResult == 1 && MainWindow.codeResult)
						{
							MainWindow.codeResult = false;
							if (File.Exists(MainWindow.DoubleCapture_FirstImg))
							{
								API.ShellExecute(IntPtr.Zero, "open", MainWindow.DoubleCapture_FirstImg, "", "", ShowCommands.SW_SHOWNORMAL);
							}
						}
						MainWindow.DoubleCapture_FirstImg = string.Empty;
						break;
				}
				// The selection and scrolling run on the UI thread once per file.
				this.Dispatcher.Invoke(new Action(delegate
				{
					this.listbox_img.SelectedIndex = this.listbox_img.Items.Count - 1;
					this.listbox_img.ScrollIntoView(this.listbox_img.Items[this.listbox_img.Items.Count - 1]);
				}));
			}
		}
	}
}
