// Stand-in for TracerX.exe (the TracerX logging library): Logger.GetLogger, Info and Error, written to a log file.
using System;
using System.IO;

namespace TracerX
{
    public class Logger
    {
        private static readonly object Sync = new object();
        private readonly string name;

        private Logger(string name)
        {
            this.name = name;
        }

        /// <summary>The log file: TRACERX_LOG_FILE, else SQLSafeCWFInstaller.log beside the program.</summary>
        private static string LogFile
        {
            get
            {
                return Environment.GetEnvironmentVariable("TRACERX_LOG_FILE")
                       ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQLSafeCWFInstaller.log");
            }
        }

        public static Logger GetLogger(string name)
        {
            return new Logger(name);
        }

        public void Info(string message, params object[] args)
        {
            Write("INFO", message, args);
        }

        public void Error(string message, params object[] args)
        {
            Write("ERROR", message, args);
        }

        private void Write(string level, string message, object[] args)
        {
            string text = args != null && args.Length > 0 ? string.Format(message, args) : message;
            lock (Sync)
            {
                try
                {
                    File.AppendAllText(LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {name}: {text}{Environment.NewLine}");
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
