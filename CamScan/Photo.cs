using System.ComponentModel;
using System.Windows;

namespace VelraDex
{
    /// <summary>
    /// One entry of the picture lists. Every setter raises PropertyChanged so the bound list
    /// item follows; FreshPath raises it for Path alone so the thumbnail reads the file again.
    /// </summary>
    public class Photo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name is the file name of path.
        /// </summary>
        public Photo(string path) : this(path, System.IO.Path.GetFileName(path))
        {
        }

        public Photo(string path, string name)
        {
            _path = path;
            _name = name;
        }

        private string _path;
        public string Path { get { return _path; } set { _path = value; OnPropertyChanged("Path"); } }

        private string _name;
        public string Name { get { return _name; } set { _name = value; OnPropertyChanged("Name"); } }

        /// <summary>
        /// The loading mark: Visible while the entry stands for a picture still being made.
        /// </summary>
        private Visibility _isGif = Visibility.Hidden;
        public Visibility IsGif { get { return _isGif; } set { _isGif = value; OnPropertyChanged("IsGif"); } }

        private Visibility _isDistort = Visibility.Collapsed;
        public Visibility IsDistort { get { return _isDistort; } set { _isDistort = value; OnPropertyChanged("IsDistort"); } }

        /// <summary>
        /// True while the name is being edited (rename).
        /// </summary>
        private bool _isEdit;
        public bool IsEdit { get { return _isEdit; } set { _isEdit = value; OnPropertyChanged("IsEdit"); } }

        public void FreshPath()
        {
            OnPropertyChanged("Path");
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
