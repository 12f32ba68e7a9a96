/*
 * Area record synced through SyncEntity; besides its stored columns it carries ParentArea and
 * Areas, which link areas into a tree in memory.
 */
using System.Collections.Generic;

namespace Common.Entities
{
    /// <summary>
    /// 车场区域（同步键 AreaID）；MasterID 为上级区域，ParentArea/Areas 为界面构建的区域树
    /// </summary>
    public class ParkArea : SyncEntity
    {
        public string AreaID { get; set; }
        public string AreaName { get; set; }
        public string AreaNo { get; set; }
        public string MasterID { get; set; }
        public string PKID { get; set; }
        public string Remark { get; set; }
        public YesOrNo NeedToll { get; set; }
        public int CarbitNum { get; set; }
        public int DataStatus { get; set; }
        public ParkArea ParentArea { get; set; }
        /// <summary>
        /// Initialized to an empty list so child areas can be appended directly, while ParentArea
        /// has no initializer and starts null.
        /// </summary>
        public List<ParkArea> Areas { get; set; } = new List<ParkArea>();
    }
}
