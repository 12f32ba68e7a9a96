/*
 * Pass remark tied to a car park by PKID; StrPassType is display text set apart from PassType, and
 * the two are not linked here.
 */
namespace Common.Entities.BaseData
{
    /// <summary>
    /// 放行备注（同步键 RecordID）
    /// </summary>
    public class BasePassRemark : SyncEntity
    {
        public string RecordID { get; set; }
        public string PKID { get; set; }
        public string Remark { get; set; }
        public PassRemarkType PassType { get; set; }
        public int DataStatus { get; set; }

        // 列表显示文字
        public string StrPassType { get; set; }
    }
}
