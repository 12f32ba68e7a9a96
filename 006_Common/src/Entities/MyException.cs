/*
 * Exception type whose only constructor passes its message straight to the base Exception, adding
 * no other state.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// 业务异常，Message 为可直接提示给用户的文字
    /// </summary>
    public class MyException : Exception
    {
        public MyException(string message) : base(message)
        {
        }
    }
}
