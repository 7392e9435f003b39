/*
 * Holds a login's URL, user name and password as three string properties over private fields, each
 * starting as the empty string; the setters store whatever they are given, with no checks.
 */
namespace VelraDex
{
    public class LoginInfo
    {
        /// <summary>
        /// url
        /// </summary>
        private string _url = "";
        /// <summary>
        /// Assigning null replaces the empty default, so readers cannot count on a non-null value.
        /// </summary>
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        /// <summary>
        /// user
        /// </summary>
        private string _user = "";
        public string User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        /// <summary>
        /// pwd
        /// </summary>
        private string _pwd = "";
        public string Pwd
        {
            get
            {
                return _pwd;
            }
            set
            {
                _pwd = value;
            }
        }
    }
}
