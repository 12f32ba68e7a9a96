/*
 * These tests drive the car-park setup services the way the setup screens call them. Data is built
 * through the helper chain Area, Box, Gate and Device, each helper using the id of the object the
 * one before it added. Results are read back through the services, and through direct SQL via
 * Scalar for columns such as HaveUpdate and the operate log. Each test gets a fresh park id, but
 * all tests share one database, so global queries and settings keyed by type, not by park, also
 * see rows left by other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Enum;
using Common.Entities.Parking;
using Common.Services;
using Xunit;

using static ParkSetting.Tests.TestDb;

namespace ParkSetting.Tests
{
    /// <summary>
    /// Car park, areas, booths, gates and devices, through the service calls their screens
    /// make. Each test works in a park of its own (a fresh PKID).
    /// </summary>
    public class BaseInfoTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets a PKID of its
        /// own.
        /// </summary>
        private readonly string pkid = NewId();

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens.
        /// </summary>
        private static string NewId() { return Guid.NewGuid().ToString("N"); }

        /// <summary>AreaEditWin: a new area under the parent (or none), numbered after the largest id.</summary>
        private static ParkArea Area(string pkid, string name, ParkArea parent = null, int carbits = 10)
        {
            // If GetAreaMaxId returns 41, AreaNo is "0042". A top-level area gets MasterID ""
            // rather than null.
            var area = new ParkArea { PKID = pkid, AreaName = name, AreaNo = (ParkAreaServices.GetAreaMaxId() + 1).ToString().PadLeft(4, '0'),
                MasterID = parent == null ? "" : parent.AreaID, CarbitNum = carbits, NeedToll = YesOrNo.Y };
            Assert.True(ParkAreaServices.Add(area));
            // This is called after each add, as the area screen does. The berth total asserted in
            // ExtensionParametersAreOneRecordAndCountRootAreaBits is read only after these calls.
            ParkingServices.UpdateCarBit(pkid);
            return area;
        }

        /// <summary>
        /// Every booth gets BoxNo "0001", so no test here relies on booth numbers being unique.
        /// </summary>
        private static ParkBox Box(ParkArea area, YesOrNo proxy = YesOrNo.N)
        {
            var box = new ParkBox { AreaID = area.AreaID, BoxName = area.AreaName + "岗亭", BoxNo = "0001", ComputerIP = "127.0.0.1", IsProxyClient = proxy };
            Assert.True(ParkBoxServices.Add(box));
            return box;
        }

        private static ParkGate Gate(ParkBox box, IoState io)
        {
            // GateName is the booth name plus the enum name, for example "A区岗亭In" for an entry
            // gate.
            var gate = new ParkGate { BoxID = box.BoxID, GateName = box.BoxName + io, GateNo = "0001", IoState = io, IsTempInOut = YesOrNo.Y };
            Assert.True(ParkGateServices.Add(gate));
            return gate;
        }

        private static ParkDevice Device(ParkGate gate, string ip)
        {
            var device = new ParkDevice { GateID = gate.GateID, DeviceNo = "0001", DeviceType = DeviceType.yisui, ControllerType = DeviceTypeBK.JH2, IpAddr = ip,
                IpPort = 30000, UserName = "admin", UserPwd = "admin", PortType = PortType.COM, IsContestDev = true };
            Assert.True(ParkDeviceServices.Add(device));
            return device;
        }

        // The car park's own fields are saved, marked for upload only when asked, and logged.
        [Fact]
        public void CarParkInfoSavesAndMarksForUpload()
        {
            // The park row is seeded by SQL with HaveUpdate 0, so the reads below show only what
            // each Update call changed.
            using (DbOperator db = ConnectionManager.CreateReadConnection())
            {
                db.AddParameter("PKID", pkid);
                db.ExecuteNonQuery("insert into BaseParkinfo(PKID,PKName,HaveUpdate) values(@PKID,'旧名',0)");
            }
            var park = new BaseParkinfo { PKID = pkid, PKName = "新名", ImagePath = @"D:\Images" };
            // Passing false saves the fields but leaves HaveUpdate at 0. The call with true sets
            // it to 1.
            Assert.True(ParkingServices.Update(park, false));
            Assert.Equal(0, Convert.ToInt32(Scalar("select HaveUpdate from BaseParkinfo where PKID=@id", "id", pkid)));
            park.NewFeeUnit = YesOrNo.Y;
            Assert.True(ParkingServices.Update(park, true));
            Assert.Equal(1, Convert.ToInt32(Scalar("select HaveUpdate from BaseParkinfo where PKID=@id", "id", pkid)));
            Assert.Equal("新名", Scalar("select PKName from BaseParkinfo where PKID=@id", "id", pkid));
            Assert.Equal(1, Convert.ToInt32(Scalar("select NewFeeUnit from BaseParkinfo where PKID=@id", "id", pkid)));
            // Updating a PKID that has no row returns false.
            Assert.False(ParkingServices.Update(new BaseParkinfo { PKID = NewId(), PKName = "无此车场" }, true));

            // The log takes its Operator from the login user's account, so a user must be set
            // before AddOperateLog. The describe text holds the PKID so that Scalar finds this
            // test's log row.
            ParkSetting.Common.ShareData.LoginUser = new SysUser { UserAccount = "admin", UserName = "管理员" };
            string describe = "车场名称:" + pkid;
            OperateLogServices.AddOperateLog("基础信息管理", "停车场信息", OperateType.Update, describe);
            Assert.Equal("admin", Scalar("select Operator from OperateLog where `Describe`=@id", "id", describe));
        }

        // Extension parameters are one record per car park; the total berths follow the top-level areas.
        [Fact]
        public void ExtensionParametersAreOneRecordAndCountRootAreaBits()
        {
            // There is no expand record before any area exists.
            Assert.Null(ParkingServices.QueryBaseParkinfoExpand(pkid));
            var root = Area(pkid, "A区", null, 100);
            Area(pkid, "A区地库", root, 30);
            Area(pkid, "B区", null, 50);
            // The total is 100 plus 50, from the two top-level areas; the sub-area's 30 berths are
            // not counted. A model is returned here although AddOrUpDateParkExpand has not been
            // called yet.
            Assert.Equal(150, ParkingServices.QueryBaseParkinfoExpand(pkid).TotalBerthNum);

            var model = ParkingServices.QueryBaseParkinfoExpand(pkid);
            model.AreaCode = "440300";
            model.OpenBerthNum = 20;
            model.ParkingType = 2;
            // The first call stores the model, and the second call with the same model updates it.
            // The count check below shows this leaves one row per car park.
            ParkingServices.AddOrUpDateParkExpand(model);
            model.OpenTime = "00:00-24:00";
            ParkingServices.AddOrUpDateParkExpand(model);
            var saved = ParkingServices.QueryBaseParkinfoExpand(pkid);
            Assert.Equal(new object[] { "440300", 20, 2, "00:00-24:00", 150 }, new object[] { saved.AreaCode, saved.OpenBerthNum, saved.ParkingType, saved.OpenTime, saved.TotalBerthNum });
            Assert.Equal(1, Convert.ToInt32(Scalar("select count(1) from BaseParkinfoExpand where PKID=@id", "id", pkid)));
        }

        // One setting per dock (the white-list plates are the WhitePlateTask setting)
        // type: a second add of the type is refused until the first is removed.
        [Fact]
        public void ThirdpartySettingsAreOnePerDockType()
        {
            // The setting is keyed by dock type, not by park, in the shared database. Any Bjqj
            // setting left by an earlier run is removed first, because the first add below must
            // succeed.
            var old = ParkingServices.QueryThirdpartyDockSettingByDockType(ThirdpartyDockType.Bjqj);
            if (old != null) ParkingServices.RemoveThirdpartyDockSetting(old.RecordID);
            // Param1 holds up to 100 plates, as WhitePlateWin packs them
            string plates = string.Join(",", Enumerable.Range(0, 100).Select(i => "粤B" + i.ToString("00000")));
            // The plates run from 粤B00000 to 粤B00099, joined by commas.
            var setting = new ThirdpartyDockSetting { PKID = NewId(), DockType = ThirdpartyDockType.Bjqj, DockName = "北京", URL = "http://127.0.0.1:8080/",
                Port = 8080, Param1 = plates, ParamsInfos = "{\"berths\":10}", Remark = "描述" };
            Assert.True(ParkingServices.AddThirdpartyDockSetting(setting));
            // A second setting of the same dock type is refused even though its other fields
            // differ.
            Assert.False(ParkingServices.AddThirdpartyDockSetting(new ThirdpartyDockSetting { DockType = ThirdpartyDockType.Bjqj, URL = "x" }));

            var saved = ParkingServices.QueryThirdpartyDockSettingByDockType(ThirdpartyDockType.Bjqj);
            // Add fills setting.RecordID, which is compared with the stored record.
            Assert.Equal(new object[] { setting.RecordID, "http://127.0.0.1:8080/", 8080, plates, "{\"berths\":10}" },
                new object[] { saved.RecordID, saved.URL, saved.Port, saved.Param1, saved.ParamsInfos });
            Assert.Contains(ParkingServices.QueryThirdpartyDockSettings(), s => s.RecordID == setting.RecordID);

            ParkingServices.RemoveThirdpartyDockSetting(setting.RecordID);
            Assert.Null(ParkingServices.QueryThirdpartyDockSettingByDockType(ThirdpartyDockType.Bjqj));
        }

        // Release-remark presets of the car park, added and deleted.
        [Fact]
        public void PassRemarkPresetsAreAddedAndDeleted()
        {
            // The query's order is not the order of adding: the second preset comes first, so
            // list[1] is the exit preset.
            PassRemarkServices.Add(new BasePassRemark { PKID = pkid, Remark = "临时放行", PassType = PassRemarkType.Exit });
            PassRemarkServices.Add(new BasePassRemark { PKID = pkid, Remark = "访客", PassType = PassRemarkType.Enter });
            var list = PassRemarkServices.QueryByParkingId(pkid);
            Assert.Equal(new[] { "访客", "临时放行" }, list.Select(r => r.Remark));
            Assert.Equal(PassRemarkType.Exit, list[1].PassType);

            // After Delete, QueryByParkingId no longer returns the preset. Its row is still in the
            // table, though, flagged HaveUpdate 1, as the Scalar read shows.
            PassRemarkServices.Delete(list[0].RecordID);
            Assert.Equal("临时放行", PassRemarkServices.QueryByParkingId(pkid).Single().Remark);
            Assert.Equal(1, Convert.ToInt32(Scalar("select HaveUpdate from BasePassRemark where RecordID=@id", "id", list[0].RecordID)));
        }

        // Areas nest one level; add, edit, list and delete; an area with sub-areas or booths is kept.
        [Fact]
        public void AreasAreAddedEditedNestedAndDeleted()
        {
            var root = Area(pkid, "A区");
            var child = Area(pkid, "A区的下级区域", root);
            // The child is numbered after the root has been added, so its AreaNo sorts after the
            // root's.
            Assert.True(string.CompareOrdinal(child.AreaNo, root.AreaNo) > 0);
            Assert.Equal(new[] { root.AreaID, child.AreaID }, ParkAreaServices.GetParkAreaByParkingId(pkid).Select(a => a.AreaID));
            Assert.Equal(child.AreaID, ParkAreaServices.GetParkAreaByMasterId(root.AreaID).Single().AreaID);

            child.AreaName = "地库";
            child.CarbitNum = 5;
            child.NeedToll = YesOrNo.N;
            Assert.True(ParkAreaServices.Update(child));
            var saved = ParkAreaServices.QueryByRecordId(child.AreaID);
            // Update keeps MasterID, so the child stays under the root.
            Assert.Equal(new object[] { "地库", 5, YesOrNo.N, root.AreaID }, new object[] { saved.AreaName, saved.CarbitNum, saved.NeedToll, saved.MasterID });

            // AreaManageControl deletes only an area with no sub-area and no booth.
            var box = Box(root);
            // These two non-empty lists are the conditions under which AreaManageControl keeps an
            // area. The service Delete for the root is called only after both lists are empty.
            Assert.NotEmpty(ParkAreaServices.GetParkAreaByMasterId(root.AreaID));
            Assert.NotEmpty(ParkBoxServices.QueryByParkAreaId(root.AreaID));
            Assert.True(ParkAreaServices.Delete(child.AreaID));
            Assert.True(ParkBoxServices.Delete(box.BoxID));
            Assert.Empty(ParkAreaServices.GetParkAreaByMasterId(root.AreaID));
            Assert.Empty(ParkBoxServices.QueryByParkAreaId(root.AreaID));
            Assert.True(ParkAreaServices.Delete(root.AreaID));
            Assert.Empty(ParkAreaServices.GetParkAreaByParkingId(pkid));
            Assert.Null(ParkAreaServices.QueryByRecordId(root.AreaID));
            // Deleting an id that does not exist returns false.
            Assert.False(ParkAreaServices.Delete(NewId()));
        }

        // A booth with its entry and exit gates, reached from the area, the car park and the gate.
        [Fact]
        public void BoothHoldsItsGates()
        {
            var area = Area(pkid, "A区");
            var box = Box(area, YesOrNo.Y);
            var enter = Gate(box, IoState.In);
            var exit = Gate(box, IoState.Out);
            Assert.True(ParkBoxServices.GetBoxMaxId() > 0);
            // This query is not limited to one park. The booth is set back to N at the end of the
            // test so that it stops counting as a proxy box in the shared database.
            Assert.Equal(YesOrNo.Y, ParkBoxServices.QueryProxyServiceBox().IsProxyClient);

            box.ComputerIP = "127.0.0.2";
            box.IsTalkback = true;
            box.TalkbackPort = 5060;
            Assert.True(ParkBoxServices.Update(box));
            var saved = ParkBoxServices.QueryByParkAreaId(area.AreaID).Single();
            Assert.Equal(new object[] { "127.0.0.2", true, 5060 }, new object[] { saved.ComputerIP, saved.IsTalkback, saved.TalkbackPort });

            // The enum names join as "In,Out", so the entry gate comes before the exit gate in
            // this list.
            Assert.Equal("In,Out", string.Join(",", ParkGateServices.QueryByParkBoxRecordId(box.BoxID).Select(g => g.IoState)));
            Assert.Equal(new[] { enter.GateID, exit.GateID }, ParkGateServices.QueryByParkingId(pkid).Select(g => g.GateID));
            // The area is reached from the gate id alone, through the gate's booth.
            Assert.Equal(area.AreaID, ParkAreaServices.GetParkAreaByParkGateRecordId(exit.GateID).AreaID);
            box.IsProxyClient = YesOrNo.N;
            Assert.True(ParkBoxServices.Update(box));
        }

        // A gate is edited with its expand parameters (one record per gate) and deleted.
        [Fact]
        public void GateIsEditedWithExpandParametersAndDeleted()
        {
            // The booth sits in a park of its own id; the test's pkid is not needed here.
            var box = Box(Area(NewId(), "A区"));
            var gate = Gate(box, IoState.Out);
            gate.LastExitSpanAutoOut = 10;
            gate.OpenPlateBlurryMatch = YesOrNo.Y;
            gate.AutoConfirmrelease = true;
            Assert.True(ParkGateServices.Update(gate));
            ParkGateServices.AddGateExpand(new ParkGateExpand { GateID = gate.GateID, Contact = "张三", Longitude = "114.05" });
            var expand = ParkGateServices.QueryGateExpandsByGateID(gate.GateID).Single();
            expand.Contact = "李四";
            // The second call passes the record read back, so the existing expand is updated
            // rather than added: one row remains, with the new Contact and the old Longitude.
            ParkGateServices.AddGateExpand(expand);

            var saved = ParkGateServices.QueryByRecordId(gate.GateID);
            Assert.Equal(new object[] { 10, YesOrNo.Y, true }, new object[] { saved.LastExitSpanAutoOut, saved.OpenPlateBlurryMatch, saved.AutoConfirmrelease });
            Assert.Equal(new[] { "李四|114.05" }, ParkGateServices.QueryGateExpandsByGateID(gate.GateID).Select(x => x.Contact + "|" + x.Longitude));

            Assert.True(ParkGateServices.Delete(gate.GateID));
            Assert.Null(ParkGateServices.QueryByRecordId(gate.GateID));
            // Deleting the gate leaves its booth with no gates.
            Assert.Empty(ParkGateServices.QueryByParkBoxRecordId(box.BoxID));
        }

        /// <summary>GateInOutRuleWin's save: delete both rule types of the car type, then add the week and the custom rules.</summary>
        private static void SaveRules(string gateId, string carTypeId, string start, List<ParkGateIOTime> custom)
        {
            // Both rule types of this gate and car type are cleared first, so a save replaces them
            // rather than adding to them. Rows of other car types stay.
            ParkGateServices.DelIOTimeByRuleType(gateId, 0, carTypeId);
            ParkGateServices.DelIOTimeByRuleType(gateId, 1, carTypeId);
            Assert.True(ParkGateServices.AddIOTime(Enumerable.Range(0, 7).Select(i => new ParkGateIOTime { GateID = gateId, CarTypeID = carTypeId, RuleType = 0,
                WeekIndex = i, StartTime = start, EndTime = "23:59:59", InOutState = i == 0 ? 1 : 0, RuleDate = DateTime.Now }).ToList()));
            if (custom.Count > 0) Assert.True(ParkGateServices.AddIOTime(custom));
        }

        // The in/out time rules of a gate are kept per car type; saving one car type leaves the others.
        [Fact]
        public void GateInOutRulesAreSavedPerCarType()
        {
            string gateId = NewId(), monthly = NewId(), temp = NewId();
            var holiday = new ParkGateIOTime { GateID = gateId, CarTypeID = monthly, RuleType = 1, RuleDate = DateTime.Today.AddDays(3), StartTime = "09:00:00",
                EndTime = "18:00:00", InOutState = 1 };
            SaveRules(gateId, monthly, "07:00:00", new List<ParkGateIOTime> { holiday });
            SaveRules(gateId, temp, "08:00:00", new List<ParkGateIOTime>());
            // The argument list is built before SaveRules deletes anything. The monthly custom
            // rules are therefore read first and added back after the delete, which keeps the
            // holiday rule.
            SaveRules(gateId, monthly, "06:30:00", ParkGateServices.QueryGateIOTimeByRuleType(gateId, 1).Where(r => r.CarTypeID == monthly).ToList());

            var week = ParkGateServices.QueryGateIOTimeByRuleType(gateId, 0);
            // The count is 7 weekly rows times 2 car types. The monthly set saved twice was
            // replaced, not doubled.
            Assert.Equal(14, week.Count);
            var sunday = week.Single(r => r.CarTypeID == monthly && r.WeekIndex == 0);
            // The stored time is compared by parsing it onto a fixed date, so any string form of
            // 06:30:00 passes.
            Assert.Equal(new DateTime(2018, 5, 19, 6, 30, 0), DateTime.Parse("2018-5-19 " + sunday.StartTime));
            Assert.Equal(1, sunday.InOutState);
            // Saving the monthly rules again left the temporary car type's 08:00:00 rows as they
            // were.
            Assert.All(week.Where(r => r.CarTypeID == temp), r => Assert.Equal("08:00:00", r.StartTime));
            var custom = ParkGateServices.QueryGateIOTimeByRuleType(gateId, 1).Single();
            Assert.Equal(new object[] { monthly, holiday.RuleDate, "09:00:00", 1 }, new object[] { custom.CarTypeID, custom.RuleDate, custom.StartTime, custom.InOutState });
        }

        // A gate's devices are added, edited and deleted; the brand setting rewrites every device.
        [Fact]
        public void DevicesAreAddedEditedAndDeleted()
        {
            var gate = Gate(Box(Area(NewId(), "A区")), IoState.In);
            int maxId = ParkDeviceServices.GetDeviceMaxId();
            var device = Device(gate, "127.0.0.10");
            // The largest device id grows once a device is added.
            Assert.True(ParkDeviceServices.GetDeviceMaxId() > maxId);

            device.IpAddr = "127.0.0.11";
            device.DisplayMode = 1;
            device.IsSVoice = true;
            Assert.True(ParkDeviceServices.Update(device));
            var saved = ParkDeviceServices.QueryParkDeviceByGateRecordId(gate.GateID).Single();
            Assert.Equal(new object[] { "127.0.0.11", 1, true, DeviceType.yisui, DeviceTypeBK.JH2 },
                new object[] { saved.IpAddr, saved.DisplayMode, saved.IsSVoice, saved.DeviceType, saved.ControllerType });

            // SettingDeviceTypeWin: every device (here: ours among all) takes the brand, board and its defaults.
            foreach (var d in ParkDeviceServices.QueryParkDeviceAll().Where(d => d.GateID == gate.GateID))
            {
                // The filter lets only this gate's devices through, so devices that other tests
                // left in the shared database are not rewritten.
                d.DeviceType = DeviceType.hx;
                d.ControllerType = DeviceTypeBK.东方德安;
                d.IpPort = 0;
                Assert.True(ParkDeviceServices.Update(d));
            }
            saved = ParkDeviceServices.QueryParkDeviceByGateRecordId(gate.GateID).Single();
            Assert.Equal(new object[] { DeviceType.hx, DeviceTypeBK.东方德安, 0 }, new object[] { saved.DeviceType, saved.ControllerType, saved.IpPort });

            Assert.True(ParkDeviceServices.Delete(device.DeviceID));
            Assert.Empty(ParkDeviceServices.QueryParkDeviceByGateRecordId(gate.GateID));
            Assert.DoesNotContain(ParkDeviceServices.QueryParkDeviceAll(), d => d.DeviceID == device.DeviceID);
        }

        // The quick setup of one booth with one entry and one exit, one camera each, saved in one go.
        [Fact]
        public void QuickSetupSavesBoothGatesAndCameras()
        {
            var box = Box(Area(NewId(), "A区"));
            var enter = Gate(box, IoState.In);
            var exit = Gate(box, IoState.Out);
            Device(enter, "127.0.0.20");
            Device(exit, "127.0.0.21");

            // The devices are read back from the database rather than taken from what Device
            // returned.
            var enterDevice = ParkDeviceServices.QueryParkDeviceByGateRecordId(enter.GateID).Single();
            var exitDevice = ParkDeviceServices.QueryParkDeviceByGateRecordId(exit.GateID).Single();
            box.ComputerIP = "127.0.0.30";
            enter.GateName = "东门入口";
            enter.IsEnterConfirm = YesOrNo.Y;
            exit.YelowIsInOut = true;
            enterDevice.IpAddr = "127.0.0.22";
            // with PlatformIP naming the platform host, the board list holds value 12 alone
            enterDevice.ControllerType = (DeviceTypeBK)global::Common.Utilities.Helpers.EnumHelper.GetEnumContextList(typeof(DeviceTypeBK)).Single(c => c.EnumValue == 12).EnumValue;
            exitDevice.DeviceType = DeviceType.hy;
            // The non-short-circuit & runs every Update even if an earlier one returns false, so
            // all five saves happen before the combined result is asserted.
            Assert.True(ParkDeviceServices.Update(enterDevice) & ParkDeviceServices.Update(exitDevice) & ParkGateServices.Update(enter)
                & ParkGateServices.Update(exit) & ParkBoxServices.Update(box));

            var gates = ParkGateServices.QueryByParkBoxRecordId(box.BoxID);
            // gates[0] is taken as the entry gate and gates[1] as the exit gate, the order in
            // which they were added.
            Assert.Equal(new object[] { "东门入口", YesOrNo.Y, true }, new object[] { gates[0].GateName, gates[0].IsEnterConfirm, gates[1].YelowIsInOut });
            Assert.Equal(new object[] { "127.0.0.22", DeviceTypeBK.AKCOLOLED }, ParkDeviceServices.QueryParkDeviceByGateRecordId(enter.GateID).Select(d => new object[] { d.IpAddr, d.ControllerType }).Single());
            Assert.Equal(DeviceType.hy, ParkDeviceServices.QueryParkDeviceByGateRecordId(exit.GateID).Single().DeviceType);
            Assert.Equal("127.0.0.30", ParkBoxServices.QueryByParkAreaId(box.AreaID).Single().ComputerIP);
            // ParkGateServices.Update marks the gate for upload, so HaveUpdate reads 1.
            Assert.Equal(1, Convert.ToInt32(Scalar("select HaveUpdate from ParkGate where GateID=@id", "id", enter.GateID)));
        }
    }
}
