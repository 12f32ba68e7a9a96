/*
 * Values 0 to 4 follow the CarTypeEditWin list order; DbOperator.AddParameter sends the number, so
 * renumbering changes what stored values mean.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 车辆基础类型（与 CarTypeEditWin 的下拉顺序一致）
    /// </summary>
    public enum BaseCarType
    {
        [Description("贵宾车")]
        VIP = 0,
        [Description("储值车")]
        Value = 1,
        [Description("月卡车")]
        Month = 2,
        [Description("临时车")]
        Temporary = 3,
        [Description("访客车")]
        Visitor = 4
    }
}
