using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 节假日设置：HolidayDate/ExcludeDate 为逗号分隔的 yyyy-MM-dd，ContainSaturday/ContainSunday 为周末是否算节假日
    /// </summary>
    public static class ParkHolidayDateServices
    {
        private const string Columns = "ParkingID,HolidayDate,ExcludeDate,ContainSaturday,ContainSunday";

        /// <summary>Inserts the setting; a new RecordID is given when it has none.</summary>
        public static bool Add(ParkHolidayDate model)
        {
            if (model.RecordID.IsEmpty()) model.RecordID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "RecordID," + Columns);
        }

        public static bool Update(ParkHolidayDate model)
        {
            return EntitySql.Update(model, "RecordID", Columns);
        }

        /// <summary>The car park's holiday setting (the first one saved), or null.</summary>
        public static ParkHolidayDate QueryFirstParkHolidayDateByParkingID(string parkingId)
        {
            return EntitySql.QueryFirst<ParkHolidayDate>("select * from ParkHolidayDate where ParkingID=@ParkingID and DataStatus=0 order by ID", "ParkingID", parkingId);
        }
    }
}
