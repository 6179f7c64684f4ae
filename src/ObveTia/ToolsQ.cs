using System;
using System.IO;
using System.Text;

namespace ObveTia
{
    public static class ToolsQ
    {
        public static readonly string LogFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Gis4MobileGDAL.log");

        /// <summary>
        /// Appends a dated line to the program's log file.
        /// </summary>
        public static void WriteLogFile(string txt)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
            File.AppendAllText(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + txt + Environment.NewLine);
        }

        /// <summary>
        /// Text whose UTF-8 bytes were read as single-byte Latin ("Ã¦" for "æ") is turned back;
        /// other text comes back unchanged.
        /// </summary>
        public static string DanishTxt(string txt)
        {
            if (string.IsNullOrEmpty(txt)) return txt;
            foreach (char c in txt)
            {
                if (c > 0xFF) return txt;
            }
            string s = Encoding.UTF8.GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(txt));
            return s.IndexOf('\uFFFD') >= 0 ? txt : s;
        }
    }
}
