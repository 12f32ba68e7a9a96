using System.Collections.Generic;
using Common.Entities.Parking;

namespace Common.Services.Park
{
    /// <summary>
    /// 车位占用（中途离场）时段
    /// </summary>
    public static class ParkInterimServices
    {
        /// <summary>The periods of the in/out record, earliest first; an open one has EndInterimTime MinValue.</summary>
        public static List<ParkInterim> GetInterimByIOrecord(string ioRecordId, ref string resStr)
        {
            return EntitySql.Try(() => EntitySql.Query<ParkInterim>("select * from ParkInterim where IORecordID=@IORecordID order by StartInterimTime", "IORecordID", ioRecordId),
                null, ref resStr);
        }
    }
}
