/*
 * Checks the park record and statistics services against a live database through the calls their
 * screens make. Each test writes its own car types, booths, in/out records and orders through the
 * services, or inserts rows with TestDb's Execute, and then asserts on the query and report
 * methods. xUnit builds a fresh instance per test, so pkid and the random plates keep each test's
 * filters on its own rows. The helpers share msg and total as the ref outputs of the service
 * calls. All times are offsets from Day, and most queries span Day to Day+1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.CarInOutValidation;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.Condition;
using Common.Entities.Other;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Services;
using Common.Services.Park;
using Common.Services.Statistics;
using Xunit;

using static ParkSetting.Tests.TestDb;

namespace ParkSetting.Tests
{
    /// <summary>
    /// Records and statistics, through the service calls their screens make, on rows each
    /// test writes in a park of its own (a fresh PKID) or with plates of its own.
    /// </summary>
    public class RecordStatisticsTests
    {
        /// <summary>
        /// Anchor for every time used below; with the usual window Day..Day+1, an offset such as
        /// Day-2h falls outside and Day+22h inside.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 5, 10);
        /// <summary>
        /// A new id per instance, so every query filtered by this park sees only this test's rows.
        /// </summary>
        private readonly string pkid = NewId();
        /// <summary>
        /// Shared message output of the service calls; only the record-count test asserts that it
        /// stays empty.
        /// </summary>
        private string msg = "";
        /// <summary>
        /// Set by each paged query to the number of matching rows, not the size of the page
        /// returned, e.g. 2 when page 2 of size 1 holds one row.
        /// </summary>
        private int total;

        /// <summary>
        /// A 32-character hex id without dashes, used for rows, gates and plates alike.
        /// </summary>
        private static string NewId() { return Guid.NewGuid().ToString("N"); }

        /// <summary>
        /// One prefix character plus the first six hex digits upper-cased, so plates differ between
        /// tests and plate filters isolate them.
        /// </summary>
        private static string NewPlate() { return "测" + NewId().Substring(0, 6).ToUpper(); }

        /// <summary>
        /// Adds a car type to this park, named after its base type, and returns its id as read from
        /// the object after Add.
        /// </summary>
        private string CarType(BaseCarType baseType)
        {
            // The name is the enum's name, which is why the shift breakdown later reports
            // "Temporary" as its card type.
            var type = new ParkCarType { PKID = pkid, CarTypeName = baseType.ToString(), BaseTypeID = baseType };
            Assert.True(ParkCarTypeServices.Add(type));
            return type.CarTypeID;
        }

        /// <summary>A booth of the park with an entry and an exit gate: { box, in gate, out gate }.</summary>
        private string[] Booth()
        {
            // Area, box and gates form a chain: each id is read after its Add so that the next row
            // can point at it, which ties the gates to this park.
            var area = new ParkArea { PKID = pkid, AreaName = "主区域" };
            Assert.True(ParkAreaServices.Add(area));
            var box = new ParkBox { AreaID = area.AreaID, BoxName = "岗亭" };
            Assert.True(ParkBoxServices.Add(box));
            var gateIn = new ParkGate { BoxID = box.BoxID, GateName = "入口", IoState = IoState.In };
            var gateOut = new ParkGate { BoxID = box.BoxID, GateName = "出口", IoState = IoState.Out };
            // The && short-circuits, so a failed entry-gate add skips the exit gate and the assert
            // fails.
            Assert.True(ParkGateServices.Add(gateIn) && ParkGateServices.Add(gateOut));
            // Callers index this array by position: [0] box, [1] entry gate, [2] exit gate.
            return new[] { box.BoxID, gateIn.GateID, gateOut.GateID };
        }

        /// <summary>An entry as AddInParkPlateWin records it.</summary>
        private ParkIORecord In(string plate, string carTypeId, string gateId, DateTime time, string areaId = null)
        {
            // AddIORecord stores the entry and returns the record; its RecordID is what the
            // orders, exits and later lookups use.
            ParkIORecord record = ParkIORecordServices.AddIORecord(new ParkIORecord { ParkingID = pkid, PlateNumber = plate, CarTypeID = carTypeId,
                EntranceGateID = gateId, EntranceTime = time, AreaID = areaId, Remark = "管理端补录记录" }, ref msg);
            Assert.NotNull(record);
            return record;
        }

        /// <summary>
        /// Marks the same object as exited and saves it, then sets ReleaseType by SQL as the last
        /// write to that column: 0 by default, 1 in the shift report.
        /// </summary>
        private ParkIORecord Out(ParkIORecord record, string gateId, DateTime time, int releaseType = 0)
        {
            record.IsExit = true;
            record.ExitGateID = gateId;
            record.ExitTime = time;
            Assert.True(ParkIORecordServices.ModifyIORecord(record, ref msg));
            Execute("update ParkIORecord set ReleaseType=@ReleaseType where RecordID=@RecordID", "ReleaseType", releaseType, "RecordID", record.RecordID);
            return record;
        }

        private ParkOrder Order(string tagId, OrderType type, OrderPayWay payWay, decimal amount, DateTime time, string carTypeId = null,
            int status = (int)OrderStatus.PayCompleted, string userId = null, string plate = "")
        {
            // The paid and unpaid split follows status: a completed order of 8 has PayAmount 8 and
            // UnPayAmount 0, while status 0 gives PayAmount 0 and UnPayAmount 8.
            var order = new ParkOrder { PKID = pkid, TagID = tagId, OrderType = type, PayWay = payWay, Amount = amount, OrderTime = time, CarTypeID = carTypeId,
                Status = status, UserID = userId, PayAmount = status == (int)OrderStatus.PayCompleted ? amount : 0, UnPayAmount = status == (int)OrderStatus.PayCompleted ? 0 : amount };
            // The returned order is the local object passed in, whose RecordID the callers read to
            // change its status later.
            Assert.NotNull(ParkOrderServices.AddOrder(order, plate, ref msg));
            return order;
        }

        private InParams Params(bool unpaid = false, int onLine = -1)
        {
            // Covers the whole of Day. OnLineOffLine and ReleaseType are -1 unless narrowed, and
            // unpaid maps to IsNoConfirm, which switches the temporary-pay searches to the unpaid
            // list.
            return new InParams { ParkingID = pkid, StartTime = Day, EndTime = Day.AddDays(1), OnLineOffLine = onLine, ReleaseType = -1, IsNoConfirm = unpaid, BoxID = "", OutOperator = "" };
        }

        private List<ParkIORecord> IORecords(int recordType, string carTypeId, string inGateId, int pageSize = 50, int page = 1)
        {
            // recordType 0 gives the cars still in the park and 1 the exited ones, as the first
            // test shows; a one-item list holding "" and an empty gate apply no car type or gate
            // filter.
            return ParkIORecordServices.GetIORecordBySelectTypeWhitPageTab(pkid, pageSize, page, new List<string> { carTypeId }, "", "", new List<string>(), inGateId, "",
                Day, Day.AddDays(1), ref total, ref msg, recordType, -1, -1, false, AllPlateColors, "");
        }

        // the plate colour that InOutRecordControl selects when it opens
        private static int AllPlateColors
        {
            // Returns the EnumValue of the PlateColor entry whose value is -1, i.e. -1 itself.
            get { return global::Common.Utilities.Helpers.EnumHelper.GetEnumContextList(typeof(PlateColor)).Find(c => c.EnumValue == -1).EnumValue; }
        }

        // In-park and in/out records filtered by gate, car type and time, paged newest first.
        [Fact]
        public void InOutRecordsAreFilteredByGateCarTypeAndTimeAndPaged()
        {
            // The gate is only an id carried on the records; no gate row is needed for this
            // filter.
            string temp = CarType(BaseCarType.Temporary), month = CarType(BaseCarType.Month), gate = NewId();
            // Six records: temporary cars at the gate at 8:00 and 9:00 (and at 22:00 the day
            // before, outside the window), a month car at 10:00, a temporary car at another gate
            // at 11:00, and one that entered at 7:00 and left.
            ParkIORecord oldest = In(NewPlate(), temp, gate, Day.AddHours(8));
            In(NewPlate(), temp, gate, Day.AddHours(9));
            In(NewPlate(), month, gate, Day.AddHours(10));
            In(NewPlate(), temp, NewId(), Day.AddHours(11));
            In(NewPlate(), temp, gate, Day.AddHours(-2));
            ParkIORecord left = Out(In(NewPlate(), temp, gate, Day.AddHours(7)), NewId(), Day.AddHours(12));

            // Newest first with a page size of 1, page 1 holds the 9:00 record and page 2 the 8:00
            // one; total counts both.
            Assert.Single(IORecords(0, temp, gate, 1, 2), r => r.RecordID == oldest.RecordID);
            Assert.Equal(2, total);
            // Without car type or gate, the in-park records in the window are those of 8, 9, 10
            // and 11 o'clock; the earlier-day and exited ones are left out.
            Assert.Equal(4, IORecords(0, "", "").Count);
            // The exited list matches on the entrance gate, so the 7:00 record is found although
            // it left by a different gate.
            Assert.Equal(left.RecordID, IORecords(1, temp, gate).Single().RecordID);
        }

        // The record-count warning counts every in/out record, deleted ones too, and dates itself
        // from the record written longest ago.
        [Fact]
        public void RecordCountAndEarliestRecordForTheWarning()
        {
            // The count covers the whole table, not one park, so it is taken before the insert and
            // compared as before + 1.
            int before = ParkIORecordServices.GetRecordCount(ref msg);
            ParkIORecord oldest = In(NewPlate(), "", "", Day.AddHours(8));
            try
            {
                // The record is deleted through the service, yet the count below still includes
                // it.
                Assert.True(ParkIORecordServices.DelParkIORecord(oldest.RecordID));
                // Backdating LastUpdateTime makes this record the earliest that GetEarliestRecord
                // returns.
                Execute("update ParkIORecord set LastUpdateTime='2000-01-01' where RecordID=@RecordID", "RecordID", oldest.RecordID);
                Assert.Equal(before + 1, ParkIORecordServices.GetRecordCount(ref msg));
                Assert.Equal(oldest.RecordID, ParkIORecordServices.GetEarliestRecord(ref msg).RecordID);
                Assert.Equal("", msg);
            }
            finally
            {
                // A hard delete, because the backdated row would otherwise stay the earliest, and
                // would be counted, in every later run.
                Execute("delete from ParkIORecord where RecordID=@RecordID", "RecordID", oldest.RecordID);
            }
        }

        // An in-park record added by hand, then deleted by the admin with its order cancelled;
        // the deleted record is still found by GetIORecordContainsDelete and made current again by ModifyIORecord.
        [Fact]
        public void InParkRecordIsAddedThenDeletedWithItsOrderCancelled()
        {
            string plate = NewPlate();
            ParkIORecord record = In(plate, CarType(BaseCarType.Temporary), NewId(), Day.AddHours(8));
            // Before the delete, the plate lookup of cars not yet exited finds the record in this
            // park.
            Assert.Equal(record.RecordID, ParkIORecordServices.GetNoExitIORecordByPlateNumber(pkid, plate, out msg).RecordID);
            Order(record.RecordID, OrderType.Temporary, OrderPayWay.PayCash, 5, Day.AddHours(9));

            Assert.True(ParkIORecordServices.DelParkIORecord(record.RecordID));
            // Cancelling means setting each order of the record to status -1, one by one.
            foreach (ParkOrder order in ParkOrderServices.GetOrderByIORecordID(record.RecordID, ref msg))
            {
                Assert.True(ParkOrderServices.ModifyOrderStatus(order.RecordID, -1, ref msg));
            }
            Assert.Null(ParkIORecordServices.GetNoExitIORecordByPlateNumber(pkid, plate, out msg));
            Assert.Null(ParkIORecordServices.GetIORecord(record.RecordID, out msg));
            // After cancellation, the orders no longer come back for the record.
            Assert.Empty(ParkOrderServices.GetOrderByIORecordID(record.RecordID, ref msg));
            // The deleted record is still read, with DataStatus 1, by this method only.
            ParkIORecord deleted = ParkIORecordServices.GetIORecordContainsDelete(record.RecordID, ref msg);
            Assert.Equal(1, deleted.DataStatus);
            // Saving the record read back makes it visible again to GetIORecord.
            Assert.True(ParkIORecordServices.ModifyIORecord(deleted, ref msg));
            Assert.NotNull(ParkIORecordServices.GetIORecord(record.RecordID, out msg));
        }

        // A stay's nested-area passes and space occupation, the nested-area records by state
        // (one removed), and the cars in the park that have not entered a nested area.
        [Fact]
        public void StayTimeSeriesAndNestedAreaRecords()
        {
            string temp = CarType(BaseCarType.Temporary), plate = NewPlate(), ended = NewId(), open = NewId();
            ParkIORecord record = In(plate, temp, NewId(), Day.AddHours(8));
            ParkIORecord outside = In(NewPlate(), temp, NewId(), Day.AddHours(9));
            // The stay gets one ended nested-area pass (9:00 to 10:00, IsExit 1), one still open
            // from 11:00 with no exit time, and an interim row with only a start time.
            Execute(@"insert into ParkTimeseries(TimeseriesID,IORecordID,EnterTime,ExitTime,IsExit) values(@A,@IO,@T1,@T2,1);
insert into ParkTimeseries(TimeseriesID,IORecordID,EnterTime,IsExit) values(@B,@IO,@T3,0);
insert into ParkInterim(RecordID,IORecordID,StartInterimTime) values(@C,@IO,@T3)", "A", ended, "B", open, "C", NewId(), "IO", record.RecordID,
                "T1", Day.AddHours(9), "T2", Day.AddHours(10), "T3", Day.AddHours(11));

            // Both passes are returned, ended first, which here is also ascending EnterTime.
            Assert.Equal(new[] { ended, open }, ParkTimeseriesServices.GetAllExitsTimeseriesesByIORecordID(pkid, record.RecordID, out msg).Select(t => t.TimeseriesID));
            // The interim's unset end time reads back as DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, ParkInterimServices.GetInterimByIOrecord(record.RecordID, ref msg).Single().EndInterimTime);
            // The state argument selects the passes: 0 gives the open one and 1 the ended one.
            Func<int, List<ParkTimeseries>> nested = state => ParkTimeseriesServices.GetTimeseriesIORecordWhitPageTab(pkid, 50, 1, new List<string> { temp }, "", plate,
                "", "", Day, Day.AddDays(1), ref total, ref msg, state, -1);
            Assert.Equal(open, nested(0).Single().TimeseriesID);
            Assert.Equal(ended, nested(1).Single().TimeseriesID);
            int count;
            string fsql;
            // Only the second car comes back, as it has no nested-area pass; Day as both bounds
            // still returns its 9:00 entry.
            Assert.Equal(outside.RecordID, ParkIORecordServices.GetNoInNestareaIORecordBySelectTypeWhitPageTab(pkid, 50, 1, new List<string> { "" }, "", "", "", "",
                Day, Day, out count, out fsql).Single().RecordID);

            // After the open pass is removed, state 0 finds nothing for the plate.
            ParkTimeseriesServices.RemoveTimeseries(open);
            Assert.Empty(nested(0));
        }

        // The registration ledger found by goods and car type, its quantity edited.
        [Fact]
        public void LedgerQuantityIsEdited()
        {
            // The goods name is unique, so the ledger filter by goods sees only this row.
            string temp = CarType(BaseCarType.Temporary), goods = "煤" + NewId();
            ParkIORecord record = In(NewPlate(), temp, NewId(), Day.AddHours(8));
            // The ledger row starts with a quantity of 3 and points at the in-park record.
            Execute(@"insert into ParkIORecordManagebook(IORecordID,PlateNumber,GoodsName,EntranceTime,TrafficVolume) values(@IO,@P,@G,@T,3)",
                "IO", record.RecordID, "P", record.PlateNumber, "G", goods, "T", Day.AddHours(8));
            Func<string, List<ParkIORecordManagebook>> ledger = carTypeId => ParkIORecordExendServices.GetRecordManagebookWhitPageTab(Day, Day.AddDays(1), "", "", goods,
                "", carTypeId, 50, 1, ref total);
            // With a car type other than the record's, nothing matches.
            Assert.Empty(ledger(CarType(BaseCarType.Month)));
            ParkIORecordManagebook book = ledger(temp).Single();
            // EntranceTime comes back as a formatted string, not a DateTime.
            Assert.Equal("2024-05-10 08:00:00", book.EntranceTime);

            book.TrafficVolume = 12.5m;
            book.Remark += "修改运输量,用户:admin";
            Assert.True(ParkIORecordExendServices.ModifyIORecordManagebook(book, ref msg));
            // With no car type filter the same row comes back, now with the new quantity and
            // HaveUpdate set to 1.
            book = ledger("").Single();
            Assert.Equal(12.5m, book.TrafficVolume);
            Assert.Equal(1, book.HaveUpdate);
        }

        // How many times a plate left the other areas, or one area, and its records in the period.
        [Fact]
        public void TransferCountsArePerPlateAndArea()
        {
            string temp = CarType(BaseCarType.Temporary), plate = NewPlate(), production = NewId(), yard = NewId();
            // The plate passes through the yard twice (8–9 and 10–11) and through the production
            // area once (7–12).
            Out(In(plate, temp, "", Day.AddHours(8), yard), "", Day.AddHours(9));
            Out(In(plate, temp, "", Day.AddHours(10), yard), "", Day.AddHours(11));
            Out(In(plate, temp, "", Day.AddHours(7), production), "", Day.AddHours(12));

            // Per plate for the yard alone: its two passes.
            Assert.Equal(2, ParkIORecordServices.GeTransportRecordTimes(Day, Day.AddDays(1), yard).Single().Key_Value);
            // Excluding production leaves the two yard passes; excluding the yard leaves the one
            // production pass.
            Assert.Equal(2, ParkIORecordServices.GeTransportRecordTimesExceptionArea(Day, Day.AddDays(1), production).Single(k => k.KeyName == plate).Key_Value);
            Assert.Equal(1, ParkIORecordServices.GeTransportRecordTimesExceptionArea(Day, Day.AddDays(1), yard).Single(k => k.KeyName == plate).Key_Value);
            // All three records of the plate in this park fall in the window.
            Assert.Equal(3, ParkIORecordServices.QueryIORecordsByPlateNumberAndDateTime(pkid, plate, Day, Day.AddDays(1)).Count);
        }

        // Health checks by result; the records a plate entered with in the period (summed into hours).
        [Fact]
        public void HealthChecksByResultAndStaysOfAPlate()
        {
            string plate = NewPlate();
            // Two rows for the same plate, with results of 24 and 48.
            Execute(@"insert into ParkIORecordExend(IORecordID,PlateNumber,EntranceTime,NucleicAcidTime) values(@IO,@P,@T,24),(@IO,@P,@T,48)",
                "IO", NewId(), "P", plate, "T", Day.AddHours(8));
            // A result of 24 returns one row; 0 returns both.
            Assert.Equal(24, ParkIORecordExendServices.GetParkIORecordExendWhitPageTab(Day, Day.AddDays(1), "", plate, 24, 50, 1, ref total).Single().NucleicAcidTime);
            Assert.Equal(2, ParkIORecordExendServices.GetParkIORecordExendWhitPageTab(Day, Day.AddDays(1), "", plate, 0, 50, 1, ref total).Count);

            string temp = CarType(BaseCarType.Temporary);
            // Grants the plate, through a new employee, to the temporary car type from Day for ten
            // days.
            Assert.True(ParkGrantServices.Add(new BaseEmployee { EmployeeName = "张三" }, new EmployeePlate { PlateNo = plate },
                new ParkGrant { PKID = pkid, CarTypeID = temp, BeginDate = Day, EndDate = Day.AddDays(10) }));
            // the vehicles of the car type, with the condition as TotalStopTimeRecordControl builds it
            var condition = new ParkGrantCondition { ParkingId = pkid, DeptID = "", EmployeeNameOrMoblie = "", PlateNumber = plate, CarTypeId = temp };
            Assert.Equal(plate, ParkGrantServices.QueryPage(condition, 50, 1, ref total).Single().PlateNo);
            // Stays of the plate: 8:00 to 10:00 ended, 22:00 still in, and 23:00 the day before.
            Out(In(plate, temp, "", Day.AddHours(8)), "", Day.AddHours(10));
            In(plate, temp, "", Day.AddHours(22));
            In(plate, temp, "", Day.AddHours(-1));
            string fsql;
            // The entries are matched on EntranceTime, so the stay from the day before is left
            // out; the other two come back in ascending order.
            Assert.Equal(new[] { Day.AddHours(8), Day.AddHours(22) }, ParkIORecordServices.GetIORecordByPlatenumberAndTime(plate, Day, Day.AddDays(1), out fsql).Select(r => r.EntranceTime));
        }

        // Charging-bay occupation fees by payment state and parking state.
        [Fact]
        public void OverstayFeesByPaymentState()
        {
            string zone = NewId(), paidIO = NewId(), unpaidIO = NewId();
            // Two fee rows in one zone: event type 1 with a fee of 8 and event type 0 with a fee
            // of 3.
            Execute(@"insert into ChargeSeizeSeatFee(iorecordId,plateNo,zoneId,enterTime,eventType,totalTimeoutFee) values(@A,'测A1',@Z,@T,1,8),(@B,'测B1',@Z,@T,0,3)",
                "A", paidIO, "B", unpaidIO, "Z", zone, "T", Day.AddHours(8));
            // Only the first row's record gets a completed order.
            Order(paidIO, OrderType.Temporary, OrderPayWay.PayWechat, 8, Day.AddHours(9));
            Func<int, int, List<ChargeSeizeSeatFee>> fees = (states, eventType) => ParkEventServices.GetChargeSeizeSeatFeeWhitPageTab(Day, Day.AddDays(1), "", "", zone,
                states, eventType, 50, 1, ref total);
            // states 2 gives the row with a paid order, 1 the row without, and 0 both; event type
            // -1 does not narrow, and 1 keeps the fee of 8.
            Assert.Equal(paidIO, fees(2, -1).Single().iorecordId);
            Assert.Equal(unpaidIO, fees(1, -1).Single().iorecordId);
            Assert.Equal(8m, fees(0, 1).Single().totalTimeoutFee);
            Assert.Equal(2, fees(0, -1).Count);
        }

        // Temporary-car payments, online ones, and the abnormal unpaid list from which a remote charge settles an order.
        [Fact]
        public void TempCarPaymentsAndAbnormalUnpaidOrders()
        {
            string temp = CarType(BaseCarType.Temporary);
            // The stay runs from 7:00 to 9:00, which the listing shows as two hours.
            ParkIORecord record = Out(In(NewPlate(), temp, "", Day.AddHours(7)), "", Day.AddHours(9));
            // Orders on the stay: cash 10, WeChat 5, an unpaid arrears bill of 8 (status 0) and a
            // paid cash order of 0.
            Order(record.RecordID, OrderType.Temporary, OrderPayWay.PayCash, 10, Day.AddHours(9), temp);
            Order(record.RecordID, OrderType.Temporary, OrderPayWay.PayWechat, 5, Day.AddHours(10), temp);
            ParkOrder arrears = Order(record.RecordID, OrderType.车费单, OrderPayWay.PayCash, 8, Day.AddHours(11), temp, 0);
            Order(record.RecordID, OrderType.Temporary, OrderPayWay.PayCash, 0, Day.AddHours(12), temp);

            Pagination paid = StatisticsServices.Search_TempPays(Params(), 50, 1);
            // Only the two paid orders with an amount are listed: the unpaid bill and the zero
            // order are not.
            Assert.Equal(2, paid.Total);
            Assert.Equal("2小时0分钟", paid.OrderList.Last().LongTime);
            // onLine 1 keeps only the WeChat order.
            Assert.Equal(OrderPayWay.PayWechat, StatisticsServices.Search_TempPays(Params(onLine: 1), 50, 1).OrderList.Single().PayWay);
            AmoutModel sums = StatisticsServices.Search_TempPayCount(Params());
            // Receivable and received are both 10 + 5 = 15, with nothing unpaid.
            Assert.Equal(new[] { 15m, 15m, 0m }, new[] { sums.YS, sums.SS, sums.WS });
            // The unpaid list holds the arrears bill alone, whose unpaid total is 8.
            Assert.Equal(arrears.RecordID, StatisticsServices.Search_TempPays(Params(true), 50, 1).OrderList.Single().RecordID);
            Assert.Equal(8m, StatisticsServices.Search_TempPayCount(Params(true)).WS);

            // Settling it with status 1 and the remote charge pay way moves it from the unpaid
            // list to the paid list: 0 and 3.
            Assert.True(ParkOrderServices.ModifyOrderStatusAndPayway(arrears.RecordID, 1, (int)OrderPayWay.远程扣费, ref msg));
            Assert.Equal(0, StatisticsServices.Search_TempPays(Params(true), 50, 1).Total);
            Assert.Equal(3, StatisticsServices.Search_TempPays(Params(), 50, 1).Total);
        }

        // Stored-value car payments, monthly renewals and stored-value top-ups are listed apart.
        [Fact]
        public void StoredValuePaymentsRenewalsAndTopUps()
        {
            string value = CarType(BaseCarType.Value), month = CarType(BaseCarType.Month);
            // A stored-value deduction under the Value car type, though the order type is
            // temporary.
            Order(NewId(), OrderType.Temporary, OrderPayWay.StoreCardPay, 6, Day.AddHours(9), value);
            // A month renewal of 300 for the employee, running from Day to one month later.
            var renewal = new ParkOrder { PKID = pkid, TagID = NewId(), OrderType = OrderType.MonthCardExtend, PayWay = OrderPayWay.PayCash, Amount = 300, PayAmount = 300,
                Status = 1, OrderTime = Day.AddHours(10), CarTypeID = month, EmployeeName = "王五", NewUserBegin = Day, NewUsefulDate = Day.AddMonths(1) };
            Assert.NotNull(ParkOrderServices.AddOrder(renewal, NewPlate(), ref msg));
            // A top-up of 50 that takes the balance from 10 to 60.
            var topUp = new ParkOrder { PKID = pkid, TagID = NewId(), OrderType = OrderType.StoredCardRecharge, PayWay = OrderPayWay.PayCash, Amount = 50, PayAmount = 50,
                Status = 1, OrderTime = Day.AddHours(11), CarTypeID = value, OldMoney = 10, NewMoney = 60 };
            Assert.NotNull(ParkOrderServices.AddOrder(topUp, NewPlate(), ref msg));

            // The stored-value listing holds the deduction of 6 only, not the renewal or the
            // top-up.
            Assert.Equal(OrderPayWay.StoreCardPay, StatisticsServices.Search_RechargePays(Params(), 50, 1).OrderList.Single().PayWay);
            Assert.Equal(6m, StatisticsServices.Search_RechargePayCount(Params()).SS);
            // ValueCarPayRecordControl sends 0 for 线上支付 and 1 for 线下支付: a stored-value deduction is offline
            Assert.Equal(new[] { 0, 1 }, new[] { 0, 1 }.Select(choice => StatisticsServices.Search_RechargePays(Params(onLine: choice), 50, 1).Total));
            // The deduction is not counted among temporary payments.
            Assert.Equal(0, StatisticsServices.Search_TempPays(Params(), 50, 1).Total);
            InParams owner = Params();
            // A partial name matches the renewal's employee.
            owner.Owner = "王";
            ParkOrder listed = StatisticsServices.Search_CardExtension(owner, 50, 1).OrderList.Single();
            // The old and new dates are the renewal's NewUserBegin and NewUsefulDate, formatted as
            // dates.
            Assert.Equal(new[] { "2024-05-10", "2024-06-10" }, new[] { listed.OldUserulDateToString, listed.NewUsefulDateToString });
            Assert.Equal(300m, StatisticsServices.Search_CardExtensionsCount(Params()).SS);
            owner.Owner = "赵";
            // A name the employee does not contain lists nothing.
            Assert.Equal(0, StatisticsServices.Search_CardExtension(owner, 50, 1).Total);
            Assert.Equal(60m, StatisticsServices.Search_CardRecharge(Params(), 50, 1).OrderList.Single().NewMoney);
        }

        // Events of the park's gates by type, the daily count, a deletion; records whose plate was corrected.
        [Fact]
        public void EventsByTypeAndCorrectedPlates()
        {
            // The events are queried by park, so they need a gate that belongs to this park's
            // booth.
            string gate = Booth()[1], deny = NewId();
            // Three events at the gate: two passes and one denied entry.
            Execute(@"insert into ParkEvent(RecordID,GateID,PlateNumber,EventID,RecTime) values(@A,@G,'测A1',@Pass,@T),(@B,@G,'测A2',@Pass,@T),(@C,@G,'测A3',@Deny,@T)",
                "A", NewId(), "B", NewId(), "C", deny, "G", gate, "Pass", (int)ResultCode.VALID_PASS, "Deny", (int)ResultCode.DENY_CAR_IN, "T", Day.AddHours(8));
            Func<int, List<ParkEvent>> events = eventId => ParkEventServices.GetEventRecWhitPageTab(pkid, 50, 1, "", "", "", gate, eventId, Day, Day.AddDays(1), -1, "", ref total);
            // -1 lists all three, and an event id lists only that type.
            Assert.Equal(3, events(-1).Count);
            Assert.Equal(deny, events((int)ResultCode.DENY_CAR_IN).Single().RecordID);
            // Counts per gate, window and event type: the two passes.
            Assert.Equal(2, ParkEventServices.GetEventRecCount(gate, Day, Day.AddDays(1), (int)ResultCode.VALID_PASS));
            ParkEventServices.DelParkEvent(deny);
            Assert.Equal(2, events(-1).Count);

            string temp = CarType(BaseCarType.Temporary);
            ParkIORecord corrected = In(NewPlate(), temp, gate, Day.AddHours(8));
            In(NewPlate(), temp, gate, Day.AddHours(8));
            // Only the record whose OldPlateNumber is set counts as corrected.
            Execute("update ParkIORecord set OldPlateNumber='测Z9' where RecordID=@RecordID", "RecordID", corrected.RecordID);
            Assert.Equal(corrected.RecordID, ParkIORecordServices.GetModifyIORecordWhitPageTab(pkid, Day, Day.AddDays(1), "", 50, 1, ref total, ref msg).Single().RecordID);
        }

        // The tail-gating car found in the park by part of its plate (temporary cars only), its
        // fee up to the event asked for, and the arrears order BuildArrearsOrderWin writes left unpaid.
        [Fact]
        public void ArrearsOrderForATailGatingCar()
        {
            string plate = NewPlate();
            // A month car whose plate shares everything after the first character, so the
            // partial-plate search matches both plates.
            In("月" + plate.Substring(1), CarType(BaseCarType.Month), "", Day.AddHours(7));
            string temp = CarType(BaseCarType.Temporary), area = NewId();
            ParkIORecord record = In(plate, temp, "", Day.AddHours(8), area);
            // The car model is set so that the fee rule below, keyed by area, car type and model,
            // applies to this record.
            Execute("update ParkIORecord set CarModelID='M1' where RecordID=@R", "R", record.RecordID);
            // a classic rule for the day: 5 for the first hour, then 2 a half hour
            Assert.True(ParkFeeRuleServices.Add(new ParkFeeRule { ParkingID = pkid, AreaID = area, CarTypeID = temp, CarModelID = "M1", RuleName = "标准", FeeType = FeeType.DayAndNight,
                FeeRuleDetails = new List<ParkFeeRuleDetail> { new ParkFeeRuleDetail { StartTime = "08:00", EndTime = "20:00", LoopType = LoopType.ExcludeFreeAndFirst,
                    FreeTime = 15, FirstTime = 60, FirstFee = 5, Loop1PerTime = 30, Loop1PerFee = 2, MaxFee = 20 } } }));
            // Of the two matches, only the temporary car is returned.
            ParkIORecord found = ParkIORecordServices.QueryInCarTempIORecordByLikePlateNumber(pkid, plate.Substring(1));
            Assert.Equal(record.RecordID, found.RecordID);
            // the amount BuildArrearsOrderWin puts on the order: the fee up to the tail-gating event
            decimal arrears = RateProcesser.GetRateResult(found, new ParkGate { IoState = IoState.In }, Day.AddHours(10), found.CarModelID).Rate.UnPayAmount;
            Assert.Equal(9m, arrears);

            // Written with status 0, the order appears in the unpaid list below under the car's
            // plate.
            var order = new ParkOrder { TagID = found.RecordID, PayWay = OrderPayWay.PayCash, Amount = arrears, PayAmount = arrears, Status = 0, OrderSource = OrderSource.人工录入,
                OrderTime = Day.AddHours(10), Remark = "跟车车辆，人工生成欠费订单", OrderType = OrderType.车费单, PKID = pkid, DataStatus = DataStatus.正常 };
            Assert.NotNull(ParkOrderServices.AddOrder(order, found.PlateNumber, ref msg));
            Assert.Equal(plate, StatisticsServices.Search_TempPays(Params(true), 50, 1).OrderList.Single().PlateNumber);
        }

        // A shift of a user at a booth, with its entries, exits, car types, release types
        // and orders, and the per-car-type breakdown of the user's orders.
        [Fact]
        public void ShiftReportSumsForAUserAndABooth()
        {
            string[] booth = Booth();
            string user = NewId(), temp = CarType(BaseCarType.Temporary), month = CarType(BaseCarType.Month);
            DateTime start = Day.AddHours(8), end = Day.AddHours(16);
            // The user's shift at the booth runs from 8:00 to 16:00.
            Execute("insert into ParkChangeshiftrecord(RecordID,BoxID,UserID,UserName,StartWorkTime,EndWorkTime) values(@R,@B,@U,'值班员',@S,@E)",
                "R", NewId(), "B", booth[0], "U", user, "S", start, "E", end);
            // Inside the shift: a temporary car in at 9:00 and out at 10:00 with release type 1,
            // and a month car in at 11:00; the entry at 17:00 falls after the shift.
            ParkIORecord left = Out(In(NewPlate(), temp, booth[1], Day.AddHours(9)), booth[2], Day.AddHours(10), 1);
            In(NewPlate(), month, booth[1], Day.AddHours(11));
            In(NewPlate(), temp, booth[1], Day.AddHours(17));
            // Two orders taken by the user: 10 in cash and 6 by WeChat.
            Order(left.RecordID, OrderType.Temporary, OrderPayWay.PayCash, 10, Day.AddHours(10), temp, userId: user);
            Order(left.RecordID, OrderType.Temporary, OrderPayWay.PayWechat, 6, Day.AddHours(10), temp, userId: user);

            Assert.Equal(booth[0], ParkChangeshiftrecordServices.GetChangeShiftRecordByBoxid(booth[0], Day, Day.AddDays(1)).Single().BoxID);
            Assert.Equal(user, ParkChangeshiftrecordServices.GetChangeShiftByUserID(user, Day, Day.AddDays(1)).Single().UserID);
            // Two entries and one exit in the shift; the 17:00 entry is left out.
            Assert.Equal(2, ParkIORecordServices.EntranceCountByBox(booth[0], start, end));
            Assert.Equal(1, ParkIORecordServices.ExitCountByBox(booth[0], start, end));
            // Entries by car type: one under each of the two keys.
            Assert.Equal(new[] { "2:1", "3:1" }, ParkIORecordServices.GetInCardTypeByBoxID(booth[0], start, end).Select(k => k.KeyName + ":" + k.Key_Value).OrderBy(k => k));
            Assert.Equal("1:1", ParkIORecordServices.GetReleaseTypeByBox(booth[0], start, end).Select(k => k.KeyName + ":" + k.Key_Value).Single());
            // 10 + 6 = 16 paid at this booth during the shift.
            Assert.Equal(16m, ParkOrderServices.GetOrdersByBoxID(pkid, booth[0], start, end).Sum(o => o.PayAmount));
            OnDutyFL breakdown = ParkChangeshiftrecordServices.GetOnDutyByUserID(user, start, end).Single();
            // The user's orders are broken down by car type name: two orders totalling 16.
            Assert.Equal(new object[] { "Temporary", 2, 16m }, new object[] { breakdown.CardType, breakdown.CarNum, breakdown.SSJE });
            // the shift still open: ReportOndutyFLWin passes its empty end time
            Assert.Equal(16m, ParkChangeshiftrecordServices.GetOnDutyByUserID(user, start, DateTime.MinValue).Single().SSJE);
        }

        // The daily and monthly report figures of the days filled (a deleted order left out).
        [Fact]
        public void DailyAndMonthlyReportFigures()
        {
            string temp = CarType(BaseCarType.Temporary), month = CarType(BaseCarType.Month);
            // On Day: a temporary car in from 8:00 to 9:00 and a month car in at 10:00; one more
            // entry falls on the next day.
            ParkIORecord first = Out(In(NewPlate(), temp, "", Day.AddHours(8)), "", Day.AddHours(9));
            In(NewPlate(), month, "", Day.AddHours(10));
            In(NewPlate(), temp, "", Day.AddDays(1).AddHours(8));
            // A paid order of 10, and one of 99 that is cancelled with status -1 and left out of
            // the sums.
            Order(first.RecordID, OrderType.Temporary, OrderPayWay.PayCash, 10, Day.AddHours(9), temp);
            ParkOrder deleted = Order(first.RecordID, OrderType.Temporary, OrderPayWay.PayCash, 99, Day.AddHours(9), temp);
            Assert.True(ParkOrderServices.ModifyOrderStatus(deleted.RecordID, -1, ref msg));
            // A renewal of 4 on the next day, counted only in the month.
            Order(NewId(), OrderType.MonthCardExtend, OrderPayWay.PayWechat, 4, Day.AddDays(1).AddHours(9), month);

            // Within Day: two entries, one exit, one entry under each car type key, and one
            // release of type 0 (the default of Out).
            Assert.Equal(2, ParkIORecordServices.EntranceCountByParkingID(pkid, Day, Day.AddDays(1)));
            Assert.Equal(1, ParkIORecordServices.ExitCountByParkingID(pkid, Day, Day.AddDays(1)));
            Assert.Equal(new[] { "2:1", "3:1" }, ParkIORecordServices.GetInCardTypeByParkingID(pkid, Day, Day.AddDays(1)).Select(k => k.KeyName + ":" + k.Key_Value).OrderBy(k => k));
            Assert.Equal("0:1", ParkIORecordServices.GetReleaseTypeByParkingID(pkid, Day, Day.AddDays(1)).Select(k => k.KeyName + ":" + k.Key_Value).Single());
            // Only the order of 10 counts; the cancelled 99 is not included.
            Assert.Equal(10m, ParkOrderServices.GetOrdersByParkingID(pkid, Day, Day.AddDays(1)).Sum(o => o.PayAmount));

            DateTime monthStart = new DateTime(2024, 5, 1);
            // Over May all three entries count, and the sum is 10 + 4 = 14.
            Assert.Equal(3, ParkIORecordServices.EntranceCountByParkingID(pkid, monthStart, monthStart.AddMonths(1)));
            Assert.Equal(14m, ParkOrderServices.GetOrdersByParkingID(pkid, monthStart, monthStart.AddMonths(1)).Sum(o => o.PayAmount));
        }
    }
}
