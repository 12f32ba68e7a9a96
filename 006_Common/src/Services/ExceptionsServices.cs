/*
 * Records an exception only by writing it, with the message, to the error log.
 */
using System;
using Common.Utilities.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 异常记录：写入系统日志
    /// </summary>
    public static class ExceptionsServices
    {
        public static void AddExceptions(Exception ex, string message)
        {
            LogerHelper.Loger.Error(message, ex);
        }
    }
}
