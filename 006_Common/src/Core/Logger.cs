using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Common.Core
{
    /// <summary>
    /// One named log. Each line goes to Log\{name}\{yyyy-MM-dd}.log beside the program, so every
    /// day starts a new file. A message may be text, an exception or any object (its ToString).
    /// Writing never throws: a log that cannot be written is dropped.
    /// </summary>
    public class Logger
    {
        private static readonly object WriteLock = new object();

        private readonly string Name;

        internal Logger(string name)
        {
            Name = name;
        }

        public void Debug(object message) { Write("DEBUG", message, null); }
        public void Info(object message) { Write("INFO", message, null); }
        public void Warn(object message) { Write("WARN", message, null); }
        public void Warn(object message, Exception ex) { Write("WARN", message, ex); }
        public void Error(object message) { Write("ERROR", message, null); }
        public void Error(object message, Exception ex) { Write("ERROR", message, ex); }
        public void Fatal(object message) { Write("FATAL", message, null); }

        private void Write(string level, object message, Exception ex)
        {
            DateTime now = DateTime.Now;
            StringBuilder sb = new StringBuilder();
            sb.Append(now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(" [").Append(level).Append("] ").Append(message);
            if (ex != null) sb.AppendLine().Append(ex);
            sb.AppendLine();
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", Name);
                lock (WriteLock)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, now.ToString("yyyy-MM-dd") + ".log"), sb.ToString(), Encoding.UTF8);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>Hands out one Logger per name.</summary>
    public static class LogManager
    {
        private static readonly Dictionary<string, Logger> Loggers = new Dictionary<string, Logger>();

        public static Logger GetLogger(string name)
        {
            lock (Loggers)
            {
                Logger logger;
                if (!Loggers.TryGetValue(name, out logger))
                {
                    logger = new Logger(name);
                    Loggers.Add(name, logger);
                }
                return logger;
            }
        }
    }
}
