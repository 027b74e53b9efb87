/*
 * Writes timestamped text log lines to daily files in GB2312 encoding and optionally echoes them
 * to the console and a caller callback. The static constructor fixes the Log folder and turns both
 * switches on. Callers can turn RecordLog and DebugLog off at any time. All write failures are
 * swallowed, so logging never throws into the caller.
 */
using System;
using System.Text;
using System.IO;

namespace RalvaTix.Common
{
    public class LogTextHelper
    {
        private static string LogFolder;

        public static bool RecordLog;//是否记录日志
        public static bool DebugLog;//是否调试信息

        /// <summary>
        /// Creates the Log folder up front, so the default WriteLine can append without checking
        /// for it.
        /// </summary>
        static LogTextHelper()
        {
            LogFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            RecordLog = true;
            DebugLog = true;
            if (!Directory.Exists(LogFolder))
            {
                Directory.CreateDirectory(LogFolder);
            }
        }

        public static void WriteLine(string message, Action<string> showLog = null)
        {
            // The stored line gets a timestamp and a blank-line separator; the callback below
            // receives the bare message.
            string message1 = System.DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]    ") + message + "\r\n\r\n";
            // One file per calendar day, named in the form yyyyMMdd.log.
            string fileName = System.DateTime.Now.ToString("yyyyMMdd") + ".log";
            try
            {
                // Each switch is checked separately, so file, console and callback outputs work on
                // their own.
                if (RecordLog) File.AppendAllText(Path.Combine(LogFolder, fileName), message1, Encoding.GetEncoding("GB2312"));
                if (DebugLog) Console.WriteLine(message1);
                if (showLog != null) showLog(message);
            }
            catch
            {
            }
        }

        //自定义路径
        public static void WriteLine(string message, string filePath)
        {
            string fileName = System.DateTime.Now.ToString("yyyyMMdd") + ".txt";
            string message1 = System.DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]    ") + message + "\r\n";
            try
            {
                // A path to an existing file is appended to as is.
                if (File.Exists(filePath))
                {
                    File.AppendAllText(filePath, message1, Encoding.GetEncoding("GB2312"));
                }
                else if (Directory.Exists(filePath))
                {
                    File.AppendAllText(Path.Combine(filePath, fileName), message1, Encoding.GetEncoding("GB2312"));
                }
                else
                {
                    // Any other path is treated as a folder relative to the application base
                    // directory and created if missing; an absolute path passes through
                    // Path.Combine unchanged.
                    string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filePath);
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    File.AppendAllText(Path.Combine(dir, fileName), message1, Encoding.GetEncoding("GB2312"));
                }
            }
            catch
            {
            }
        }

        public static void WriteLine(string className, string funName, string message)
        {
            // With one argument this resolves to the default-folder overload, with no callback.
            WriteLine(string.Format("{0}：{1}\r\n{2}", className, funName, message));
        }
    }
}
