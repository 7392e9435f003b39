/*
 * A panel that edits a SaveInfo: the file-name prefix, the target folder and four 1/0 flags for
 * barcode, serial number, data and saving into a per-plan folder. Each control's handler copies
 * its value back into si as soon as it changes, while the SI setter goes the other way and pushes
 * a whole SaveInfo into the controls. The setter and the folder button both put a shortened folder
 * name and a full-path tooltip on the main window's txt_folder, reached through
 * GlobalHelper.g_main. The barcode and data boxes clear each other, so after a click at most one
 * of those two flags is 1.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace VelraDex
{
    /// <summary>
    /// uSaveSet.xaml 的交互逻辑
    /// </summary>
    public partial class uSaveSet : System.Windows.Controls.UserControl
    {
        private SaveInfo si;
        internal SaveInfo SI
        {
            get
            {
                return si;
            }
            set
            {
                si = value;

                // Setting Text and IsChecked here fires the handlers wired in the constructor, so
                // each assignment also writes back into si. For example, a Folder of "" is
                // replaced by the Documents path below, the TextChanged handler copies that path
                // into si.Folder, and the label at the end shows it. If Barcode and Data are both
                // 1, checking the barcode box clears si.Data first, so the Data test below sees 0
                // and barcode wins.
                this.txt_prefix.Text = SI.Prefix;
                this.txt_folder.Text = SI.Folder;
                if (SI.Folder == "" || SI.Folder == null || !Directory.Exists(SI.Folder))
                {
                    this.txt_folder.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                if (SI.Barcode == 1)
                {
                    this.checkbox_barcode.IsChecked = true;
                }
                else
                {
                    this.checkbox_barcode.IsChecked = false;
                }

                if (SI.SN == 1)
                {
                    this.checkbox_sn.IsChecked = true;
                }
                else
                {
                    this.checkbox_sn.IsChecked = false;
                }
                if (SI.Data == 1)
                {
                    this.checkbox_data.IsChecked = true;
                }
                else
                {
                    this.checkbox_data.IsChecked = false;
                }
                if (SI.SaveByPlan == 1)
                {
                    this.ck_IsSaveToCreateFolderByPlan.IsChecked = true;
                }
                else
                {
                    this.ck_IsSaveToCreateFolderByPlan.IsChecked = false;
                }

                // The cut keeps the backslash. "C:\Scans\Invoices" gives "\Invoices" (9 chars),
                // shown as "...\Invoices". "\ScannedImages" (14 chars) is cut to its first ten,
                // "...\ScannedIm...".
                folderLabel = si.Folder.Substring(si.Folder.LastIndexOf("\\"));

                if (folderLabel.Length > 10)
                {
                    folderLabel = "..." + folderLabel.Substring(0, 10) + "...";
                }
                else
                {
                    folderLabel = "..." + folderLabel;
                }
                GlobalHelper.g_main.txt_folder.Content = folderLabel;
                GlobalHelper.g_main.txt_folder.ToolTip = si.Folder;
            }
        }
        string folderLabel = string.Empty;
        public uSaveSet()
        {
            InitializeComponent();
            this.si = new SaveInfo();
            // The handlers are attached further down, so these assignments fire nothing, and the
            // defaults are copied into si by hand.
            this.txt_prefix.Text = "IMG_";//默认名
            this.txt_folder.Text = SI.Folder;
            //默认保存
            this.si.Prefix = this.txt_prefix.Text;
            this.si.Folder = this.txt_folder.Text;

            this.txt_prefix.TextChanged += (a, b) =>
            {
                this.si.Prefix = this.txt_prefix.Text;
            };
            this.txt_folder.TextChanged += (a, b) =>
            {
                this.si.Folder = this.txt_folder.Text;
            };
            // Unchecking the data box here also runs its Unchecked handler, which sets Data to 0
            // as well.
            this.checkbox_barcode.Checked += (a, b) =>
            {
                this.checkbox_data.IsChecked = false;
                this.si.Data = 0;
                this.si.Barcode = 1;
            };
            this.checkbox_barcode.Unchecked += (a, b) =>
            {
                this.si.Barcode = 0;
            };
            this.checkbox_sn.Checked += (a, b) =>
            {
                this.si.SN = 1;
            };
            this.checkbox_sn.Unchecked += (a, b) =>
            {
                this.si.SN = 0;
            };
            this.checkbox_data.Checked += (a, b) =>
            {
                this.checkbox_barcode.IsChecked = false;
                this.si.Barcode = 0;

                this.si.Data = 1;
            };
            this.checkbox_data.Unchecked += (a, b) =>
            {
                this.si.Data = 0;
            };

            this.btn_folder.Click += (a, b) =>
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                dialog.ShowNewFolderButton = true;
                //设置此项用户可以自行创建文件夹，如果为false则用户只能看到已经存在的文件夹
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)//如果选择文件成功
                {
                    si.Folder = this.txt_folder.Text = dialog.SelectedPath;
                }


                // This also runs when the dialog is cancelled, relabelling the unchanged folder.
                folderLabel = si.Folder.Substring(si.Folder.LastIndexOf("\\"));

                if (folderLabel.Length > 10)
                {
                    folderLabel = "..." + folderLabel.Substring(0, 10) + "...";
                }
                else
                {
                    folderLabel = "..." + folderLabel;
                }
                GlobalHelper.g_main.txt_folder.Content = folderLabel;
                GlobalHelper.g_main.txt_folder.ToolTip = si.Folder;
            };

            this.btn_openFolder.Click += (a, b) =>
            {
                try
                {
                    // Explorer is started with the folder text as its argument; only a failure to
                    // start it shows the path-not-found message.
                    System.Diagnostics.Process.Start("explorer.exe", txt_folder.Text);
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(System.Windows.Application.Current.Resources["string_win_PathNotFound_Plans"] as String);
                }

            };

            this.ck_IsSaveToCreateFolderByPlan.Checked += (a, b) =>
            {
                this.si.SaveByPlan = 1;
            };
            this.ck_IsSaveToCreateFolderByPlan.Unchecked += (a, b) =>
            {
                this.si.SaveByPlan = 0;
            };
        }
    }
}
