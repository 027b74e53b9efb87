/*
 * Keeps process-wide communication counters in static fields and, on each call to WriteCommLog,
 * replaces Communication.log under the application's Log folder with a snapshot of those counters
 * and the error rate. Callers update the counters directly, so the file reflects whatever values
 * they hold at the moment of writing.
 */
using System;
using System.IO;
namespace RalvaTix.Common
{
    public class CommLogHelper
    {
        /// <summary>
        /// Counters are doubles so the error-rate division below is floating-point, not integer.
        /// </summary>
        public static double Sendnum;
        public static double ReciveNum;
        public static double TimeOutTimes;
        public static double ErrorNum;

        public static void WriteCommLog()
        {
            try
            {
                string logDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                string filepath = Path.Combine(logDirectory, "Communication.log");
                // The Log folder is not created here, so if it is missing File.Create throws and
                // the catch below rethrows.
                if (File.Exists(filepath))
                {                   
                    using (FileStream fs = new FileStream(filepath, FileMode.Truncate, FileAccess.Write))
                    {
                        fs.SetLength(0); // 将文件长度设置为零，从而清空文件内容
                    }
                }
                else
                {
                    
                    File.Create(filepath).Close();
                }
                string content = DateTime.Now.ToString() + "\n";
                content += "总发送帧数:" + Sendnum.ToString() + "\n";
                content += "总接收帧数:" + ReciveNum.ToString() + "\n";
                content += "错误帧数:" + ErrorNum.ToString() + "\n";
                content += "超时次数:" + TimeOutTimes.ToString() + "\n";
                // Error rate is errors per received frame as a percentage with two decimals, e.g.
                // ErrorNum 3 and ReciveNum 200 give 1.50%; with ReciveNum 0 double division yields
                // NaN or infinity instead of throwing.
                content += "误码率:" + ((ErrorNum / ReciveNum) * 100).ToString("f2") + "%\n";
                File.WriteAllText(filepath, content);
            }
            catch (Exception ex)
            {
                // Only the message of the inner exception is carried over; its type and stack
                // trace are not kept.
                throw new Exception($"Error writing log: {ex.Message}");
            }
        }
    }
}
