using Common.Core;

namespace Common.Utilities.Helpers
{
    public static class LogerHelper
    {
        /// <summary>The program's general log (Log\系统日志\ beside the program).</summary>
        public static Logger Loger { get; } = LogManager.GetLogger("系统日志");
    }
}
