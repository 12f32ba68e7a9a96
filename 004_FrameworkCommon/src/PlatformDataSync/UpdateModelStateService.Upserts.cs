/*
 * Writes records downloaded by platform sync into the local tables. Each public Update method
 * names an entity type and its sync key, then hands the list to the generic Upsert. Upsert
 * reflects over the type, reads the table's column names once, and builds one update and one
 * insert statement. It then checks each record's key against the table and runs the matching
 * statement on the same connection. Any exception is logged and rethrown, and records written
 * earlier in the batch stay written, since no transaction is opened here.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Door;
using Common.Entities.Parking;
using Common.Entities.WX;

namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {
        #region 下载数据写入本地（按同步键更新或新增）
        /// <summary>
        /// The key string must be a property name of T with matching case, because GetProperty is
        /// case-sensitive, so "RecordId" and "RecordID" are different keys; it must also be a
        /// column of the table named after T.
        /// </summary>
        public List<UploadResult> UpdateBaseCompany(List<BaseCompany> listmodel) { return Upsert(listmodel, "CPID"); }
        public List<UploadResult> UpdateBaseDept(List<BaseDept> listmodel) { return Upsert(listmodel, "DeptID"); }
        public List<UploadResult> UpdateBaseEmployee(List<BaseEmployee> listmodel) { return Upsert(listmodel, "EmployeeID"); }
        public List<UploadResult> UpdateBaseParkinfo(List<BaseParkinfo> listmodel) { return Upsert(listmodel, "PKID"); }
        public List<UploadResult> UpdateBasePassRemark(List<BasePassRemark> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateBaseVillage(List<BaseVillage> listmodel) { return Upsert(listmodel, "VID"); }
        public List<UploadResult> UpdateEmployeePlate(List<EmployeePlate> listmodel) { return Upsert(listmodel, "PlateID"); }

        public List<UploadResult> UpdateDmDevParam(List<DmDevParam> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateDmPeriod(List<DmPeriod> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateDmTempLmt3(List<DmTempLmt3> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateDoorArea(List<DoorArea> listmodel) { return Upsert(listmodel, "AreaID"); }
        public List<UploadResult> UpdateDoorDevGrant(List<DoorDevGrant> listmodel) { return Upsert(listmodel, "GrantID"); }
        public List<UploadResult> UpdateDoorDevice(List<DoorDevice> listmodel) { return Upsert(listmodel, "DeviceID"); }
        public List<UploadResult> UpdateDoorDeviceParam(List<DoorDeviceParam> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateDoorEmployee(List<DoorEmployee> listmodel) { return Upsert(listmodel, "EmpID"); }
        public List<UploadResult> UpdateDoorEmployeeFollow(List<DoorEmployeeFollow> listmodel) { return Upsert(listmodel, "RecordId"); }
        public List<UploadResult> UpdateDoorEmployeePhoto(List<DoorEmployeePhoto> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateDoorEvent(List<DoorEvent> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateDoorGate(List<DoorGate> listmodel) { return Upsert(listmodel, "RecordId"); }
        public List<UploadResult> UpdateDoorTimePeriod(List<DoorTimePeriod> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateDoorVisitorInfoPhoto(List<VisitorInfoPhoto> listmodel) { return Upsert(listmodel, "RecordID"); }

        public List<UploadResult> UpdateParkArea(List<ParkArea> listmodel) { return Upsert(listmodel, "AreaID"); }
        public List<UploadResult> UpdateParkAreaFeeRuleEX(List<ParkAreaFeeRuleEX> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkBox(List<ParkBox> listmodel) { return Upsert(listmodel, "BoxID"); }
        public List<UploadResult> UpdateParkCarModel(List<ParkCarModel> listmodel) { return Upsert(listmodel, "CarModelID"); }
        public List<UploadResult> UpdateParkCarType(List<ParkCarType> listmodel) { return Upsert(listmodel, "CarTypeID"); }
        public List<UploadResult> UpdateParkCarTypeFeeRuleEX(List<ParkCarTypeFeeRuleEX> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkCardSuspendPlan(List<ParkCardSuspendPlan> listmodel) { return Upsert(listmodel, "RecordId"); }
        public List<UploadResult> UpdateParkDerateQRcode(List<ParkDerateQRcode> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkDevice(List<ParkDevice> listmodel) { return Upsert(listmodel, "DeviceID"); }
        public List<UploadResult> UpdateParkDeviceParam(List<ParkDeviceParam> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkFeeRule(List<ParkFeeRule> listmodel) { return Upsert(listmodel, "FeeRuleID"); }
        public List<UploadResult> UpdateParkFeeRuleDetail(List<ParkFeeRuleDetail> listmodel) { return Upsert(listmodel, "RuleDetailID"); }
        public List<UploadResult> UpdateParkFeeRuleEXSubTimePeriod(List<ParkFeeRuleEXSubTimePeriod> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkFeeRuleEXTimePeriod(List<ParkFeeRuleEXTimePeriod> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkGate(List<ParkGate> listmodel) { return Upsert(listmodel, "GateID"); }
        public List<UploadResult> UpdateParkGrant(List<ParkGrant> listmodel) { return Upsert(listmodel, "GID"); }
        public List<UploadResult> UpdateParkHolidayDate(List<ParkHolidayDate> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkIORecord(List<ParkIORecord> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkOrder(List<ParkOrder> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkPlateExpand(List<ParkPlateExpand> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkReserveBit(List<ParkReserveBit> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkSeller(List<ParkSeller> listmodel) { return Upsert(listmodel, "SellerID"); }
        public List<UploadResult> UpdateParkShare(List<ParkShare> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkVisitor(List<ParkVisitor> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateParkorderExpand(List<ParkorderExpand> listmodel) { return Upsert(listmodel, "RecordID"); }

        public List<UploadResult> UpdateSysRoleAuthorize(List<SysRoleAuthorize> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateSysRoles(List<SysRoles> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateSysScope(List<SysScope> listmodel) { return Upsert(listmodel, "ASID"); }
        public List<UploadResult> UpdateSysScopeAuthorize(List<SysScopeAuthorize> listmodel) { return Upsert(listmodel, "ASDID"); }
        public List<UploadResult> UpdateSysUser(List<SysUser> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateSysUserRolesMapping(List<SysUserRolesMapping> listmodel) { return Upsert(listmodel, "RecordID"); }
        public List<UploadResult> UpdateSysUserScopeMapping(List<SysUserScopeMapping> listmodel) { return Upsert(listmodel, "RecordID"); }

        public List<UploadResult> UpdateVisitorDevGrant(List<VisitorDevGrant> listmodel) { return Upsert(listmodel, "GrantID"); }
        public List<UploadResult> UpdateVisitorInfo(List<VisitorInfo> listmodel) { return Upsert(listmodel, "RecordID"); }

        /// <summary>
        /// Stores downloaded records in the table named after T, as the methods above do by hand:
        /// the row with the same sync key is updated, otherwise a row is inserted. Every simple
        /// property of T that is a column of the table is written, except the local auto-increment
        /// ID; DateTime.MinValue is written as NULL and LastUpdateTime takes the local time of the
        /// save. Returns the records whose statement changed a row.
        /// </summary>
        private List<UploadResult> Upsert<T>(List<T> listmodel, string key)
        {
            List<UploadResult> listresult = new List<UploadResult>();
            // An empty batch returns an empty list without opening a connection or touching the
            // table.
            if (listmodel.Count == 0)
            {
                return listresult;
            }
            // The table is named after the class, so a List<BaseCompany> is written to table
            // BaseCompany.
            string table = typeof(T).Name;
            PropertyInfo keyPro = typeof(T).GetProperty(key);
            // idPro is null when T has no ID property, and every result then reports ID 0.
            PropertyInfo idPro = typeof(T).GetProperty("ID");
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    // The table's columns, read once per batch, so that properties the table lacks
                    // (display-only members) are left out.
                    HashSet<string> columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    db.ClearParameters();
                    // "limit 0" returns no rows but still carries the column metadata; a table
                    // that does not exist throws here and goes to the catch below.
                    using (DbDataReader dr = db.ExecuteReader("select * from " + table + " limit 0"))
                    {
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            columns.Add(dr.GetName(i));
                        }
                    }
                    // Columns are matched case-insensitively through the HashSet comparer. ID is
                    // left out so the local auto-increment value is kept, and the key is left out
                    // because both statements place it themselves. Members of non-simple types,
                    // such as nested objects and lists, are skipped by IsSimpleType.
                    List<PropertyInfo> pros = typeof(T).GetProperties().Where(p => p.CanRead && columns.Contains(p.Name) && p.Name != "ID"
                        && p.Name != key && IsSimpleType(p.PropertyType)).ToList();
                    // For example, with properties Name and LastUpdateTime and key CPID, this
                    // gives "update BaseCompany set Name=@Name,LastUpdateTime=@LastUpdateTime
                    // where CPID=@CPID". The insert on the next line gives "insert into
                    // BaseCompany(CPID,Name,LastUpdateTime) values(@CPID,@Name,@LastUpdateTime)".
                    string updateSql = string.Format("update {0} set {1} where {2}=@{2}", table, string.Join(",", pros.Select(p => p.Name + "=@" + p.Name)), key);
                    string insertSql = string.Format("insert into {0}({2},{1}) values(@{2},{3})", table, string.Join(",", pros.Select(p => p.Name)), key,
                        string.Join(",", pros.Select(p => "@" + p.Name)));

                    foreach (T model in listmodel)
                    {
                        // The key is read per record, and each record costs two round trips: the
                        // existence query and then the write.
                        object keyValue = keyPro.GetValue(model, null);
                        db.ClearParameters();
                        db.AddParameter(key, keyValue);
                        bool exist;
                        using (DbDataReader dr = db.ExecuteReader("select ID from " + table + " where " + key + "=@" + key))
                        {
                            // exist is true when at least one row has this key; the update then
                            // changes every row with that key.
                            exist = dr.Read();
                            dr.Close();
                        }
                        // The existence query's parameters are discarded and the key is added
                        // again, so the write gets the key plus exactly one parameter per column
                        // named in the statement.
                        db.ClearParameters();
                        db.AddParameter(key, keyValue);
                        foreach (PropertyInfo p in pros)
                        {
                            object value = p.GetValue(model, null);
                            // LastUpdateTime always takes the local save time, replacing whatever
                            // value was downloaded.
                            if (p.Name == "LastUpdateTime")
                            {
                                value = DateTime.Now;
                            }
                            else if (value is DateTime && (DateTime)value == DateTime.MinValue)
                            {
                                // DateTime.MinValue is treated as "no date" and stored as NULL,
                                // just as a null value becomes DBNull on the next add.
                                value = DBNull.Value;
                            }
                            db.AddParameter(p.Name, value ?? DBNull.Value);
                        }
                        // A record whose statement reports no affected rows is left out of the
                        // result list, so callers only see records counted as written.
                        if (db.ExecuteNonQuery(exist ? updateSql : insertSql) > 0)
                        {
                            // RecordID is the key value as text. ID comes from the downloaded
                            // model's own ID property, not from the local row, and Convert.ToInt64
                            // turns a null there into 0.
                            listresult.Add(new UploadResult { RecordID = Convert.ToString(keyValue), ID = idPro == null ? 0 : Convert.ToInt64(idPro.GetValue(model, null)) });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The message names the method in the form Update{table}(). throw without an
                // argument keeps the original stack trace for the caller.
                logger.Fatal("上传下载信息异常：Update" + table + "()" + e.Message + "\r\n");
                throw;
            }
            return listresult;
        }

        private static bool IsSimpleType(Type type)
        {
            // Nullable wrappers are unwrapped first, so int? and DateTime? count as simple
            // whenever int and DateTime do.
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Types outside this list, such as Guid, TimeSpan or byte[], are never written, even
            // when the table has a column of the same name.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }
        #endregion
    }
}
