using System;
using System.Windows;
using CamScan_Language;

namespace VelraDex
{
    /// <summary>
    /// The start: merges the language dictionary in use, then opens the main window.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The settings files are written with a GB2312 declaration.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(Common.CurrentLanguageFile, UriKind.Relative) });
            MainWindow main = new MainWindow();
            MainWindow = main;
            // A start in independent tray mode leaves the window hidden behind the float tray.
            if (main.Visibility != Visibility.Hidden)
            {
                main.Show();
            }
        }
    }
}
