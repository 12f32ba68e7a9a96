/*
 * Weekly access limit for one device (DeviceID) and its ChildID, with forty numbered LmtIndex
 * slots under the week type held in WeekType.
 */
namespace Common.Entities
{
    /// <summary>
    /// 门禁周时段限制（同步键 RecordID）
    /// </summary>
    public class DmWeekLmt3 : SyncEntity
    {
        public string RecordID { get; set; }
        public string DeviceID { get; set; }
        public int ChildID { get; set; }
        /// <summary>
        /// WeekType is an int, not an enum; its numbers are not defined here.
        /// </summary>
        public int WeekType { get; set; }
        /// <summary>
        /// LmtIndex1 to LmtIndex40 are separate int properties, not an array. DataReaderToModel
        /// fills each one from the column of the same name, so a missing column leaves that slot at
        /// 0, and an extra column such as LmtIndex41 is skipped.
        /// </summary>
        public int LmtIndex1 { get; set; }
        public int LmtIndex2 { get; set; }
        public int LmtIndex3 { get; set; }
        public int LmtIndex4 { get; set; }
        public int LmtIndex5 { get; set; }
        public int LmtIndex6 { get; set; }
        public int LmtIndex7 { get; set; }
        public int LmtIndex8 { get; set; }
        public int LmtIndex9 { get; set; }
        public int LmtIndex10 { get; set; }
        public int LmtIndex11 { get; set; }
        public int LmtIndex12 { get; set; }
        public int LmtIndex13 { get; set; }
        public int LmtIndex14 { get; set; }
        public int LmtIndex15 { get; set; }
        public int LmtIndex16 { get; set; }
        public int LmtIndex17 { get; set; }
        public int LmtIndex18 { get; set; }
        public int LmtIndex19 { get; set; }
        public int LmtIndex20 { get; set; }
        public int LmtIndex21 { get; set; }
        public int LmtIndex22 { get; set; }
        public int LmtIndex23 { get; set; }
        public int LmtIndex24 { get; set; }
        public int LmtIndex25 { get; set; }
        public int LmtIndex26 { get; set; }
        public int LmtIndex27 { get; set; }
        public int LmtIndex28 { get; set; }
        public int LmtIndex29 { get; set; }
        public int LmtIndex30 { get; set; }
        public int LmtIndex31 { get; set; }
        public int LmtIndex32 { get; set; }
        public int LmtIndex33 { get; set; }
        public int LmtIndex34 { get; set; }
        public int LmtIndex35 { get; set; }
        public int LmtIndex36 { get; set; }
        public int LmtIndex37 { get; set; }
        public int LmtIndex38 { get; set; }
        public int LmtIndex39 { get; set; }
        public int LmtIndex40 { get; set; }
        /// <summary>
        /// DataStatus is an int, so any stored number is kept, even though the DataStatus enum
        /// defines only 0.
        /// </summary>
        public int DataStatus { get; set; }
    }
}
