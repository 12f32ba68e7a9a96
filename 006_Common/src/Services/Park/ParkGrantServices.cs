using System;
using System.Collections.Generic;
using System.Linq;
using Common.Entities;
using Common.Entities.Condition;
using Common.Entities.Parking;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 车辆授权（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkGrantServices
    {
        private const string GrantColumns = "PKID,PlateID,PlateNo,CarTypeID,CarModelID,DeptID,AreaIDS,GateID,PKLot,PKLotNum,CarbitID,SellerID,DerateID,UserDisplay,"
            + "BeginDate,EndDate,UseSameSellerCharge,State";

        /// <summary>
        /// Saves owner, plate and grant, each inserted when new and updated otherwise (by key);
        /// missing keys are created, and the plate is tied to the owner and the grant to the plate.
        /// A plate has one live grant per park: a grant without GID for a plate that has one (a
        /// re-imported sheet) updates it.
        /// </summary>
        public static bool Add(BaseEmployee employee, EmployeePlate plate, ParkGrant grant)
        {
            if (employee.EmployeeID.IsEmpty()) employee.EmployeeID = GuidGenerator.GetGuidString();
            if (plate.PlateID.IsEmpty()) plate.PlateID = GuidGenerator.GetGuidString();
            if (grant.GID.IsEmpty())
            {
                ParkGrant live = GetParkGrantByPlateNumberID(grant.PKID, plate.PlateID, out _).FirstOrDefault();
                grant.GID = live == null ? GuidGenerator.GetGuidString() : live.GID;
            }
            plate.EmployeeID = employee.EmployeeID;
            plate.EmployeeName = employee.EmployeeName;
            grant.PlateID = plate.PlateID;
            grant.PlateNo = plate.PlateNo;
            return EntitySql.Upsert(employee, "EmployeeID", "EmployeeName,DeptID,VID,CertifNo,MobilePhone,FamilyAddr,FaceImagePath,Remark,RegTime,EmployeeType")
                && EntitySql.Upsert(plate, "PlateID", "PlateNo,EmployeeID,EmployeeName,CarColor,Color,Balance")
                && EntitySql.Upsert(grant, "GID", GrantColumns);
        }

        /// <summary>
        /// One page of the park's grants as list rows, the latest first. State: 0 all, 1 normal,
        /// 2 stopped, 3 expired, 4 not expired; RegbookType -1 all, else the car types kept in the
        /// register book of that kind (0 transport, 1 machinery); LimitStart: grants ending on or
        /// before that day.
        /// </summary>
        public static List<ParkGrantView> QueryPage(ParkGrantCondition condition, int pageSize, int currentPage, ref int totalcount)
        {
            string from = @" from ParkGrant g inner join EmployeePlate p on p.PlateID=g.PlateID left join BaseEmployee e on e.EmployeeID=p.EmployeeID
left join BaseDept d on d.DeptID=g.DeptID left join ParkCarType ct on ct.CarTypeID=g.CarTypeID
where g.PKID=@PKID and g.DataStatus=0 and p.PlateNo like @PlateNo and ifnull(e.FamilyAddr,'') like @FamilyAddr and ifnull(g.PKLot,'') like @PKLot
and (ifnull(e.EmployeeName,'') like @Emp or ifnull(e.MobilePhone,'') like @Emp) and (@CarTypeID='' or g.CarTypeID=@CarTypeID) and (@CarModelID='' or g.CarModelID=@CarModelID)
and (@DeptID='' or g.DeptID=@DeptID) and (@CarbitID='' or g.CarbitID=@CarbitID) and (@State not in (1,2) or g.State=@State-1)
and (@State<>3 or g.EndDate<now()) and (@State<>4 or g.EndDate>=now()) and (@RegbookType<0 or (ct.EnterRegManageBook=1 and ct.RegbookType=@RegbookType))
and (@LimitEnd is null or g.EndDate<@LimitEnd)";
            List<object> parameters = new List<object> { "PKID", condition.ParkingId, "PlateNo", Like(condition.PlateNumber), "FamilyAddr", Like(condition.HomeAddress),
                "PKLot", Like(condition.ParkingLot), "Emp", Like(condition.EmployeeNameOrMoblie), "CarTypeID", condition.CarTypeId ?? "",
                "CarModelID", condition.CarModelId ?? "", "DeptID", condition.DeptID ?? "", "CarbitID", condition.CarBitID ?? "", "State", condition.State,
                "RegbookType", condition.RegbookType, "LimitEnd", condition.LimitStart == null ? (DateTime?)null : condition.LimitStart.Value.Date.AddDays(1) };
            return EntitySql.Page<ParkGrantView>(@"g.GID,g.PlateID,p.PlateNo,p.Color,p.Balance,e.EmployeeName,e.MobilePhone,e.FamilyAddr,e.CertifNo,e.Remark,
d.DeptName,g.CarTypeID,g.CarModelID,g.GateID,g.PKLot,g.PKLotNum,g.CarbitID,g.BeginDate,g.EndDate,g.GrantTime,g.State,ct.BaseTypeID as BaseCarType", from,
                "g.ID desc", pageSize, currentPage, out totalcount, parameters);
        }

        /// <summary>The SQL like pattern for "contains the text" (empty text: anything).</summary>
        private static string Like(string text)
        {
            return "%" + (text ?? "") + "%";
        }

        public static ParkGrant QueryByGrantId(string gid)
        {
            return QueryGrants("GID=@GID", "GID", gid).FirstOrDefault();
        }

        /// <summary>The grants of a plate in a park.</summary>
        public static List<ParkGrant> GetParkGrantByPlateNumberID(string pkid, string plateId, out string msg)
        {
            msg = "";
            return QueryGrants("PKID=@PKID and PlateID=@PlateID", "PKID", pkid, "PlateID", plateId);
        }

        /// <summary>The grants sharing a lot (car bit group name) in a park.</summary>
        public static List<ParkGrant> GetCardgrantsByLot(string pkid, string lot, out string strError)
        {
            strError = "";
            return QueryGrants("PKID=@PKID and PKLot=@PKLot", "PKID", pkid, "PKLot", lot);
        }

        /// <summary>The latest grant (not deleted) of the plate (PlateID), or null; a failure is told in errormsg.</summary>
        public static ParkGrant GetCardgrant(string plateId, ref string errormsg)
        {
            return EntitySql.Try(() => QueryGrants("PlateID=@PlateID", "PlateID", plateId).LastOrDefault(), null, ref errormsg);
        }

        /// <summary>The latest grant of the plate number in the park, or null.</summary>
        public static ParkGrant QueryByParkingAndPlateNumber(string pkid, string plateNumber)
        {
            return QueryGrants("PKID=@PKID and PlateNo=@PlateNo", "PKID", pkid, "PlateNo", plateNumber).LastOrDefault();
        }

        /// <summary>The other grants on a car bit whose car type has the given base type.</summary>
        public static List<ParkGrant> QueryByParkingAndCarbitAndCarType(string pkid, string carbitId, BaseCarType baseType, string gid)
        {
            return QueryGrants("PKID=@PKID and CarbitID=@CarbitID and GID<>@GID and CarTypeID in (select CarTypeID from ParkCarType where BaseTypeID=@BaseTypeID)",
                "PKID", pkid, "CarbitID", carbitId, "GID", gid, "BaseTypeID", baseType);
        }

        /// <summary>The grants (not deleted) matching where, in the order they were added.</summary>
        private static List<ParkGrant> QueryGrants(string where, params object[] parameters)
        {
            return EntitySql.Query<ParkGrant>("select * from ParkGrant where DataStatus=0 and " + where + " order by ID", parameters);
        }

        #region 车位与车位组
        /// <summary>The grants (not deleted) on a car bit in a park; a failure is told in errormsg.</summary>
        public static List<ParkGrant> GetCardgrantsByCarbit(string pkid, string carbitId, ref string errormsg)
        {
            return EntitySql.Try(() => QueryGrants("PKID=@PKID and CarbitID=@CarbitID", "PKID", pkid, "CarbitID", carbitId), null, ref errormsg);
        }

        /// <summary>Saves every column of the grant by GID.</summary>
        public static void Update(ParkGrant grant)
        {
            EntitySql.Update(grant, "GID", GrantColumns);
        }

        /// <summary>Adds a car bit, refused when its number is taken in the park; a new RecordID is given when it has none.</summary>
        public static bool AddParkCarBit(ParkCarBit carbit, ref string err)
        {
            if (carbit.RecordID.IsEmpty()) carbit.RecordID = GuidGenerator.GetGuidString();
            if (!CheckCarBitNo(carbit, ref err)) return false;
            return EntitySql.Insert(carbit, "RecordID,PKID,CarBitNo,GroupID,Address,Remark,CarBitType,CarBitLocation") || Failed("添加车位失败", ref err);
        }

        /// <summary>Saves a car bit by RecordID, refused when another car bit of the park has its number.</summary>
        public static bool UpdateParkCarBit(ParkCarBit carbit, ref string err)
        {
            if (!CheckCarBitNo(carbit, ref err)) return false;
            return EntitySql.Update(carbit, "RecordID", "PKID,CarBitNo,GroupID,Address,Remark,CarBitType,CarBitLocation") || Failed("修改车位失败", ref err);
        }

        private static bool CheckCarBitNo(ParkCarBit carbit, ref string err)
        {
            if (EntitySql.Count("select count(1) from ParkCarBit where PKID=@PKID and CarBitNo=@CarBitNo and RecordID<>@RecordID",
                "PKID", carbit.PKID, "CarBitNo", carbit.CarBitNo, "RecordID", carbit.RecordID) == 0) return true;
            err = "车位号码" + carbit.CarBitNo + "已存在";
            return false;
        }

        private static bool Failed(string message, ref string err)
        {
            err = message;
            return false;
        }

        public static bool DeleteParkCarBit(string recordId)
        {
            return EntitySql.Execute("delete from ParkCarBit where RecordID=@RecordID", "RecordID", recordId) > 0;
        }

        public static ParkCarBit GetParkCarBitByRecordID(string recordId)
        {
            return EntitySql.QueryFirst<ParkCarBit>("select * from ParkCarBit where RecordID=@RecordID", "RecordID", recordId);
        }

        public static List<ParkCarBit> QueryCarBitByGroupID(string groupId)
        {
            return EntitySql.Query<ParkCarBit>("select * from ParkCarBit where GroupID=@GroupID order by CarBitNo", "GroupID", groupId);
        }

        /// <summary>
        /// One page of car bits: number containing CarBitNo, type and location when not negative;
        /// CanUserCarbit lists only the car bits in no group.
        /// </summary>
        public static List<ParkCarBit> QueryCarBitPage(ParkCarbitCondition condition, int pageSize, int currentPage, ref int recordCount)
        {
            string where = " where CarBitNo like @CarBitNo" + (condition.CarBitType >= 0 ? " and CarBitType=@CarBitType" : "")
                + (condition.BitLocation >= 0 ? " and CarBitLocation=@CarBitLocation" : "") + (condition.CanUserCarbit ? " and ifnull(GroupID,'')=''" : "");
            List<object> parameters = new List<object> { "CarBitNo", "%" + condition.CarBitNo + "%", "CarBitType", condition.CarBitType, "CarBitLocation", condition.BitLocation };
            return EntitySql.Page<ParkCarBit>("*", "from ParkCarBit" + where, "CarBitNo", pageSize, currentPage, out recordCount, parameters);
        }

        /// <summary>Adds a car bit group; a new RecordID is given when it has none.</summary>
        public static bool AddBitGroup(ParkCarBitGroup group)
        {
            if (group.RecordID.IsEmpty()) group.RecordID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(group, "RecordID,PKID,CarBitName,CarBitNum");
        }

        public static bool UpdateCarBitGroup(ParkCarBitGroup group)
        {
            return EntitySql.Update(group, "RecordID", "PKID,CarBitName,CarBitNum");
        }

        /// <summary>Marks the group deleted and takes its car bits out of it.</summary>
        public static bool DeleteCarBitGruop(string recordId)
        {
            return EntitySql.Execute(@"update ParkCarBit set GroupID='' where GroupID=@RecordID;
update ParkCarBitGroup set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RecordID=@RecordID", "RecordID", recordId) > 0;
        }

        /// <summary>The group of the park with this name, or null.</summary>
        public static ParkCarBitGroup GetParkCarBitGroup(string pkid, string carBitName)
        {
            return EntitySql.QueryFirst<ParkCarBitGroup>("select * from ParkCarBitGroup where PKID=@PKID and CarBitName=@CarBitName and DataStatus=0", "PKID", pkid, "CarBitName", carBitName);
        }

        public static ParkCarBitGroup GetParkCarBitGroupByRecordID(string recordId)
        {
            return EntitySql.QueryFirst<ParkCarBitGroup>("select * from ParkCarBitGroup where RecordID=@RecordID and DataStatus=0", "RecordID", recordId);
        }

        public static List<ParkCarBitGroup> QueryCarBitGroupByParkingId(string pkid)
        {
            return EntitySql.Query<ParkCarBitGroup>("select * from ParkCarBitGroup where PKID=@PKID and DataStatus=0 order by CarBitName", "PKID", pkid);
        }

        /// <summary>One page of the groups whose name contains carBitName.</summary>
        public static List<ParkCarBitGroup> QueryCarBitGroupPage(string carBitName, int pageSize, int currentPage, ref int recordCount)
        {
            return EntitySql.Page<ParkCarBitGroup>("*", "from ParkCarBitGroup where DataStatus=0 and CarBitName like @CarBitName", "CarBitName", pageSize, currentPage,
                out recordCount, new List<object> { "CarBitName", "%" + carBitName + "%" });
        }
        #endregion

        /// <summary>Deletes (marks deleted) a grant.</summary>
        public static bool CancelParkGrant(string gid)
        {
            return SetGrant("DataStatus=1", gid);
        }

        /// <summary>停用</summary>
        public static bool CarStopUse(string gid)
        {
            return SetGrant("State=" + (int)ParkGrantState.Stop, gid);
        }

        /// <summary>恢复</summary>
        public static bool CarAgainEnabledUse(string gid)
        {
            return SetGrant("State=" + (int)ParkGrantState.Normal, gid);
        }

        private static bool SetGrant(string set, string gid)
        {
            return EntitySql.Execute("update ParkGrant set " + set + ",HaveUpdate=1,LastUpdateTime=now() where GID=@GID", "GID", gid) > 0;
        }

        /// <summary>Sets the end date of each grant (by GID); true when every grant was found.</summary>
        public static bool UpdateEndTime(List<ParkGrant> grants)
        {
            try
            {
                bool all = true;
                foreach (ParkGrant grant in grants)
                {
                    all &= EntitySql.Execute("update ParkGrant set EndDate=@EndDate,HaveUpdate=1,LastUpdateTime=now() where GID=@GID", "GID", grant.GID, "EndDate", grant.EndDate) > 0;
                }
                return all;
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error("修改车辆有效期失败", ex);
                return false;
            }
        }

        /// <summary>Gives every grant of a car type the gate list (comma separated; empty means all gates).</summary>
        public static bool ModifyGatePurviews(string carTypeId, string gateIds)
        {
            try
            {
                EntitySql.Execute("update ParkGrant set GateID=@GateID,HaveUpdate=1,LastUpdateTime=now() where CarTypeID=@CarTypeID and DataStatus=0",
                    "CarTypeID", carTypeId, "GateID", gateIds);
                return true;
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error("批量设置通道权限失败", ex);
                return false;
            }
        }

        /// <summary>
        /// A stored-value car (car type of base type Value) gets payMoney added to its plate balance
        /// (negative: a refund); any other car gets the validity startDate..endDate, and so does
        /// every grant on its car bit. Either way a paid cash order is written for the operator.
        /// </summary>
        public static bool RenewalsOrRecharge(string gid, int renewalMonth, decimal payMoney, string operatorId, DateTime startDate, DateTime endDate, string remark)
        {
            try
            {
                ParkGrant grant = QueryByGrantId(gid);
                if (grant == null) return false;
                EmployeePlate plate = EmployeePlateServices.Query(grant.PlateID) ?? new EmployeePlate();
                ParkCarType carType = EntitySql.QueryFirst<ParkCarType>("select * from ParkCarType where CarTypeID=@CarTypeID", "CarTypeID", grant.CarTypeID) ?? new ParkCarType();
                ParkOrder order = new ParkOrder { TagID = gid, PKID = grant.PKID, PKLot = grant.PKLot, CarTypeID = grant.CarTypeID, CarTypeName = carType.CarTypeName,
                    EmployeeName = plate.EmployeeName, UserID = operatorId, Amount = payMoney, PayAmount = payMoney, PayWay = OrderPayWay.PayCash,
                    OrderSource = OrderSource.人工录入, Status = (int)OrderStatus.PayCompleted, OrderTime = DateTime.Now, PayTime = DateTime.Now, Remark = remark };
                if (carType.BaseTypeID == BaseCarType.Value)
                {
                    if (EntitySql.Execute("update EmployeePlate set Balance=Balance+@PayMoney,HaveUpdate=1,LastUpdateTime=now() where PlateID=@PlateID",
                        "PlateID", grant.PlateID, "PayMoney", payMoney) == 0) return false;
                    order.OrderType = OrderType.StoredCardRecharge;
                    order.OldMoney = plate.Balance;
                    order.NewMoney = plate.Balance + payMoney;
                }
                else
                {
                    EntitySql.Execute(@"update ParkGrant set BeginDate=@BeginDate,EndDate=@EndDate,HaveUpdate=1,LastUpdateTime=now()
where GID=@GID or (PKID=@PKID and CarbitID=@CarbitID and @CarbitID<>'' and DataStatus=0)",
                        "GID", gid, "PKID", grant.PKID, "CarbitID", grant.CarbitID ?? "", "BeginDate", startDate, "EndDate", endDate);
                    order.OrderType = OrderType.MonthCardExtend;
                    order.RenewalMonth = renewalMonth;
                    order.NewUserBegin = startDate;
                    order.NewUsefulDate = endDate;
                }
                string errMsg = "";
                return ParkOrderServices.AddOrder(order, grant.PlateNo, ref errMsg) != null;
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error("续期或充值失败", ex);
                return false;
            }
        }
    }
}
