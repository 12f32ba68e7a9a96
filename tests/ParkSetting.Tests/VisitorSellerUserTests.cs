using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Common.Core.Security;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.Condition;
using Common.Entities.Enum;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Entities.WX;
using Common.Services;
using Common.Services.Park;
using Common.Services.Statistics;
using Xunit;

using static ParkSetting.Tests.TestDb;

namespace ParkSetting.Tests
{
    /// <summary>
    /// Visitors, merchants and discounts, roles, users,
    /// operator log, through the services with the arguments the screens pass.
    /// </summary>
    public class VisitorSellerUserTests
    {
        /// <summary>
        /// Computed once when the class is first used, so every test measures its times from the
        /// same midnight. Visits, entries and log rows are all placed at hour offsets from this
        /// value.
        /// </summary>
        private static readonly DateTime Today = DateTime.Now.Date;

        private static string NewId()
        {
            // Format "N" gives 32 hex digits without hyphens, and the first 12 are kept. Keys,
            // plates and accounts built from this value therefore differ on each run, so the
            // filters below only match rows the same test inserted.
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        private static VisitorInfo NewVisitor(string plate, string name)
        {
            // The visit runs 08:00 to 18:00 today, in state 1 with two people. It has one
            // ParkVisitor child with fixed park and visitor keys. Entries and orders are judged
            // against this window in the in/out test.
            return new VisitorInfo
            {
                RecordID = NewId(), VisitorNo = "V" + plate, VisitorName = name, PlateNumber = plate, VisitorState = 1, VisitorCount = 2,
                BeginDate = Today.AddHours(8), EndDate = Today.AddHours(18),
                ParkVisitors = new List<ParkVisitor> { new ParkVisitor { RecordID = NewId(), PKID = "P", VID = "V" } }
            };
        }

        private static VisitorInfoCondition Condition(string plate, int state = 0)
        {
            // The window is all of today, and phone and name are blank strings rather than null.
            // With the default state 0, the first search below counts both visitors, which are
            // stored in state 1.
            return new VisitorInfoCondition { PlateNumber = plate, VisitorMobilePhone = "", VisitorName = "", StartTime = Today, EndTime = Today.AddDays(1), VisitorState = state };
        }

        // Add, edit, soft delete (state 2) and the paged search with its state filter.
        [Fact]
        public void VisitorIsAddedEditedSoftDeletedAndPaged()
        {
            // Both visitors share this unique plate, so a search by plate counts exactly these two
            // rows.
            string plate = "粤V" + NewId();
            VisitorInfo visitor = NewVisitor(plate, "张三");
            Assert.True(ParkVisitorServices.Add(visitor));
            Assert.True(ParkVisitorServices.Add(NewVisitor(plate, "李四")));

            visitor.VisitorName = "张三丰";
            Assert.True(ParkVisitorServices.Edit(visitor));
            int count;
            // With one row per page, count still reports 2 while the page holds one visitor. So
            // count is the total match count, not the length of the returned page.
            List<VisitorInfo> page = ParkVisitorServices.QueryPage(Condition(plate), 1, 1, out count);
            Assert.Equal(2, count);
            Assert.Single(page);
            // This search has no plate, only the edited name. Finding the row shows that Edit
            // saved the new name and left plate and count as added.
            page = ParkVisitorServices.QueryPage(new VisitorInfoCondition { VisitorName = "张三丰", StartTime = Today, EndTime = Today.AddDays(1) }, 20, 1, out count);
            Assert.Contains(page, v => v.RecordID == visitor.RecordID && v.PlateNumber == plate && v.VisitorCount == 2);

            // State 2 marks the soft delete. The row stays stored and is found again by a search
            // for that state.
            visitor.VisitorState = 2;
            ParkVisitorServices.Edit(visitor);
            Assert.DoesNotContain(ParkVisitorServices.QueryPage(Condition(plate, 1), 20, 1, out count), v => v.RecordID == visitor.RecordID);
            // Only the edited visitor is in state 2; the other one with the same plate stays in
            // state 1.
            Assert.Single(ParkVisitorServices.QueryPage(Condition(plate, 2), 20, 1, out count));
            // A visit that ends before the searched day is not listed.
            Assert.Empty(ParkVisitorServices.QueryPage(new VisitorInfoCondition { PlateNumber = plate, StartTime = Today.AddDays(1), EndTime = Today.AddDays(2) }, 20, 1, out count));
        }

        // Each entry inside the visit is a row with the sums of its orders; deleted orders and
        // entries outside the visit are left out.
        [Fact]
        public void VisitorEntriesCarryTheirOrderFees()
        {
            string plate = "粤W" + NewId();
            Assert.True(ParkVisitorServices.Add(NewVisitor(plate, "王五")));
            string inVisit = NewId();
            // TestDb's Execute takes the SQL, then alternating parameter names and values. Entries
            // are written directly because the visitor service has no way to add them.
            const string io = "insert into ParkIORecord(RecordID,PlateNumber,EntranceTime) values(@R,@P,@T)";
            // 09:00 lies inside the 08:00–18:00 visit, and 20:00 below lies outside it, so only
            // this entry may be listed.
            Execute(io, "R", inVisit, "P", plate, "T", Today.AddHours(9));
            Execute(io, "R", NewId(), "P", plate, "T", Today.AddHours(20));
            // TagID links an order to its entry's RecordID. Only orders tied to the in-visit entry
            // are written.
            const string order = "insert into ParkOrder(RecordID,TagID,Amount,PayAmount,UnPayAmount,Status) values(@R,@T,@A,@P,@U,@S)";
            Execute(order, "R", NewId(), "T", inVisit, "A", 10m, "P", 6m, "U", 4m, "S", 1);
            Execute(order, "R", NewId(), "T", inVisit, "A", 5m, "P", 5m, "U", 0m, "S", 1);
            // This order has status -1 and must be left out. Otherwise the sums below would become
            // 115, 11 and 104.
            Execute(order, "R", NewId(), "T", inVisit, "A", 100m, "P", 0m, "U", 100m, "S", -1);

            int count;
            // Only the 09:00 entry forms a row. Amount 10 + 5 = 15, PayAmount 6 + 5 = 11 and
            // UnPayAmount 4 + 0 = 4, with the -1 order excluded.
            VisitorInfo row = Assert.Single(ParkVisitorServices.QueryPageInOut(Condition(plate), 20, 1, out count));
            Assert.Equal(1, count);
            Assert.Equal("王五", row.VisitorName);
            Assert.Equal(15m, row.Amount);
            Assert.Equal(11m, row.PayAmount);
            Assert.Equal(4m, row.UnPayAmount);
        }

        // Merchant and discount rule
        // added, edited, listed; a deleted one is no longer listed.
        [Fact]
        public void MerchantAndDiscountRuleAreKeptAndDeleted()
        {
            // SellerID is not set here, yet it is read after Add. The test relies on Add filling
            // the key into this object, and DerateID likewise.
            ParkSeller seller = new ParkSeller { SellerName = "商户" + NewId(), SellerNo = NewId(), PWD = "1", PKID = "P", Creditline = 50 };
            Assert.True(ParkSellerServices.Add(seller));
            ParkDerate derate = new ParkDerate { SellerID = seller.SellerID, Name = "两小时", DerateType = DerateType.FullFeeOnTime };
            Assert.True(ParkDerateServices.Add(derate));

            seller.Addr = "一号街";
            string msg;
            // Creditline is checked again after this edit, so ModifySeller must keep fields the
            // edit did not change.
            Assert.True(ParkSellerServices.ModifySeller(seller, out msg));
            derate.DerateType = DerateType.FullFeeAuthorization;
            Assert.True(ParkDerateServices.Update(derate));
            ParkSeller stored = ParkSellerServices.QueryAll().Single(s => s.SellerID == seller.SellerID);
            Assert.Equal("一号街", stored.Addr);
            Assert.Equal(50, stored.Creditline);
            Assert.Equal(DerateType.FullFeeAuthorization, Assert.Single(ParkDerateServices.QueryBySellerID(seller.SellerID)).DerateType);

            Assert.True(ParkDerateServices.Delete(derate.DerateID));
            Assert.Empty(ParkDerateServices.QueryBySellerID(seller.SellerID));
            Assert.True(ParkSellerServices.Delete(seller.SellerID));
            Assert.DoesNotContain(ParkSellerServices.QueryAll(), s => s.SellerID == seller.SellerID);
            // A seller that does not exist makes ModifySeller return false and set a non-empty
            // message through msg.
            Assert.False(ParkSellerServices.ModifySeller(new ParkSeller { SellerID = NewId() }, out msg));
            Assert.NotEmpty(msg);
        }

        // A top-up raises the balance and is listed and summed among the top-up records.
        [Fact]
        public void MerchantTopUpRaisesBalanceAndIsRecorded()
        {
            // A fresh park id keeps the recharge statistics, filtered by ParkingID, limited to
            // this seller's orders.
            string pkid = NewId();
            ParkSeller seller = new ParkSeller { SellerName = "商户" + NewId(), PKID = pkid, Balance = 20 };
            ParkSellerServices.Add(seller);
            Assert.True(ParkSellerServices.SellerCharge(seller.SellerID, 50.5m, "U1", OrderPayWay.NO, "", ""));
            Assert.True(ParkSellerServices.SellerCharge(seller.SellerID, 10m, "U1", OrderPayWay.PayCash, "", "现金"));
            // An unknown seller id is refused, so the balance reflects only the two successful
            // top-ups: 20 + 50.5 + 10 = 80.5.
            Assert.False(ParkSellerServices.SellerCharge(NewId(), 10m, "U1", OrderPayWay.NO, "", ""));
            Assert.Equal(80.5m, ParkSellerServices.QueryAll().Single(s => s.SellerID == seller.SellerID).Balance);

            InParams sp = new InParams { ParkingID = pkid, StartTime = Today, EndTime = Today.AddDays(1), SellerID = seller.SellerID, ReportType = ReportType.Seller };
            // With one record per page, Total is still 2. The single order returned is the later
            // top-up, whose NewMoney is the balance after it, 80.5.
            var page = StatisticsServices.Search_SellerRecharge(sp, 1, 1);
            Assert.Equal(2, page.Total);
            ParkOrder latest = Assert.Single(page.OrderList);
            Assert.Equal(OrderType.商家充值, latest.OrderType);
            Assert.Equal(80.5m, latest.NewMoney);
            // SS sums the top-up amounts only, 50.5 + 10 = 60.5. The opening balance of 20 is not
            // part of it.
            Assert.Equal(60.5m, StatisticsServices.Search_SellerRechargeAmountCount(sp).SS);
            // A seller id with no records gives a total of 0 rather than failing.
            sp.SellerID = NewId();
            Assert.Equal(0, StatisticsServices.Search_SellerRecharge(sp, 50, 1).Total);
        }

        // A used discount coupon is listed with its rule, merchant and entry, filtered by
        // merchant and status, and summed; the fee calculation's free time is stored.
        [Fact]
        public void UsedDiscountIsListedWithItsRuleAndSummed()
        {
            string pkid = NewId(), plate = "粤D" + NewId(), ioId = NewId(), couponId = NewId();
            ParkSeller seller = new ParkSeller { SellerName = "商户" + NewId(), PKID = pkid };
            ParkSellerServices.Add(seller);
            ParkDerate derate = new ParkDerate { SellerID = seller.SellerID, Name = "全免", DerateType = DerateType.FullFeeAuthorization };
            ParkDerateServices.Add(derate);
            Execute("insert into ParkIORecord(RecordID,PlateNumber,EntranceTime) values(@R,@P,@T)", "R", ioId, "P", plate, "T", Today.AddHours(7));
            const string coupon = "insert into ParkCarDerate(CarDerateID,CarDerateNo,DerateID,PKID,IORecordID,PlateNumber,Status,FreeMoney,CreateTime) values(@C,@N,@D,@K,@I,@P,@S,@M,@T)";
            // The used coupon, status 2, is tied to the 07:00 entry and frees 8.
            Execute(coupon, "C", couponId, "N", "NO1", "D", derate.DerateID, "K", pkid, "I", ioId, "P", plate, "S", 2, "M", 8m, "T", Today.AddHours(8));
            // The second coupon has status 0 and no entry, because IORecordID is null. It only
            // adds to the -1 listing and the sum.
            Execute(coupon, "C", NewId(), "N", "NO2", "D", derate.DerateID, "K", pkid, "I", null, "P", plate, "S", 0, "M", 3m, "T", Today.AddHours(9));

            // Status -1 lists coupons of every status. Both coupons count, and ZK sums their
            // FreeMoney: 8 + 3 = 11.
            InParams sp = new InParams { ParkingID = pkid, Status = -1, PlateNumber = "", StartTime = Today, EndTime = Today.AddDays(1), SellerID = seller.SellerID, ReportType = ReportType.CarDerates };
            Assert.Equal(2, StatisticsServices.Search_CarDerates(sp, 50, 1).Total);
            Assert.Equal(11m, StatisticsServices.Search_CarDeratesAmountCount(sp).ZK);
            sp.Status = 2;
            // With status 2, only NO1 remains.
            ParkCarDerate used = Assert.Single(StatisticsServices.Search_CarDerates(sp, 50, 1).CarDerateList);
            Assert.Equal("NO1", used.DerateCode);
            Assert.Equal(seller.SellerName, used.SellerName);
            Assert.Equal(8m, used.DerateValue);
            // InTime comes from the linked entry's EntranceTime, not from the coupon's CreateTime
            // at 08:00. The seller name is reached through the rule's SellerID.
            Assert.Equal(Today.AddHours(7), used.InTime);
            Assert.Equal(DerateType.FullFeeAuthorization, used.Derate.DerateType);
            sp.SellerID = NewId();
            // An unknown seller makes the discount sum 0, not null.
            Assert.Equal(0m, StatisticsServices.Search_CarDeratesAmountCount(sp).ZK);

            // Only CarDerateID and FreeTime are set. The stored value is then read back with a
            // direct query instead of through the service.
            Assert.True(ParkCarDerateServices.UpadteFreeTime(new ParkCarDerate { CarDerateID = couponId, FreeTime = 90 }));
            using (DbOperator db = ConnectionManager.CreateReadConnection())
            {
                db.AddParameter("C", couponId);
                Assert.Equal(90, Convert.ToInt32(db.ExecuteScalar("select FreeTime from ParkCarDerate where CarDerateID=@C")));
            }
        }

        // A role's grants decide
        // CheckUserAuthorize; saving replaces them, deleting the role withdraws them.
        [Fact]
        public void RolePermissionsDecideTheUsersAuthorization()
        {
            string cpid = NewId(), userId = NewId();
            // AddSysRole fills role.RecordID, which the update, the user mapping and the grants
            // below all use.
            SysRoles role = new SysRoles { RoleName = "收费员", CPID = cpid };
            Assert.True(SysRolesServies.AddSysRole(role));
            role.RoleName = "值班员";
            Assert.True(SysRolesServies.UpdateRole(role));
            Assert.Equal("值班员", Assert.Single(SysRolesServies.QuerySysRolesByCompanyId(cpid)).RoleName);
            // The user gets permissions only through this one mapping to the role; no grant is
            // made to the user directly.
            SysUserServices.Add(new SysUser { RecordID = userId, UserAccount = "u" + userId, CPID = cpid },
                new List<SysUserRolesMapping> { new SysUserRolesMapping { RecordID = NewId(), UserRecordID = userId, RoleID = role.RecordID } });

            // Both the parent code and the child code are granted. The checks below show that a
            // code is allowed only when it is itself among the grants.
            Assert.True(SysRoleAuthorizeServices.Add(Grants(role.RecordID, "PK0106", "PK010601")));
            Assert.True(SysRoleAuthorizeServices.CheckUserAuthorize(userId, "PK010601"));
            Assert.False(SysRoleAuthorizeServices.CheckUserAuthorize(userId, "PK0103"));
            // A user id without mappings is refused even for a code that the role holds.
            Assert.False(SysRoleAuthorizeServices.CheckUserAuthorize(NewId(), "PK010601"));

            // Add replaces the role's whole grant set instead of adding to it. Afterwards only
            // PK0103 is listed, and PK010601 no longer passes.
            Assert.True(SysRoleAuthorizeServices.Add(Grants(role.RecordID, "PK0103")));
            Assert.Equal(new[] { "PK0103" }, SysRoleAuthorizeServices.QuerySysRoleAuthorizeByRoleId(role.RecordID).Select(a => a.ModuleID));
            Assert.False(SysRoleAuthorizeServices.CheckUserAuthorize(userId, "PK010601"));
            // Del removes all grants of the role by role id, while the role and the user's mapping
            // stay.
            Assert.True(SysRoleAuthorizeServices.Del(role.RecordID));
            Assert.False(SysRoleAuthorizeServices.CheckUserAuthorize(userId, "PK0103"));

            // Grants are made again so that deleting the role, not Del, is what withdraws PK0108.
            SysRoleAuthorizeServices.Add(Grants(role.RecordID, "PK0108"));
            Assert.True(SysRolesServies.DeleteRoleByRecordId(role.RecordID));
            Assert.False(SysRoleAuthorizeServices.CheckUserAuthorize(userId, "PK0108"));
            Assert.Empty(SysRolesServies.QuerySysRolesByCompanyId(cpid));
        }

        /// <summary>
        /// ModuleName copies the module id, and every grant is flagged as a system default.
        /// </summary>
        private static List<SysRoleAuthorize> Grants(string roleId, params string[] modules)
        {
            return modules.Select(m => new SysRoleAuthorize { RecordID = NewId(), RoleID = roleId, ModuleID = m, ModuleName = m, IsSystemDefault = true }).ToList();
        }

        // A user of the park's company with roles; the password is stored as MD5; a blank
        // password on edit keeps it; deletion hides the user.
        [Fact]
        public void UserWithRolesKeepsItsMd5Password()
        {
            string cpid = NewId(), vid = NewId(), pkid = NewId(), userId = NewId(), account = "u" + NewId();
            // The user carries only the company id. Finding it by park relies on this park →
            // village → company chain.
            Execute("insert into BaseVillage(VID,CPID) values(@V,@C);insert into BaseParkinfo(PKID,VID) values(@P,@V)", "V", vid, "C", cpid, "P", pkid);
            SysRoles r1 = new SysRoles { RoleName = "甲", CPID = cpid }, r2 = new SysRoles { RoleName = "乙", CPID = cpid };
            SysRolesServies.AddSysRole(r1);
            SysRolesServies.AddSysRole(r2);
            // The caller hashes the password with MD5.Encrypt. The stored value is later compared
            // with the same hash.
            SysUser user = new SysUser { RecordID = userId, UserAccount = account, UserName = "操作员", Password = MD5.Encrypt("123"), CPID = cpid, DisPlayFeeScale = 0.8m };
            Assert.True(SysUserServices.Add(user, Mappings(userId, r1)));

            SysUser stored = SysUserServices.QuerySysUserByUserAccount(account);
            Assert.Equal(MD5.Encrypt("123"), stored.Password);
            Assert.Equal(0.8m, stored.DisPlayFeeScale);
            Assert.Contains(SysUserServices.QuerySysUserByParkingId(pkid), u => u.RecordID == userId);
            Assert.Equal("甲", Assert.Single(SysRolesServies.QuerySysRolesByUserId(userId)).RoleName);

            // A blank password on Update keeps the stored hash of "123". The mapping list passed
            // here replaces r1 with r2.
            user.Password = "";
            user.UserName = "值班员";
            Assert.True(SysUserServices.Update(user, Mappings(userId, r2)));
            stored = SysUserServices.QuerySysUserByRecordId(userId);
            Assert.Equal(MD5.Encrypt("123"), stored.Password);
            Assert.Equal("值班员", stored.UserName);
            List<string> roleIds = SysUserServices.QuerySysUserRolesMappingByUserId(userId).Select(m => m.RoleID).ToList();
            // Role ids come from the user's mappings, and exactly one role, 乙, is found, so the
            // old mapping to 甲 is gone.
            Assert.Equal("乙", Assert.Single(SysRolesServies.QuerySysRolesByRoleIds(roleIds)).RoleName);

            // After Delete the user can no longer be found by account, and its role mappings are
            // gone too.
            Assert.True(SysUserServices.Delete(userId));
            Assert.Null(SysUserServices.QuerySysUserByUserAccount(account));
            Assert.Empty(SysUserServices.QuerySysUserRolesMappingByUserId(userId));
        }

        /// <summary>
        /// Gives the user exactly one mapping, to the given role.
        /// </summary>
        private static List<SysUserRolesMapping> Mappings(string userId, SysRoles role)
        {
            return new List<SysUserRolesMapping> { new SysUserRolesMapping { RecordID = NewId(), UserRecordID = userId, RoleID = role.RecordID } };
        }

        // The log is paged newest first, by operator account and by a keyword in plate or text.
        [Fact]
        public void OperatorLogIsPagedAndFiltered()
        {
            string account = "op" + NewId(), plate = "粤L" + NewId();
            // Describe is backquoted because it is a reserved word in MySQL. LogFrom 0 is the
            // value that the ClientSide filter below must match.
            const string log = "insert into OperateLog(Operator,PlateNumber,`Describe`,OperateTime,LogFrom) values(@O,@P,@D,@T,0)";
            // The three entries, at 01:00, 02:00 and 03:00, let the order of the results be
            // checked.
            Execute(log, "O", account, "P", plate, "D", "修改车辆", "T", Today.AddHours(1));
            Execute(log, "O", account, "P", "", "D", "删除 " + plate, "T", Today.AddHours(2));
            Execute(log, "O", account, "P", "", "D", "登录", "T", Today.AddHours(3));

            OperateLogCondition condition = new OperateLogCondition { LogFrom = LogFrom.ClientSide, UserAccount = account, KeyWord = "", StartTime = Today, EndTime = Today.AddDays(1) };
            int count;
            // With one row per page, the newest entry, 登录 at 03:00, comes first, and count still
            // reports all three.
            Assert.Equal("登录", Assert.Single(OperateLogServices.QueryPage(condition, 1, 1, out count)).Describe);
            Assert.Equal(3, count);
            condition.KeyWord = plate;
            // The keyword matches the plate column of the 01:00 entry and the text of the 02:00
            // entry. They come back newest first, and 登录 matches neither.
            Assert.Equal(new[] { "删除 " + plate, "修改车辆" }, OperateLogServices.QueryPage(condition, 20, 1, out count).Select(l => l.Describe));
            condition.UserAccount = NewId();
            // An account with no entries yields an empty page even though the keyword still
            // matches.
            Assert.Empty(OperateLogServices.QueryPage(condition, 20, 1, out count));
        }

        // The permission tree RoleManageControl builds from SystemModule.xml: one root (only the
        // first root is saved), unique module ids (a duplicate stops the load), every parent
        // present, and a node for each menu page code.
        [Fact]
        public void SystemModuleFileMakesOneTreeWithTheMenuCodes()
        {
            // The modules are the direct children of the root element, and each must carry
            // ModuleID and ParentID attributes.
            XElement[] modules = XDocument.Load(SystemModulePath()).Root.Elements().ToArray();
            string[] ids = modules.Select(m => m.Attribute("ModuleID").Value).ToArray();
            Assert.Equal(ids.Length, ids.Distinct().Count());
            // Exactly one module has an empty ParentID, so the modules form a single tree.
            Assert.Single(modules, m => m.Attribute("ParentID").Value == "");
            // Each non-empty ParentID names a module in the same file, so no node is left without
            // its parent.
            Assert.All(modules, m => Assert.True(m.Attribute("ParentID").Value == "" || ids.Contains(m.Attribute("ParentID").Value)));
            Assert.All(modules, m => Assert.True(m.Attribute("ModuleName") != null && m.Attribute("SystemDefault") != null));
            // Every listed menu code must appear among the module ids; the file may hold more.
            Assert.Subset(new HashSet<string>(ids), new HashSet<string> { "PK0101", "PK0102", "PK0103", "PK0104", "PK0105", "PK0106", "PK0108", "VR0101", "PK01060104", "VR01010103" });
        }

        /// <summary>
        /// CallerFilePath is filled in at compile time with this source file's path. Two levels up
        /// from its folder lead to the folder holding 001_ParkSettingManage, so the test needs the
        /// source tree present at that path.
        /// </summary>
        private static string SystemModulePath([CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), "..", "..", "001_ParkSettingManage", "src", "SystemModule.xml");
        }
    }
}
