/*
 * Car park record; VID keys its village, and Village can hold that village as a BaseVillage
 * object.
 */
namespace Common.Entities
{
    /// <summary>
    /// 车场（同步键 PKID）；Village 为车场所属小区
    /// </summary>
    public class BaseParkinfo : SyncEntity
    {
        public string PKID { get; set; }
        public string PKName { get; set; }
        public string VID { get; set; }
        public string ImagePath { get; set; }
        public string PlatformIP { get; set; }
        public YesOrNo NewFeeUnit { get; set; }
        public BaseVillage Village { get; set; }
        public int DataStatus { get; set; }
    }
}
