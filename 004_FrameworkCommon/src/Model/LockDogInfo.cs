/*
 * Carries an encryption lock's validity period, its enable flag, a channel type with a display
 * code, and a sign GUID, all as plain properties.
 */
using System;

namespace Framework.Common.Model
{
    /// <summary>
    /// Plain values: nothing here checks that UseDateStart is before UseDateEnd or applies
    /// UseDateEnable.
    /// </summary>
    public class LockDogInfo
    {
        /// <summary>
        /// 加密锁的有效期开始时间
        /// </summary>
        public DateTime UseDateStart { get; set; }

        /// <summary>
        /// 加密锁的有效期结束时间
        /// </summary>
        public DateTime UseDateEnd { get; set; }

        /// <summary>
        /// 加密锁的有效期启用
        /// </summary>
        public bool UseDateEnable { get; set; }

        /// <summary>
        /// 通道类型
        /// </summary>
        public int ChannelType { get; set; }
        /// <summary>
        /// 通道类型
        /// </summary>
        public string ChannelTypeStr { 
            // Maps ChannelType 0 to the not-set text and 1 to 18 to fixed short codes; each case
            // sets str and breaks.
            get {
                // The default is the number's own text, kept for any value outside 0 to 18; for
                // example 25 gives "25" and -1 gives "-1".
                string str = ChannelType.ToString();
                // The switch needs no default branch, because str already holds the fallback.
                switch(ChannelType)
                {
                    case 0:
                        str = "未设置";
                        break;
                    case 1:
                        str = "BY";
                        break;
                    case 2:
                        str = "ZD";
                        break;
                    case 3:
                        str = "TA";
                        break;
                    case 4:
                        str = "YZ";
                        break;
                    case 5:
                        str = "WQH";
                        break;
                    case 6:
                        str = "YHT";
                        break;
                    case 7:
                        str = "YH";
                        break;
                    case 8:
                        str = "PAS";
                        break;
                    case 9:
                        str = "OBKJ";
                        break;
                    case 10:
                        str = "SJ";
                        break;
                    case 11:
                        str = "HPT";
                        break;
                    case 12:
                        str = "BYEX";
                        break;
                    case 13:
                        str = "CXEX";
                        break;
                    case 14:
                        str = "ZDEX";
                        break;
                    case 15:
                        str = "PASEX";
                        break;
                    case 16:
                        str = "DKEX";
                        break;
                    case 17:
                        str = "CLEX";
                        break;
                    case 18:
                        str = "HFSEX";
                        break;
                }
                // Never null: the result is either a case code or the number's text.
                return str;
            } 
        }
        /// <summary>
        /// Stored as given; no format is checked.
        /// </summary>
        public string SignGuid { get; set; }
    }
}
