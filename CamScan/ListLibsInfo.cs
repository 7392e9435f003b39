/*
 * Holds one library entry as plain string properties, each settable, with no checks or conversion,
 * so values such as size and mtime stay text.
 */
namespace VelraDex
{
    public class ListLibsInfo
    {
        public string permission { get; set; }
        public string encrypted { get; set; }
        public string mtime_relative { get; set; }
        public string mtime { get; set; }
        public string owner { get; set; }
        public string root { get; set; }
        public string id { get; set; }
        public string size { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string virtuals { get; set; }
        public string desc { get; set; }
        /// <summary>
        /// Nothing here keeps this in step with size.
        /// </summary>
        public string size_formatted { get; set; }
    }
}
