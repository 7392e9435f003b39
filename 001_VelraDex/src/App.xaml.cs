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
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(Common.CurrentLanguageFile, UriKind.Relative) });
            MainWindow main = new MainWindow();
            MainWindow = main;
            main.Show();
        }
    }
}
