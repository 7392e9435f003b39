using System;
using System.IO;
namespace VelraDex
{
    /// <summary>
    /// Both methods append one line to a file under Documents\Log and create the folder on first
    /// use. Any failure returns false instead of throwing.
    /// </summary>
    public class LogHelper
    {
        //写日志
        public static bool WriteLog(string msg)
        {
            try
            {
                string strPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Log";
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }
                // true appends, and the file is created if it is missing.
                StreamWriter sw = new StreamWriter(strPath + "\\CamScan_log.txt", true);
                // Each line is the local time down to milliseconds, then ':' and the message
                // unchanged.
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff") + ":" + msg);
                sw.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        //写错误日志
        public static bool WriteErrorLog(string msg)
        {
            try
            {
                string strPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Log";
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }
                StreamWriter sw = new StreamWriter(strPath + "\\CamScan_Errorlog.txt", true);
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff") + ":" + msg);
                sw.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

    }
}
