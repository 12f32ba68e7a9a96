/*
 * Holds the extra data of an entry/exit record, joined to it by IORecordID: ID card details read
 * at the entrance, body temperature and alarm, and nucleic acid status. The trailing string
 * properties turn the raw numbers into export text each time they are read.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 出入场扩展（身份证、测温、核酸）；NucleicAcidRemark 为健康信息 JSON
    /// </summary>
    public class ParkIORecordExend : SyncEntity
    {
        public string IORecordID { get; set; }
        public string PlateNumber { get; set; }
        public string EntranceGateID { get; set; }
        public string ExitGateID { get; set; }
        public string InGateName { get; set; }
        public string OutGateName { get; set; }
        public string EntranceImage { get; set; }
        public string EntranceCertName { get; set; }
        public string EntranceCertificateNo { get; set; }
        public string EntranceNation { get; set; }
        public string EntranceAddress { get; set; }
        public string EntranceIDCardPhoto { get; set; }
        public string NucleicAcidRemark { get; set; }
        public DateTime EntranceTime { get; set; }
        public DateTime ExitTime { get; set; }
        public bool IsExit { get; set; }
        public decimal Temperature { get; set; }
        public int TemperatureAlarm { get; set; }
        public int NucleicAcidTime { get; set; }
        public int DataStatus { get; set; }
        /// <summary>
        /// Nothing in this class parses NucleicAcidRemark into HealthInfo, so this object stays
        /// null until a caller assigns it.
        /// </summary>
        public ParkIORecordExendHealthInfo HealthInfo { get; set; }

        // 导出用的显示文字
        public string ExitTimeStr { get { return IsExit ? ExitTime.ToString("yyyy-MM-dd HH:mm:ss") : "未出场"; } }
        /// <summary>
        /// A Temperature of zero or below gives an empty string. Otherwise one decimal is kept, so
        /// 36.57 becomes 36.6.
        /// </summary>
        public string TemperatureStr { get { return Temperature > 0 ? Temperature.ToString("0.0") : ""; } }
        /// <summary>
        /// Any nonzero TemperatureAlarm counts as abnormal, not only 1.
        /// </summary>
        public string TemperatureAlarmStr { get { return TemperatureAlarm != 0 ? "体温异常" : "正常"; } }

        /// <summary>
        /// NucleicAcidTime：24/48/72 为该小时数内阴性，99 为阴性，0 为无核酸数据
        /// </summary>
        public string NucleicAcidTimeStr
        {
            get
            {
                if (NucleicAcidTime == 99) return "阴性";
                // Values are not checked against 24, 48 or 72. For example, 12 gives 12小时阴性, while
                // 0 or any negative value falls through to 无数据.
                return NucleicAcidTime > 0 ? NucleicAcidTime + "小时阴性" : "无数据";
            }
        }
    }
}
