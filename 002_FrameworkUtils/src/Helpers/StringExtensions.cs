using System;
using System.Globalization;
using System.Text;

namespace Framework.Utils.Helpers
{
    /// <summary>
    /// Conversions of text typed in the screens and of values read from cells. None of them
    /// throws: a value that does not convert gives the type's default (0, false,
    /// DateTime.MinValue, TimeSpan.Zero).
    /// </summary>
    public static class StringExtensions
    {
        public static bool IsEmpty(this string str)
        {
            return string.IsNullOrWhiteSpace(str);
        }

        /// <summary>
        /// Text is parsed as a whole number; numbers, decimals and enums are converted (a
        /// fraction is rounded). Null, DBNull and text that is not a number give 0.
        /// </summary>
        public static int ToInt(this object obj)
        {
            if (obj == null || obj is DBNull) return 0;
            if (obj is string)
            {
                int i;
                return int.TryParse(((string)obj).Trim(), out i) ? i : 0;
            }
            try { return Convert.ToInt32(obj); }
            catch { return 0; }
        }

        public static uint ToUInt(this string str)
        {
            uint i;
            return uint.TryParse((str ?? "").Trim(), out i) ? i : 0;
        }

        public static decimal ToDecimal(this object obj)
        {
            if (obj == null || obj is DBNull) return 0m;
            if (obj is string)
            {
                decimal d;
                return decimal.TryParse(((string)obj).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? d : 0m;
            }
            try { return Convert.ToDecimal(obj); }
            catch { return 0m; }
        }

        public static float ToFloat(this string str)
        {
            float f;
            return float.TryParse((str ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
        }

        /// <summary>"true"/"false" in any case, or a number (non-zero is true).</summary>
        public static bool ToBoolean(this string str)
        {
            bool b;
            if (bool.TryParse((str ?? "").Trim(), out b)) return b;
            return str.ToInt() != 0;
        }

        public static bool IsInteger(this string str)
        {
            int i;
            return int.TryParse((str ?? "").Trim(), out i);
        }

        /// <summary>
        /// Any text DateTime.TryParse reads ("2024-01-31 08:00:00", "2024/1/31"), and the compact
        /// forms yyyyMMdd and yyyyMMddHHmmss (date-named folders). Anything else gives
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime ToDateTime(this string str)
        {
            DateTime dt;
            if (str.IsEmpty()) return DateTime.MinValue;
            str = str.Trim();
            if (DateTime.TryParseExact(str, new[] { "yyyyMMdd", "yyyyMMddHHmmss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return dt;
            return DateTime.TryParse(str, out dt) ? dt : DateTime.MinValue;
        }

        /// <summary>Time-of-day text such as "08:30" or "08:30:00".</summary>
        public static TimeSpan ToTimeSpan(this string str)
        {
            TimeSpan ts;
            return TimeSpan.TryParse((str ?? "").Trim(), out ts) ? ts : TimeSpan.Zero;
        }

        /// <summary>
        /// A cell value that holds a date: a DateTime (the Excel import gives date cells as
        /// DateTime). Any other value, text included, gives null.
        /// </summary>
        public static DateTime? GetDateTimeDefaultNull(this object obj)
        {
            if (obj is DateTime) return (DateTime)obj;
            return null;
        }

        /// <summary>
        /// A plate number as stored: blanks and separators (· - space) removed, full-width
        /// letters and digits made half-width, letters upper-case. "粤ａ·12345" gives "粤A12345".
        /// </summary>
        public static string ToPlateNo(this string str)
        {
            if (str == null) return "";
            StringBuilder sb = new StringBuilder();
            foreach (char ch in str)
            {
                char c = ch;
                if (c >= '\uFF01' && c <= '\uFF5E') c = (char)(c - 0xFEE0);
                if (char.IsWhiteSpace(c) || c == '·' || c == '•' || c == '-' || c == '.') continue;
                sb.Append(char.ToUpperInvariant(c));
            }
            return sb.ToString();
        }

        // First GB2312 code of each initial A..Z; I, U and V start no syllable, so their ranges are empty.
        private static readonly int[] PinYinAreaCodes = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481 };

        /// <summary>
        /// The pinyin initials of the Chinese characters (张三 gives "zs"), other characters kept,
        /// all lower-case, for searches where a user types initials: both sides of a comparison go
        /// through this. Only the first-level GB2312 characters (the common ones, ordered by
        /// pinyin) are converted; others stay as they are.
        /// </summary>
        public static string ToPinYin(this string str)
        {
            if (str == null) return "";
            Encoding gb = Encoding.GetEncoding("GB2312");
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                char letter = c;
                if (c >= 0x4E00 && c <= 0x9FA5)
                {
                    byte[] bytes = gb.GetBytes(c.ToString());
                    if (bytes.Length == 2)
                    {
                        int code = bytes[0] * 256 + bytes[1];
                        for (int i = 0; i < 26; i++)
                        {
                            int max = i < 25 ? PinYinAreaCodes[i + 1] : 55290;
                            if (code >= PinYinAreaCodes[i] && code < max)
                            {
                                letter = (char)('a' + i);
                                break;
                            }
                        }
                    }
                }
                sb.Append(char.ToLowerInvariant(letter));
            }
            return sb.ToString();
        }

        /// <summary>人民币大写金额，如 1805.5 → 壹仟捌佰零伍元伍角整，0.05 → 伍分</summary>
        public static string ToNumChinese(this decimal amount)
        {
            const string digits = "零壹贰叁肆伍陆柒捌玖", units = "元拾佰仟万拾佰仟亿拾佰仟";
            long cents = (long)Math.Round(Math.Abs(amount) * 100, MidpointRounding.AwayFromZero);
            long yuan = cents / 100;
            int jiao = (int)(cents / 10 % 10), fen = (int)(cents % 10);
            StringBuilder sb = new StringBuilder(amount < 0 ? "负" : "");
            string s = yuan.ToString();
            bool zero = false, groupHasDigit = false;
            for (int i = 0; i < s.Length; i++)
            {
                int pos = s.Length - 1 - i, d = s[i] - '0';
                if (d == 0) zero = yuan > 0;
                else
                {
                    sb.Append(zero ? "零" : "").Append(digits[d]).Append(pos % 4 == 0 ? "" : units[pos].ToString());
                    zero = false;
                    groupHasDigit = true;
                }
                if (pos % 4 == 0 && pos > 0 && groupHasDigit)
                {
                    sb.Append(units[pos]);
                    groupHasDigit = false;
                }
            }
            if (yuan > 0) sb.Append("元");
            if (jiao > 0) sb.Append(digits[jiao]).Append("角");
            else if (yuan > 0 && fen > 0) sb.Append("零");
            if (fen > 0) sb.Append(digits[fen]).Append("分");
            else sb.Append(cents == 0 ? "零元整" : "整");
            return sb.ToString();
        }
    }
}
