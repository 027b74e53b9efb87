/*
 * Wraps two log4net loggers behind static methods: one for informational messages and one for
 * errors with exceptions.
 */
using System;
using log4net;

namespace RalvaTix.Common
{
    /// <summary>
    /// Log4Net操作类
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// 配置文件名
        /// </summary>
        private const string configFileName = "Log4net.config";

        /// <summary>
        /// 公众访问记录对象
        /// </summary>
        public static ILog loginfo;
        /// <summary>
        /// 错误日志记录对象
        /// </summary>
        public static ILog logerror;

        /// <summary>
        /// Runs once, before any member of the class is first used, so loggers and configuration
        /// are ready before the first WriteLog call.
        /// </summary>
        static LogHelper()
        {
            loginfo = LogManager.GetLogger("Logger1");
            logerror = LogManager.GetLogger("logerror");
            // The relative file name resolves against the current working directory, and
            // ConfigureAndWatch reloads the settings whenever that file changes.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo(configFileName));
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        private LogHelper()
        { }

        /// <summary>
        ///设置配置文件,初始化时，直接调用一次
        /// </summary>
        public static void SetConfig()
        {
            // Reconfigures log4net from the application configuration file, replacing the setup
            // made in the static constructor.
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// 根据配置文件路径，加载配置文件
        /// </summary>
        /// <param name="configFile"></param>
        public static void SetConfig(System.IO.FileInfo configFile)
        {
            // Loads settings from an explicit file, again replacing any earlier configuration.
            log4net.Config.XmlConfigurator.Configure(configFile);
        }

        /// <summary>
        /// 记录普通日志
        /// </summary>
        /// <param name="info"></param>
        public static void WriteLog(string info)
        {
            if (loginfo == null) return;
            // Skipping the call when Info is disabled avoids the logger's own work for messages
            // that would be dropped.
            if (loginfo.IsInfoEnabled)
            {
                loginfo.Info(info);
            }
        }

        /// <summary>
        /// 记录Exception日志
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ex"></param>
        public static void WriteLog(string info, Exception ex)
        {
            // Errors go to the separate logerror logger, so the configuration can route them apart
            // from normal messages.
            if (logerror == null) return;
            if (logerror.IsErrorEnabled)
            {
                logerror.Error(info, ex);
            }
        }
    }
}
