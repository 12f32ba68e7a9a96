/*
 * Holds one third-party docking setup for a PKID: name, URL, Port, five generic text parameters, a
 * ParamsInfos string, a remark and a DockType. It has no SyncEntity base.
 */
using Common.Entities.Enum;

namespace Common.Entities
{
    /// <summary>
    /// 第三方对接设置；Param1..Param5 与 ParamsInfos 的含义随对接类型而定
    /// </summary>
    public class ThirdpartyDockSetting
    {
        public string RecordID { get; set; }
        public string PKID { get; set; }
        public string DockName { get; set; }
        public string URL { get; set; }
        public string Param1 { get; set; }
        public string Param2 { get; set; }
        public string Param3 { get; set; }
        public string Param4 { get; set; }
        public string Param5 { get; set; }
        public string ParamsInfos { get; set; }
        public string Remark { get; set; }
        public ThirdpartyDockType DockType { get; set; }
        /// <summary>
        /// Port is kept apart from URL as an int, which defaults to 0 when unset.
        /// </summary>
        public int Port { get; set; }
    }
}
