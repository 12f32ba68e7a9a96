/*
 * Keeps a car park's car models through EntitySql: Add inserts with a CarModelID (new when empty),
 * Update rewrites the listed columns by that key, Delete only marks the row, and the query returns
 * live rows.
 */
using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 车型（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkCarModelServices
    {
        /// <summary>
        /// Shared by Add and Update, so a column left out here is neither inserted nor updated; Add
        /// puts the key in front and Update uses it only to find the row.
        /// </summary>
        private const string Columns = "CarModelName,PKID,CarLimitEnter,PlateColor,NaturalDayAddFee,EnterNestAreaTurnCarModelId,DayStartTime,DayEndTime,"
            + "NightStartTime,NightEndTime,DayMaxMoney,NightMaxMoney,MaxUseMoney,CarbitNum,NaturalTime,FeeTimeSumAmountType,FeeTimeSumAmount,HasOrderNoFee,"
            + "JustOneFreeTime,DayLimitType,IsDefault";

        /// <summary>Inserts the car model; a new CarModelID is given when it has none.</summary>
        public static bool Add(ParkCarModel model)
        {
            if (model.CarModelID.IsEmpty()) model.CarModelID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "CarModelID," + Columns);
        }

        public static bool Update(ParkCarModel model)
        {
            return EntitySql.Update(model, "CarModelID", Columns);
        }

        public static void Delete(string carModelId)
        {
            // Callers get no sign whether a row matched; HaveUpdate=1 and the new LastUpdateTime
            // mark the row to be uploaded.
            EntitySql.Execute("update ParkCarModel set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where CarModelID=@CarModelID", "CarModelID", carModelId);
        }

        /// <summary>The car models of the car park, in the order they were added.</summary>
        public static List<ParkCarModel> QueryByParkingId(string parkingId)
        {
            // DataStatus=0 hides models marked by Delete.
            return EntitySql.Query<ParkCarModel>("select * from ParkCarModel where PKID=@PKID and DataStatus=0 order by ID", "PKID", parkingId);
        }
    }
}
