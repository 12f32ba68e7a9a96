/*
 * Calls the parking services the way the vehicle, department, family-car and blacklist screens do,
 * then checks what those services read back from the test database. Tests that save vehicles first
 * add a car type, because Vehicle needs the CarTypeID that the saved type carries. Vehicle then
 * saves owner, plate and grant in one call. Grants, orders and most listings are filtered by the
 * instance's pkid, so a test sees only its own records. Plate lookups, the department list and
 * dock settings take no park. For that reason plates and department names are randomised, and the
 * fee test clears every dock setting of its type before it starts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.Condition;
using Common.Entities.Enum;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Services;
using Common.Services.Park;
using Common.Services.Statistics;
using Common.Utilities;
using Framework.Utils.Helpers;
using Newtonsoft.Json.Linq;
using Platform;
using ParkSettingManage.Task;
using Xunit;

namespace ParkSetting.Tests
{
    /// <summary>
    /// Registered vehicles, renewals, departments, family cars and the blacklist, through
    /// the service calls their screens make. Each test works in a park of its own (a fresh PKID).
    /// </summary>
    public class VehicleTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own park id and the
        /// park-filtered queries see only that test's records.
        /// </summary>
        private readonly string pkid = NewId();

        private static string NewId() { return Guid.NewGuid().ToString("N"); }

        /// <summary>
        /// A plate is a fixed first character plus six upper-cased hex digits. It is random because
        /// plates are looked up without a park and must not clash across tests or runs.
        /// </summary>
        private static string NewPlate() { return "测" + NewId().Substring(0, 6).ToUpper(); }

        /// <summary>
        /// Saves a car type in this test's park, named after the base type. Grants and filters
        /// later refer to the CarTypeID on the returned object.
        /// </summary>
        private ParkCarType CarType(BaseCarType baseType)
        {
            var type = new ParkCarType { PKID = pkid, CarTypeName = baseType.ToString(), BaseTypeID = baseType, Amount = 300 };
            Assert.True(ParkCarTypeServices.Add(type));
            return type;
        }

        /// <summary>Saves owner, plate and grant as CarInfoEditWin does (a new owner each time).</summary>
        private static ParkGrant Vehicle(string pkid, string plateNo, ParkCarType type, string lot = "", string carbit = "", string deptId = "", string name = "张三")
        {
            // Every call creates a new owner with the same phone number; the family-car test finds
            // owners by a prefix of that number.
            var employee = new BaseEmployee { EmployeeName = name, MobilePhone = "13800138000", FamilyAddr = "一号楼", DeptID = deptId, RegTime = DateTime.Now };
            // Validity runs from today for ten days, and later tests compare against that end date
            // or move it.
            var grant = new ParkGrant { PKID = pkid, CarTypeID = type.CarTypeID, PKLot = lot, PKLotNum = 1, CarbitID = carbit, DeptID = deptId,
                BeginDate = DateTime.Today, EndDate = DateTime.Today.AddDays(10) };
            // Callers read GID and PlateID from the grant after this call, so Add fills them in.
            Assert.True(ParkGrantServices.Add(employee, new EmployeePlate { PlateNo = plateNo }, grant));
            return grant;
        }

        private static List<ParkGrantView> Page(ParkGrantCondition condition)
        {
            int total = 0;
            // Returns only the first page of up to 50 rows; the total count is thrown away.
            return ParkGrantServices.QueryPage(condition, 50, 1, ref total);
        }

        /// <summary>
        /// Reads the orders whose TagID matches. The renewal tests pass a grant's GID because their
        /// orders are tagged with it.
        /// </summary>
        private static List<ParkOrder> OrdersOf(string tagId)
        {
            var orders = new List<ParkOrder>();
            using (DbOperator db = ConnectionManager.CreateReadConnection())
            {
                db.AddParameter("TagID", tagId);
                using (var dr = db.ExecuteReader("select * from ParkOrder where TagID=@TagID"))
                {
                    while (dr.Read()) orders.Add(DataReaderToModel<ParkOrder>.ToModel(dr));
                }
            }
            return orders;
        }

        // A vehicle with a second plate on its lot (CarInfoEditWin.SaveCarbitgrantList clones
        // owner and grant for it) is paged back with both plates, the owner and the department; the
        // checks of CarInfoEditWin/AddPlateWin: a plate with a grant in the park is taken, and once
        // the grant is cancelled its plate record is deleted so the number can be registered again.
        [Fact]
        public void VehicleWithTwoPlatesIsPagedBack()
        {
            string lot = "A区" + NewId().Substring(0, 4), plate1 = NewPlate(), plate2 = NewPlate();
            var dept = new BaseDept { DeptName = "保卫科", DeptNo = "01" };
            Assert.True(BaseDeptServices.Add(dept));
            ParkCarType month = CarType(BaseCarType.Month);
            ParkGrant first = Vehicle(pkid, plate1, month, lot, deptId: dept.DeptID, name: "李四");
            // Loads the owner that Vehicle saved, found through the plate record, so it can be
            // reused for the second plate.
            var employee = BaseEmployeeServices.QueryByEmployeeId(EmployeePlateServices.Query(first.PlateID).EmployeeID);
            var second = new ParkGrant();
            // The clone carries over park, type, lot, department and dates. Clearing the grant and
            // owner ids makes Add save both as new records.
            CloneUtil.Clone(second, first);
            second.GID = "";
            employee.EmployeeID = "";
            Assert.True(ParkGrantServices.Add(employee, new EmployeePlate { PlateNo = plate2 }, second));

            int total = 0;
            // With one row per page, page 2 of the two grants holds the first plate, and State 0
            // still counts both grants.
            var rows = ParkGrantServices.QueryPage(new ParkGrantCondition { ParkingId = pkid, State = 0, RegbookType = -1 }, 1, 2, ref total);
            Assert.Equal(2, total);
            Assert.Equal(plate1, Assert.Single(rows).PlateNo);
            // All the filters together, with the plate given without its first character, match
            // only the second grant.
            ParkGrantView view = Page(new ParkGrantCondition { ParkingId = pkid, PlateNumber = plate2.Substring(1), EmployeeNameOrMoblie = "李四",
                ParkingLot = lot, DeptID = dept.DeptID, CarTypeId = month.CarTypeID, RegbookType = -1 }).Single();
            Assert.Equal(second.GID, view.GID);
            Assert.Equal("保卫科", view.DeptName);
            Assert.Equal(BaseCarType.Month, view.BaseCarType);
            Assert.Equal(DateTime.Today.AddDays(10), view.EndDate);
            // Both plates on the lot come back in the order they were added.
            Assert.Equal(new[] { plate1, plate2 }, ParkGrantServices.GetCardgrantsByLot(pkid, lot, out _).Select(g => g.PlateNo));

            string error = "";
            // The plate lookup takes no park, so it finds the record that Vehicle saved.
            Assert.Equal(first.PlateID, EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(plate1, ref error).PlateID);
            Assert.NotEmpty(ParkGrantServices.GetParkGrantByPlateNumberID(pkid, first.PlateID, out _));
            // The same plate has no grant in an unknown park.
            Assert.Empty(ParkGrantServices.GetParkGrantByPlateNumberID(NewId(), first.PlateID, out _));
            Assert.True(ParkGrantServices.CancelParkGrant(first.GID));
            // Once the first grant is cancelled, only the second one is listed and the first plate
            // has no grant left in this park.
            Assert.Equal(second.GID, Page(new ParkGrantCondition { ParkingId = pkid, RegbookType = -1 }).Single().GID);
            Assert.Empty(ParkGrantServices.GetParkGrantByPlateNumberID(pkid, first.PlateID, out _));
            EmployeePlateServices.Delete(first.PlateID);
            // With the plate record deleted, the lookup returns null and leaves error empty.
            Assert.Null(EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(plate1, ref error));
            Assert.Equal("", error);
        }

        /// <summary>
        /// Property names match the keys of the titles list, which maps each property to the column
        /// heading written to the sheet and read back from it.
        /// </summary>
        private class ImportRow
        {
            public string Name { get; set; }
            public string Phone { get; set; }
            public string Plate { get; set; }
            public DateTime Begin { get; set; }
            public DateTime End { get; set; }
            public string Dept { get; set; }
        }

        // The vehicle export writes an Excel file; its rows, read as CarImportWin reads them,
        // become owner, plate and grant; a row without a plate is refused and a plate already
        // registered is reused.
        [Fact]
        public void ImportedExcelRowsBecomeVehicles()
        {
            string plate1 = NewPlate(), plate2 = NewPlate();
            var dept = new BaseDept { DeptName = "财务部" + NewId().Substring(0, 4), DeptNo = "02" };
            Assert.True(BaseDeptServices.Add(dept));
            ParkCarType month = CarType(BaseCarType.Month);
            // Registered in another park, so this plate record already exists when the import
            // reaches it.
            ParkGrant existing = Vehicle(NewId(), plate2, month);
            string path = Path.Combine(Path.GetTempPath(), NewId() + ".xls");
            var titles = new Dictionary<string, string> { { "Name", "车主姓名" }, { "Phone", "车主电话" }, { "Plate", "车牌号" },
                { "Begin", "有效开始日期" }, { "End", "有效结束日期" }, { "Dept", "部门" } }.ToList();
            var rows = new List<ImportRow> {
                new ImportRow { Name = "王五", Phone = "13900000001", Plate = plate1, Begin = new DateTime(2025, 1, 1), End = new DateTime(2025, 12, 31), Dept = dept.DeptName },
                new ImportRow { Name = "赵六", Phone = "13900000002", Plate = "", Begin = new DateTime(2025, 1, 1), End = new DateTime(2025, 12, 31) },
                new ImportRow { Name = "孙七", Phone = "13900000003", Plate = plate2, Begin = new DateTime(2025, 2, 1), End = new DateTime(2025, 3, 1) } };
            // Writes all three rows under the headings in titles, including the row with an empty
            // plate.
            Assert.True(ExcelHelperEx.ExportToExcel(rows, titles, "", path));

            // Reads sheet 0 by heading. The two listed columns are the date columns, which the
            // loop casts to DateTime.
            DataTable table = ExcelHelperEx.ImportFromExcelFirst(path, 0, new List<string> { "有效开始日期", "有效结束日期" });
            File.Delete(path);
            Assert.Equal(3, table.Rows.Count);
            var depts = BaseDeptServices.QueryDeptAll();
            int saved = 0;
            // the sheet imported twice: the second pass updates the same vehicles
            foreach (DataRow dr in table.Rows.Cast<DataRow>().Concat(table.Rows.Cast<DataRow>()))
            {
                // Six rows come through in all, and the empty-plate row is skipped in each pass.
                string plateNo = dr["车牌号"].ToString().ToPlateNo().Trim(), error = "";
                if (plateNo.IsEmpty()) continue;
                // Every row gets a fresh owner id, so each saved grant carries a new owner.
                var employee = new BaseEmployee { EmployeeID = GuidGenerator.GetGuidString(), EmployeeName = dr["车主姓名"].ToString(), MobilePhone = dr["车主电话"].ToString(),
                    RegTime = DateTime.Now, EmployeeType = EmployeeType.Car };
                // An existing plate record is reused: plate2's comes from the other park, and in
                // the second pass plate1's comes from the first pass.
                EmployeePlate plate = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(plateNo, ref error)
                    ?? new EmployeePlate { PlateID = GuidGenerator.GetGuidString(), PlateNo = plateNo };
                // The department is matched by its name in the row; a name that matches no
                // department gives a null DeptID.
                var grant = new ParkGrant { PKID = pkid, PlateID = plate.PlateID, PlateNo = plate.PlateNo, CarTypeID = month.CarTypeID,
                    DeptID = depts.Where(d => d.DeptName == dr["部门"].ToString()).Select(d => d.DeptID).FirstOrDefault(),
                    BeginDate = (DateTime)dr["有效开始日期"], EndDate = (DateTime)dr["有效结束日期"] };
                Assert.True(ParkGrantServices.Add(employee, plate, grant));
                saved++;
            }

            // Three rows twice, less the two empty-plate rows, gives 4 saves.
            Assert.Equal(4, saved);
            var views = Page(new ParkGrantCondition { ParkingId = pkid, RegbookType = -1 });
            // Four saves leave only two grants, listed with plate2 first.
            Assert.Equal(new[] { plate2, plate1 }, views.Select(v => v.PlateNo));
            Assert.Equal(new DateTime(2025, 12, 31), views[1].EndDate);
            Assert.Equal(dept.DeptName, views[1].DeptName);
            // plate2's grant uses the plate record from the other park and the owner name from the
            // sheet.
            Assert.Equal(existing.PlateID, views[0].PlateID);
            Assert.Equal("孙七", views[0].EmployeeName);
        }

        // A one-month renewal moves the validity of the grant and of the grant sharing its car
        // bit, and writes a paid month-extension order; the temp fee settled in MonthChargeWin is
        // added once and then modified by its number.
        [Fact]
        public void MonthlyRenewalMovesValidityAndWritesOrder()
        {
            // The shared car bit id is what links the grant and its sharer.
            string carbit = NewId(), user = NewId();
            ParkCarType month = CarType(BaseCarType.Month);
            ParkGrant grant = Vehicle(pkid, NewPlate(), month, carbit: carbit);
            ParkGrant sharer = Vehicle(pkid, NewPlate(), month, carbit: carbit);
            ParkGrant other = Vehicle(pkid, NewPlate(), month);
            // The end is the last second of the day one month on: today at midnight, plus one
            // month and one day, less one second.
            DateTime start = DateTime.Today, end = DateTime.Today.AddMonths(1).AddDays(1).AddSeconds(-1);

            // The arguments are grant, months, amount, operator, new start and end, and remark.
            Assert.True(ParkGrantServices.RenewalsOrRecharge(grant.GID, 1, 300m, user, start, end, "续一个月"));
            Assert.Equal(end, ParkGrantServices.QueryByGrantId(grant.GID).EndDate);
            Assert.Equal(end, ParkGrantServices.QueryByGrantId(sharer.GID).EndDate);
            Assert.Equal(other.EndDate, ParkGrantServices.QueryByGrantId(other.GID).EndDate);
            // Exactly one order is written, tagged with the grant's GID.
            ParkOrder order = Assert.Single(OrdersOf(grant.GID));
            Assert.Equal(OrderType.MonthCardExtend, order.OrderType);
            Assert.Equal((int)OrderStatus.PayCompleted, order.Status);
            Assert.Equal(new object[] { 1, 300m, 300m, user, grant.PlateNo, pkid, end, "续一个月", 1 },
                new object[] { order.RenewalMonth, order.Amount, order.PayAmount, order.UserID, order.PlateNumber, order.PKID, order.NewUsefulDate, order.Remark, order.HaveUpdate });
            // An unknown grant id is refused.
            Assert.False(ParkGrantServices.RenewalsOrRecharge(NewId(), 1, 300m, user, start, end, ""));

            string msg = "";
            var temp = new ParkOrder { OrderNo = NewId(), TagID = NewId(), PKID = pkid, Amount = 8, Status = (int)OrderStatus.PayCompleted, OrderType = OrderType.Temporary };
            Assert.Null(ParkOrderServices.QueryByOrderNo(temp.OrderNo));
            // AddOrder hands back the same instance, and the plate number passed to it ends up in
            // PlateNumber.
            Assert.Same(temp, ParkOrderServices.AddOrder(temp, "临A12345", ref msg));
            temp.Amount = 10;
            // The changed amount is saved over the stored order; an order with an unknown RecordID
            // is refused with a message.
            Assert.True(ParkOrderServices.ModifyOrder(temp, ref msg));
            ParkOrder saved = ParkOrderServices.QueryByOrderNo(temp.OrderNo);
            Assert.Equal(new object[] { 10m, "临A12345", temp.RecordID }, new object[] { saved.Amount, saved.PlateNumber, saved.RecordID });
            Assert.False(ParkOrderServices.ModifyOrder(new ParkOrder { RecordID = NewId() }, ref msg));
            Assert.NotEqual("", msg);
        }

        // A stored-value top-up adds to the plate balance, a refund takes from it, each with a
        // recharge order holding the balances before and after.
        [Fact]
        public void StoredValueTopUpAndRefundChangeTheBalance()
        {
            // With 0 months, 100 tops the balance up and -30 takes it back down: 0 + 100 = 100,
            // then 100 - 30 = 70.
            ParkGrant grant = Vehicle(pkid, NewPlate(), CarType(BaseCarType.Value));
            DateTime end = grant.EndDate;
            Assert.True(ParkGrantServices.RenewalsOrRecharge(grant.GID, 0, 100m, NewId(), DateTime.Now, DateTime.Now.AddYears(1), ""));
            Assert.True(ParkGrantServices.RenewalsOrRecharge(grant.GID, 0, -30m, NewId(), DateTime.Now, DateTime.Now.AddYears(1), ""));
            Assert.Equal(70m, EmployeePlateServices.Query(grant.PlateID).Balance);
            // The start and end dates passed in leave the grant's end date unchanged.
            Assert.Equal(end, ParkGrantServices.QueryByGrantId(grant.GID).EndDate);
            var orders = OrdersOf(grant.GID).OrderBy(o => o.ID).ToList();
            Assert.All(orders, o => Assert.Equal(OrderType.StoredCardRecharge, o.OrderType));
            // Read in ID order, the old and new balances of each order are 0 to 100, then 100 to
            // 70.
            Assert.Equal(new[] { 0m, 100m, 100m, 70m }, orders.SelectMany(o => new[] { o.OldMoney, o.NewMoney }));
            Assert.Equal(70m, Page(new ParkGrantCondition { ParkingId = pkid, RegbookType = -1 }).Single().Balance);
        }

        // The batch and the custom renewal set end dates; the batch also reaches the
        // monthly grants on the same car bit (not temporary ones); an unknown grant fails the batch.
        [Fact]
        public void BatchEndDateChangeReachesTheCarBitSharers()
        {
            string carbit = NewId();
            ParkCarType month = CarType(BaseCarType.Month), temp = CarType(BaseCarType.Temporary);
            ParkGrant grant = Vehicle(pkid, NewPlate(), month, carbit: carbit);
            ParkGrant sharer = Vehicle(pkid, NewPlate(), month, carbit: carbit);
            ParkGrant tempSharer = Vehicle(pkid, NewPlate(), temp, carbit: carbit);
            DateTime end = new DateTime(2030, 6, 30);

            // The last argument leaves out the grant itself, and the temporary sharer is not a
            // month grant, so only the monthly sharer comes back.
            var list = ParkGrantServices.QueryByParkingAndCarbitAndCarType(pkid, carbit, BaseCarType.Month, grant.GID);
            Assert.Equal(sharer.GID, Assert.Single(list).GID);
            // The batch holds the sharer and the grant itself, both set to the same end date.
            var batch = list.Select(g => new ParkGrant { GID = g.GID, EndDate = end }).Concat(new[] { new ParkGrant { GID = grant.GID, EndDate = end } }).ToList();
            Assert.True(ParkGrantServices.UpdateEndTime(batch));
            // The temporary sharer keeps its original end date.
            Assert.Equal(new[] { end, end, tempSharer.EndDate }, new[] { grant, sharer, tempSharer }.Select(g => ParkGrantServices.QueryByGrantId(g.GID).EndDate));
            Assert.False(ParkGrantServices.UpdateEndTime(new List<ParkGrant> { new ParkGrant { GID = NewId(), EndDate = end } }));
        }

        // Stopping and re-enabling a vehicle, seen through the status filter of the
        // list (1 normal, 2 stopped, 3 expired, 4 not expired) and the end-date filter.
        [Fact]
        public void StopAndReEnableShowInTheStatusFilter()
        {
            ParkCarType month = CarType(BaseCarType.Month);
            ParkGrant grant = Vehicle(pkid, NewPlate(), month);
            ParkGrant expired = Vehicle(pkid, NewPlate(), month);
            // Moves one grant's end date to yesterday so that it counts as expired.
            Assert.True(ParkGrantServices.UpdateEndTime(new List<ParkGrant> { new ParkGrant { GID = expired.GID, EndDate = DateTime.Today.AddDays(-1) } }));
            // Returns the GIDs that this park's list gives for one status code.
            Func<int, string[]> byState = state => Page(new ParkGrantCondition { ParkingId = pkid, State = state, RegbookType = -1 }).Select(v => v.GID).ToArray();

            Assert.True(ParkGrantServices.CarStopUse(grant.GID));
            Assert.Equal(ParkGrantState.Stop, ParkGrantServices.QueryByGrantId(grant.GID).State);
            // The stopped grant also counts as not expired, and the expired grant still counts as
            // normal, so these status codes overlap.
            Assert.Equal(new[] { grant.GID }, byState(2));
            Assert.Equal(new[] { expired.GID }, byState(1));
            Assert.Equal(new[] { expired.GID }, byState(3));
            Assert.Equal(new[] { grant.GID }, byState(4));
            // With LimitStart set to now, only the grant whose end date has already passed comes
            // back.
            Assert.Equal(new[] { expired.GID }, Page(new ParkGrantCondition { ParkingId = pkid, RegbookType = -1, LimitStart = DateTime.Now }).Select(v => v.GID));

            Assert.True(ParkGrantServices.CarAgainEnabledUse(grant.GID));
            // Both grants are normal again. Ordering by the bool puts the re-enabled grant last,
            // so the check does not depend on the list's own order.
            Assert.Equal(new[] { expired.GID, grant.GID }, byState(1).OrderBy(g => g == grant.GID));
            Assert.False(ParkGrantServices.CarStopUse(NewId()));
        }

        // The gate rights of every vehicle of a car type are set at once.
        [Fact]
        public void GateRightsAreSetForACarType()
        {
            ParkCarType month = CarType(BaseCarType.Month), temp = CarType(BaseCarType.Temporary);
            ParkGrant a = Vehicle(pkid, NewPlate(), month), b = Vehicle(pkid, NewPlate(), month), c = Vehicle(pkid, NewPlate(), temp);
            // Sets GateID on every grant of the month type; the temporary grant keeps null.
            Assert.True(ParkGrantServices.ModifyGatePurviews(month.CarTypeID, "G1,G2"));
            Assert.Equal(new[] { "G1,G2", "G1,G2", null }, new[] { a, b, c }.Select(g => ParkGrantServices.QueryByGrantId(g.GID).GateID));
        }

        // The unpaid orders of monthly cars charged as temporary cars are listed with their
        // stay; once settled (ModifyOrder, status paid) they leave the list.
        [Fact]
        public void MonthTurnedTemporaryUnpaidOrdersAreListedUntilSettled()
        {
            string msg = "";
            ParkCarType month = CarType(BaseCarType.Month), temp = CarType(BaseCarType.Temporary);
            DateTime now = DateTime.Now;
            // A month-type order with 12 unpaid and a stay of 26 hours 5 minutes, which the result
            // shows as one day, two hours and five minutes.
            var unpaid = new ParkOrder { PKID = pkid, CarTypeID = month.CarTypeID, Amount = 12, UnPayAmount = 12, OrderTime = now,
                EntranceTime = now.AddHours(-26).AddMinutes(-5), ExitTime = now };
            Assert.NotNull(ParkOrderServices.AddOrder(unpaid, "临B00001", ref msg));
            // Neither the temporary-type order nor the month order from forty days back, before
            // StartTime, appears in the result.
            Assert.NotNull(ParkOrderServices.AddOrder(new ParkOrder { PKID = pkid, CarTypeID = temp.CarTypeID, Amount = 5, OrderTime = now }, "临B00002", ref msg));
            Assert.NotNull(ParkOrderServices.AddOrder(new ParkOrder { PKID = pkid, CarTypeID = month.CarTypeID, Amount = 5, OrderTime = now.AddDays(-40) }, "临B00003", ref msg));
            var ins = new InParams { ParkingID = pkid, StartTime = now.AddDays(-30), EndTime = now.AddDays(1), PlateNumber = "", IsNoConfirm = true, Zero = false,
                ReportType = ReportType.月转临停未收费默认更换充值记录对账 };

            var page = StatisticsServices.Search_MonthTurnTempUnPays(ins, 50, 1);
            Assert.Equal(1, page.Total);
            ParkOrder row = page.OrderList.Single();
            Assert.Equal(new object[] { unpaid.RecordID, "1天2小时5分" }, new object[] { row.RecordID, row.LongTime });

            // Marks the listed row paid and changes its OrderType, then saves it through
            // ModifyOrder.
            row.Status = 1;
            row.OrderType = OrderType.缴费;
            Assert.True(ParkOrderServices.ModifyOrder(row, ref msg));
            Assert.Equal(0, StatisticsServices.Search_MonthTurnTempUnPays(ins, 50, 1).Total);
        }

        // The online-renewal QR code the vehicle page shows and saves: a square picture of
        // about the size asked for.
        [Fact]
        public void RenewalQrCodeIsASquareImageOfTheAskedSize()
        {
            // Asks for 344 pixels. The image is square and between 300 and 344 wide, so it may
            // come out smaller than asked but not larger.
            using (var image = GenerateQRCodeServices.GenerateQRCode("http://127.0.0.1/qrl/scan_renewal_pid=" + NewId(), 344))
            {
                Assert.Equal(image.Width, image.Height);
                Assert.InRange(image.Width, 300, 344);
            }
        }

        // Departments form a tree through MasterID (DeptPageControl); edits, the visitor quota
        // and the delete (with the departments under it), refused by the screen while the department
        // has owners.
        [Fact]
        public void DepartmentTreeIsSavedAndDeleted()
        {
            // The root name is made unique because QueryDeptAll lists every department, not only
            // this test's.
            var root = new BaseDept { DeptName = "总部" + NewId(), DeptNo = "1" };
            Assert.True(BaseDeptServices.Add(root));
            var child = new BaseDept { DeptName = "分部", DeptNo = "1-1", MasterID = root.DeptID, SurplusQuantity = 5 };
            Assert.True(BaseDeptServices.Add(child));
            List<BaseDept> all = BaseDeptServices.QueryDeptAll();
            BaseDept loadedChild = all.Single(d => d.DeptID == child.DeptID);
            // Among all departments, the child's MasterID resolves to the root.
            Assert.Equal(root.DeptID, all.Single(d => d.DeptID == loadedChild.MasterID).DeptID);
            Assert.Equal(5, loadedChild.SurplusQuantity);

            child.DeptName = "二部";
            child.SurplusQuantity = 8;
            Assert.True(BaseDeptServices.Update(child));
            // Update changes both the name and the visitor quota.
            Assert.Equal(new object[] { "二部", 8 }, new object[] { BaseDeptServices.QueryDeptByDeptID(child.DeptID).DeptName, BaseDeptServices.QueryDeptByDeptID(child.DeptID).SurplusQuantity });

            Vehicle(pkid, NewPlate(), CarType(BaseCarType.Month), deptId: child.DeptID);
            var employee = new BaseEmployee { EmployeeName = "周八", DeptID = child.DeptID, RegTime = DateTime.Now };
            // An owner saved with a bare grant in this park that carries only the child
            // department.
            Assert.True(ParkGrantServices.Add(employee, new EmployeePlate { PlateNo = NewPlate() }, new ParkGrant { PKID = pkid }));
            Assert.Contains(DoorEmployeeServices.QueryEmployeeByDeptID(child.DeptID), e => e.EmployeeID == employee.EmployeeID);
            // Owners are found only under their own department, not under its parent.
            Assert.Empty(DoorEmployeeServices.QueryEmployeeByDeptID(root.DeptID));

            // Deleting the root removes the child as well, even though owners still belong to the
            // child.
            Assert.True(BaseDeptServices.Delete(root.DeptID));
            Assert.DoesNotContain(BaseDeptServices.QueryDeptAll(), d => d.DeptID == root.DeptID || d.DeptID == child.DeptID);
            Assert.False(BaseDeptServices.Delete(NewId()));
        }

        // The visitor accounts of a department.
        [Fact]
        public void VisitorAccountsOfADepartment()
        {
            // A random department id limits the account list to this test's two accounts.
            string deptId = NewId();
            var a = new VisitorAccount { DeptID = deptId, AccountID = "v1", AccountName = "前台", AccountPwd = "pwd" };
            var b = new VisitorAccount { DeptID = deptId, AccountID = "v2", AccountName = "门卫", AccountPwd = "pwd" };
            Assert.True(VisitorAccountServices.Add(a));
            Assert.True(VisitorAccountServices.Add(b));
            a.AccountName = "大堂";
            a.Remark = "白班";
            Assert.True(VisitorAccountServices.Update(a));
            // Deletes the second account by the RecordID that Add gave it; deleting it again
            // fails.
            Assert.True(VisitorAccountServices.Delete(b.RecordID));
            VisitorAccount left = Assert.Single(VisitorAccountServices.QueryTopVisitorAccount(deptId));
            Assert.Equal(new[] { a.RecordID, "大堂", "白班", "v1" }, new[] { left.RecordID, left.AccountName, left.Remark, left.AccountID });
            Assert.False(VisitorAccountServices.Delete(b.RecordID));
        }

        // A family-car rule on a granted plate, found by the owner's plate, name or phone, with
        // its in/out number and the family cars under it.
        [Fact]
        public void FamilyCarRuleWithItsCars()
        {
            string plateNo = NewPlate();
            ParkGrant grant = Vehicle(pkid, plateNo, CarType(BaseCarType.Month), name: "吴九");
            // The only granted plate in this park, returned with the GID of its grant.
            EmployeePlate owner = FamilyCarInOutNumServices.SearchOwernPlateNo(pkid).Single();
            Assert.Equal(new[] { plateNo, grant.GID }, new[] { owner.PlateNo, owner.GID });

            // The rule is tied to the owner's grant by GID, and its InOutNum is set to 3 and then
            // updated to 5.
            var rule = new FamilyCarInOutNum { PKID = pkid, GID = owner.GID, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), InOutNum = 3 };
            Assert.True(FamilyCarInOutNumServices.Add(rule));
            rule.InOutNum = 5;
            Assert.True(FamilyCarInOutNumServices.Update(rule));
            // Searches by the plate from its third character on, a prefix of the owner's name and
            // a prefix of the phone number Vehicle saved.
            Assert.Equal(5, FamilyCarInOutNumServices.GetFamilyCarInOutNumByParkingId(pkid, plateNo.Substring(2), "吴", "138").Single().InOutNum);
            Assert.Empty(FamilyCarInOutNumServices.GetFamilyCarInOutNumByParkingId(pkid, "", "郑", ""));

            // The family car is attached to the rule through FCIONID, which holds the rule's
            // RecordID.
            var car = new FamilyCar { FCIONID = rule.RecordID, PlateNumber = NewPlate(), FamilyName = "吴十", FamilyTelephone = "139", CarModelID = NewId() };
            Assert.True(FamilyCarServices.Add(car));
            car.FamilyName = "吴十一";
            Assert.True(FamilyCarServices.Update(car));
            Assert.Equal("吴十一", FamilyCarServices.GetFamilyCarByFCIONID(rule.RecordID).Single().FamilyName);
            Assert.True(FamilyCarServices.Delete(car.RecordID));
            Assert.Empty(FamilyCarServices.GetFamilyCarByFCIONID(rule.RecordID));
            // After the car and then the rule are deleted, the park has no rules left.
            Assert.True(FamilyCarInOutNumServices.Delete(rule.RecordID));
            Assert.Empty(FamilyCarInOutNumServices.GetFamilyCarInOutNumByParkingId(pkid, "", "", ""));
        }

        // A blacklist entry, replaced as BlackListCarWin does (the old one goes to the
        // history), updated as BlackListImportWin does, and found by part of the plate.
        [Fact]
        public void BlacklistEntryAndItsHistory()
        {
            string plateNo = NewPlate(), error = "";
            var first = new ParkBlacklist { PKID = pkid, PlateNumber = plateNo, Remark = "逃费", Status = BlackListStatus.NoInNoOut, EndTime = DateTime.Today.AddMonths(1) };
            Assert.True(ParkBlacklistServices.Add(first));
            // Found by park and plate; error stays empty throughout the test.
            ParkBlacklist current = ParkBlacklistServices.GetBlacklist(pkid, plateNo, ref error);
            Assert.Equal(first.RecordID, current.RecordID);

            // Deleting the entry moves it to the deleted list that QueryDeleteByLike searches.
            ParkBlacklistServices.Delete(current.RecordID);
            var second = new ParkBlacklist { PKID = pkid, PlateNumber = plateNo, Remark = "再次逃费", Status = BlackListStatus.CanInNoOut, EndTime = DateTime.Today.AddMonths(2) };
            Assert.True(ParkBlacklistServices.Add(second));
            // Query returns the current entry, which is the second one.
            ParkBlacklist imported = ParkBlacklistServices.Query(pkid, plateNo);
            imported.Remark = "导入";
            imported.Status = BlackListStatus.CanOutNoIn;
            // Update changes the remark and status and keeps the second entry's end date.
            Assert.True(ParkBlacklistServices.Update(imported));

            // The search by plate fragment sees only the current entry, not the deleted one.
            ParkBlacklist listed = ParkBlacklistServices.QueryByLike(plateNo.Substring(1)).Single();
            Assert.Equal(new object[] { second.RecordID, "导入", BlackListStatus.CanOutNoIn, DateTime.Today.AddMonths(2) },
                new object[] { listed.RecordID, listed.Remark, listed.Status, listed.EndTime });
            Assert.Equal(first.RecordID, ParkBlacklistServices.QueryDeleteByLike(plateNo).Single().RecordID);
            // Another park has no entry for this plate.
            Assert.Null(ParkBlacklistServices.Query(NewId(), plateNo));
            Assert.Equal("", error);
        }

        // A fine is charged on the card-payment service named by the YCHandChargeFee dock
        // setting: the consumption is created, then confirmed with the id it got back; no setting
        // or a failing service gives false.
        [Fact]
        public void BlacklistFineIsChargedOnTheCardPaymentService()
        {
            ThirdpartyDockSetting old;
            // Dock settings are looked up by type alone, so every existing one of this type is
            // removed first. With none left, SendPay fails.
            while ((old = ParkingServices.QueryThirdpartyDockSettingByDockType(ThirdpartyDockType.YCHandChargeFee)) != null)
            {
                ParkingServices.RemoveThirdpartyDockSetting(old.RecordID);
            }
            string error;
            Assert.False(YCHandChargeFeeTask.GetInstance().SendPay("E001", 12.5m, out error));

            var requests = new List<string>();
            bool fail = false;
            // A local HTTP listener on a free port receives the payment calls.
            var listener = new HttpListener();
            string url = "http://127.0.0.1:" + PlatformServer.FreePort();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            new Thread(() =>
            {
                // Records the path and body of each request, then answers 500 while fail is set
                // and 200 otherwise. The reply always has the same JSON body, whose id the confirm
                // call must send back.
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // GetContext throws once the listener is closed in finally, and that ends the
                    // thread.
                    try { ctx = listener.GetContext(); }
                    catch (Exception) { return; }
                    lock (requests) requests.Add(ctx.Request.Url.AbsolutePath + " " + new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    ctx.Response.StatusCode = fail ? 500 : 200;
                    byte[] reply = Encoding.UTF8.GetBytes("{\"id\":4711,\"cardID\":9,\"consumeValue\":12.5}");
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            // URL points the task at the listener, and Param1 is sent as termID.
            var setting = new ThirdpartyDockSetting { DockType = ThirdpartyDockType.YCHandChargeFee, DockName = "宇川", URL = url, Param1 = "7" };
            Assert.True(ParkingServices.AddThirdpartyDockSetting(setting));
            try
            {
                Assert.True(YCHandChargeFeeTask.GetInstance().SendPay("E001", 12.5m, out error));
                // One payment makes two calls: it creates the consumption and then confirms it.
                Assert.Equal(2, requests.Count);
                Assert.StartsWith("/api/up/v6/Consumes/ConsumeOriginal ", requests[0]);
                // The JSON body follows the first space after the path.
                JObject created = JObject.Parse(requests[0].Substring(requests[0].IndexOf(' ')));
                Assert.Equal(new object[] { "E001", 7L, 12.5m }, new object[] { (string)created["employeeStrID"], (long)created["termID"], (decimal)created["consumeValue"] });
                Assert.StartsWith("/api/up/v6/Consumes/Consume ", requests[1]);
                // The confirm call carries the id from the create reply as OriRecordID.
                Assert.Equal(4711L, (long)JObject.Parse(requests[1].Substring(requests[1].IndexOf(' ')))["OriRecordID"]);

                fail = true;
                // A 500 reply makes SendPay return false with a non-empty error, even though the
                // body is unchanged.
                Assert.False(YCHandChargeFeeTask.GetInstance().SendPay("E001", 12.5m, out error));
                Assert.NotEqual("", error);
            }
            finally
            {
                // Removing the setting and closing the listener leaves no dock setting behind and
                // stops the serving thread.
                ParkingServices.RemoveThirdpartyDockSetting(setting.RecordID);
                listener.Close();
            }
        }
    }
}
