namespace VelraDex
{
    /// <summary>
    /// Setters store values exactly as given, with no range or null checks. Callers must validate
    /// font size, position, rotation and opacity themselves.
    /// </summary>
    public class WMInfo
    {
        private bool _bIsWaterMark = false;
        public bool bIsWaterMark
        {
            get { return _bIsWaterMark; }
            set { _bIsWaterMark = value; }
        }

        private string _text = "水印";
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private bool _time;
        public bool Time
        {
            get { return _time; }
            set { _time = value; }
        }

        private string _font = "Kokila";
        public string Font
        {
            get { return _font; }
            set { _font = value; }
        }

        private int _nFontSize = 50;
        public int nFontSize
        {
            get { return _nFontSize; }
            set { _nFontSize = value; }
        }

        private bool _bold;
        public bool Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }
        private bool _italic;
        public bool Italic
        {
            get { return _italic; }
            set { _italic = value; }
        }

        private bool _underline;
        public bool Underline
        {
            get { return _underline; }
            set { _underline = value; }
        }

        /// <summary>
        /// This is a six-digit hex string. It is not linked to Color_R, Color_G and Color_B, which
        /// start at 0. Setting one never updates the others.
        /// </summary>
        private string _color = "FF0000";
        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        private int _pos = 4;
        public int Pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        /// <summary>
        /// Rotate, nOpacity, Time, Bold, Italic and Underline all start at zero or false.
        /// </summary>
        private int _rotate;
        public int Rotate
        {
            get { return _rotate; }
            set { _rotate = value; }
        }

        private int _nOpacity;
        public int nOpacity
        {
            get { return _nOpacity; }
            set { _nOpacity = value; }
        }

        public byte Color_R
        {
            get;
            set;
        }

        public byte Color_G
        {
            get;
            set;
        }

        public byte Color_B
        {
            get;
            set;
        }

        private bool _bRightDownWater = true;
        public bool bRightDownWater
        {
            get { return _bRightDownWater; }
            set { _bRightDownWater = value; }
        }


    }
}
