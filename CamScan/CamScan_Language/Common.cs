namespace CamScan_Language
{
    /// <summary>
    /// The language dictionary in use; MainWindow.SetLanguage changes it.
    /// </summary>
    public static class Common
    {
        public static string CurrentLanguageFile = "Dictionary_Language_CN.xaml";
    }
}
