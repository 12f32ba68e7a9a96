/*
 * Family car entry under a FamilyCarInOutNum setting; it does not derive from SyncEntity.
 */
namespace Common.Entities
{
    /// <summary>
    /// 亲情车（FCIONID 为所属亲情车次数设置的 RecordID）
    /// </summary>
    public class FamilyCar
    {
        public string RecordID { get; set; }
        /// <summary>
        /// FCIONID holds a RecordID string; nothing here checks that the setting exists.
        /// </summary>
        public string FCIONID { get; set; }
        public string PlateNumber { get; set; }
        public string CarModelID { get; set; }
        public string FamilyName { get; set; }
        public string FamilyTelephone { get; set; }
        public string Remark { get; set; }
        public int NumOutIsIn { get; set; }
    }
}
