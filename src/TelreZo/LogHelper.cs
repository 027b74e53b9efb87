/*
 * Appends timestamped entries to two text logs under Config\Log next to the executable, creating
 * the folder when it is missing. Both methods take the shared CommonMethod.RunningLogLock, so
 * writes from different threads don't interleave, and both swallow every exception so logging
 * never reaches the caller. The error log skips an exception whose message and stack trace already
 * appear in the file; the running log has no such check and records each call with millisecond
 * precision.
 */
using System;
using System.IO;
using ZenriRen;

namespace TelreZo
{
    public class LogHelper
    {
        //保存日志
        private readonly string _errorLogPath = AppDomain.CurrentDomain.BaseDirectory + "Config\\Log\\eLog.txt";

        private readonly string _logPath = AppDomain.CurrentDomain.BaseDirectory + "Config\\Log\\log.txt";

        public void WriteErrorLog(string title, Exception errorDetails)
        {
            // Same lock as WriteRunnigLog, so both files are written one call at a time across
            // threads.
            lock (CommonMethod.RunningLogLock)
            {
                try
                {
                    string logDicectory = Path.GetDirectoryName(_errorLogPath);
                    if (logDicectory != null & !Directory.Exists(logDicectory))
                    {
                        Directory.CreateDirectory(logDicectory);
                    }
                    bool needWrite = true;
                    if (File.Exists(_errorLogPath))
                    {
                        var rStreamReader = new StreamReader(_errorLogPath);
                        var logTxt = rStreamReader.ReadToEnd();
                        rStreamReader.Dispose();
                        // Writes when the file is empty, the message is empty, or the message or
                        // stack trace is not yet in the file, so a repeat of an identical
                        // exception adds nothing.
                        needWrite = string.IsNullOrEmpty(logTxt) || string.IsNullOrEmpty(errorDetails.Message ?? "") || !logTxt.Contains(errorDetails.Message ?? "") || !logTxt.Contains(errorDetails.StackTrace);
                    }
                    if (needWrite)
                    {
                        // CreateNew is used when the file is absent and Append otherwise, so
                        // existing entries are kept.
                        FileStream fileHelper =
                            !File.Exists(_errorLogPath) ? new FileStream(_errorLogPath, FileMode.CreateNew) : new FileStream(_errorLogPath, FileMode.Append);

                        var streamWriter = new StreamWriter(fileHelper);
                        streamWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + title);
                        streamWriter.WriteLine(errorDetails);
                        streamWriter.WriteLine(errorDetails.StackTrace);
                        streamWriter.WriteLine("");
                        // Closing the writer flushes it and closes the underlying FileStream.
                        streamWriter.Close();
                    }


                }
                catch
                {
                    // ignored
                }
            }
        }

        public void WriteRunnigLog(string title, string details)
        {
            lock (CommonMethod.RunningLogLock)
            {
                try
                {
                    string logPath = Path.GetDirectoryName(_logPath);
                    if (logPath != null & !Directory.Exists(logPath))
                    {
                        Directory.CreateDirectory(logPath);
                    }
                    FileStream fileHelper =
                        !File.Exists(_logPath) ? new FileStream(_logPath, FileMode.CreateNew) : new FileStream(_logPath, FileMode.Append);

                    var streamWriter = new StreamWriter(fileHelper);
                    // The trailing "fff" adds milliseconds, so entries within the same second can
                    // be ordered.
                    streamWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + title);
                    streamWriter.WriteLine(details);
                    streamWriter.WriteLine("");
                    streamWriter.Close();
                }
                catch
                {
                    // ignored
                }
            }
        }
    }
}
