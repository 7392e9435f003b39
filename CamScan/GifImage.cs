using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace VelraDex
{
    /// <summary>
    /// An Image whose Source is the path of a GIF, which it plays frame by frame every 100 ms
    /// until it is unloaded. A null or missing path shows nothing.
    /// </summary>
    public class GifImage : Image
    {
        private string _source;
        private GifBitmapDecoder _decoder;
        private int _frameIndex;
        private DispatcherTimer _timer;

        public GifImage()
        {
            // This only stops the timer. A control that is loaded again stays on its current frame
            // until Source is set again.
            Unloaded += (a, b) =>
            {
                if (_timer != null)
                {
                    _timer.Stop();
                }
            };
        }

        /// <summary>
        /// This hides Image.Source with "new". Code that sets Source through an Image reference
        /// reaches the base property and bypasses the animation.
        /// </summary>
        public new string Source
        {
            get { return _source; }
            set
            {
                _source = value;
                // The old timer is stopped before anything else so that it cannot tick onto the
                // new image.
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer = null;
                }
                if (string.IsNullOrEmpty(_source) || !File.Exists(_source))
                {
                    base.Source = null;
                    return;
                }
                // OnLoad decodes every frame now, so all frames are in memory before the first
                // tick.
                _decoder = new GifBitmapDecoder(new Uri(_source, UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                _frameIndex = 0;
                base.Source = _decoder.Frames[0];
                if (_decoder.Frames.Count > 1)
                {
                    _timer = new DispatcherTimer();
                    // Every frame shows for 100 ms. Frame delays stored in the GIF are not read.
                    _timer.Interval = TimeSpan.FromMilliseconds(100);
                    _timer.Tick += (a, b) =>
                    {
                        // Wraps to frame 0 after the last frame, so the animation loops until
                        // stopped. With 5 frames, index 4 goes to 0.
                        _frameIndex = (_frameIndex + 1) % _decoder.Frames.Count;
                        base.Source = _decoder.Frames[_frameIndex];
                    };
                    _timer.Start();
                }
            }
        }
    }
}
