/*
 * Stores car types of a car park, keyed by a GUID CarTypeID. Add and Update write the listed
 * columns only. Delete marks the row (DataStatus=1, HaveUpdate=1) instead of removing it. Both
 * queries skip marked rows.
 */
using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 车类（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkCarTypeServices
    {
        /// <summary>
        /// Add and Update write only these columns. A flag added to ParkCarType but not listed here
        /// is not saved by either method.
        /// </summary>
        private const string Columns = "CarTypeName,PKID,BaseTypeID,Amount,NoIORecordCharge,SellerID,DerateID,OverdueTurnCarModel,AffirmBegin,AffirmEnd,AffirmSpanTime,"
            + "MaxMonth,InOutTime,OutEnterSeconds,CarbitCalTime,NormalCarbitMode,MonthCardExpiredEnterDay,TurnTempTimes,TurnBlacklistTimes,UseNearTimeEnterRecord,"
            + "RepeatIn,RepeatOut,AffirmIn,AffirmOut,AllowLose,CarNoLike,InOutEditCar,LotOccupy,OverdueToTemp,NoGatePurview,IsBillingmonthlycard,CanDerate,"
            + "ChangeAmount,DifAreaNoAllowout,EnterRegManageBook,InoutPrintInfo,IsDispatch,IsIgnoreHZ,IsNeedCapturePaper,IsReserveBit,MonthNeedFeeBantoNest,"
            + "MonthNoRecordBantoNest,NestAreaReCheckCarLot,NoplateAutoOut,OnlyEtcCanEnter,OpenGuide,PrintAddRemark,RegbookType,TurnTempPostsettlement,"
            + "UseLastPassCarmodel,UseSameSellerCharge,ValueCardNobalanceTurnTemp";

        /// <summary>Inserts the car type; a new CarTypeID is given when it has none.</summary>
        public static bool Add(ParkCarType model)
        {
            // The GUID is written back to the model, so the caller has the new key once Add
            // returns.
            if (model.CarTypeID.IsEmpty()) model.CarTypeID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "CarTypeID," + Columns);
        }

        public static bool Update(ParkCarType model)
        {
            return EntitySql.Update(model, "CarTypeID", Columns);
        }

        public static void Delete(string carTypeId)
        {
            // Nothing is returned here, unlike ParkDeviceServices.Delete, so a caller cannot tell
            // whether a row with that id existed.
            EntitySql.Execute("update ParkCarType set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where CarTypeID=@CarTypeID", "CarTypeID", carTypeId);
        }

        /// <summary>The car types of the car park, in the order they were added.</summary>
        public static List<ParkCarType> QueryParkCarTypeByParkingId(string parkingId)
        {
            return EntitySql.Query<ParkCarType>("select * from ParkCarType where PKID=@PKID and DataStatus=0 order by ID", "PKID", parkingId);
        }

        public static ParkCarType QueryParkCarTypeByRecordId(string carTypeId)
        {
            // The result is null both for an unknown id and for a car type that was marked
            // deleted.
            return EntitySql.QueryFirst<ParkCarType>("select * from ParkCarType where CarTypeID=@CarTypeID and DataStatus=0", "CarTypeID", carTypeId);
        }
    }
}
