/*
 * Access person record; it declares only EmpID and an integer DataStatus.
 */
namespace Common.Entities
{
    /// <summary>
    /// 门禁人员（同步键 EmpID）
    /// </summary>
    public class DoorEmployee : SyncEntity
    {
        public string EmpID { get; set; }
        public int DataStatus { get; set; }
    }
}
