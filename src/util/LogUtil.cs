/*
 * Sets up a single log4net file logger on first use and hands the same logger to every caller. The
 * appender writes UTF-8 lines with the date, thread, level, message and any exception, appending
 * to SMSClient.log beside the executable, and BasicConfigurator attaches it to the root logger.
 */
using System;
using System.IO;
using System.Text;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace SMSClient.util
{
    /// <summary>
    /// 日志：写到程序目录下的 SMSClient.log
    /// </summary>
    class LogUtil
    {
        private static readonly ILog logger = create();

        private static ILog create()
        {
            PatternLayout layout = new PatternLayout("%date [%thread] %-5level %message%newline%exception");
            FileAppender appender = new FileAppender();
            appender.File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SMSClient.log");
            appender.AppendToFile = true;
            appender.Encoding = Encoding.UTF8;
            appender.Layout = layout;
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
            return LogManager.GetLogger(typeof(LogUtil));
        }

        public static ILog log()
        {
            return logger;
        }
    }
}
