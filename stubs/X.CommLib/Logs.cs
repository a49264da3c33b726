// Stand-in for the maker's X.CommLib (not served anywhere): a log file of one line a message under the program's folder.
namespace X.CommLib.Logs
{
    using System;
    using System.IO;

    public class LoggingEventArgs : EventArgs
    {
        public LoggingEventArgs(string message, Exception exception)
        {
            this.Message = message;
            this.Exception = exception;
        }

        public string Message { get; private set; }

        public Exception Exception { get; private set; }
    }

    public static class LogHelper
    {
        private static string logFilePath;

        public static void StartLogSystem(string folder, string name, string configFile, bool append)
        {
            string directory = Path.Combine(AppPathBase.RunPath, folder);
            Directory.CreateDirectory(directory);
            logFilePath = Path.Combine(directory, name + ".log");
            if (!append)
            {
                File.Delete(logFilePath);
            }
        }

        public static void WriteLog(object sender, LoggingEventArgs e)
        {
            if (logFilePath != null)
            {
                File.AppendAllText(logFilePath, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3}{4}", DateTime.Now, sender, e.Message, e.Exception == null ? null : e.Exception.Message, Environment.NewLine));
            }
        }
    }
}
