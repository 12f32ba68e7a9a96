using System;

namespace Common.Utilities
{
    public static class Functions
    {
        /// <summary>The time from start to end as "d天h小时m分钟" (no days part under one day); an end before the start gives "0小时0分钟".</summary>
        public static string CalLongTime(DateTime start, DateTime end)
        {
            TimeSpan span = end > start ? end - start : TimeSpan.Zero;
            return (span.Days > 0 ? span.Days + "天" : "") + span.Hours + "小时" + span.Minutes + "分钟";
        }
    }
}
