using System;

namespace Common.Utilities
{
    public static class GuidGenerator
    {
        /// <summary>A new record id: a random Guid as 36 characters with hyphens.</summary>
        public static string GetGuidString()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
