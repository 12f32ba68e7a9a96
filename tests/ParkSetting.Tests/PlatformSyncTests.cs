/*
 * Runs the platform sync tasks against an in-memory PlatformServer on a free loopback port and
 * checks the rows they leave in the shared test database through TestDb's Scalar and Execute. Each
 * test seeds the server with Offer, Refuse and Approved, starts a task with the server's Url and
 * site "P1", then waits either on the task's progress event reaching 100 or by polling server or
 * database state with WaitFor. Fresh ids from NewId keep one test's assertions clear of rows left
 * in the shared database by earlier runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.DataAccess;
using Common.Entities;
using Framework.Common.PlatformDataSync;
using Platform;
using Xunit;

using static ParkSetting.Tests.TestDb;

namespace ParkSetting.Tests
{
    /// <summary>The platform data sync against a local platform (PlatformServer) and the test database.</summary>
    public class PlatformSyncTests
    {
        private static string NewId()
        {
            // "N" gives 32 hex digits without hyphens; a new value on each call keeps keys from
            // clashing across runs.
            return Guid.NewGuid().ToString("N");
        }

        private static bool WaitFor(Func<bool> done, int seconds)
        {
            // Polls every 200 ms and returns true as soon as done holds.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(200))
            {
                if (done()) return true;
            }
            // One last check after the deadline, so a condition that became true during the final
            // sleep still passes.
            return done();
        }

        // Every parking type of the site is fetched, paged types page by page (400 a page), and
        // the rows are stored with their values as synced (HaveUpdate=0) whatever the platform sent;
        // a type the platform answers with a failure code is left out without stopping the run.
        [Fact]
        public void FullDownloadStoresEveryPageAsSyncedAndSkipsARefusedType()
        {
            using (var server = new PlatformServer(PlatformServer.FreePort()))
            {
                string area = NewId(), otherSite = NewId(), village = NewId(), employee = NewId(), dept = NewId();
                server.Offer("P1", "BaseDept", "DeptID", new { DeptID = dept, DeptName = "保安部" });
                server.Offer("P1", "ParkArea", "AreaID", new { AreaID = area, AreaName = "A区", PKID = "P1", HaveUpdate = 1 });
                // Offered to site P2; the server keys offers by proxyNo and site, so a P1 download
                // must not receive it (checked below).
                server.Offer("P2", "ParkArea", "AreaID", new { AreaID = otherSite, AreaName = "别处", PKID = "P2" });
                server.Offer("P1", "BaseVillage", "VID", new { VID = village, VName = "小区" });
                // Refused after being offered: every BaseVillage call now answers subCode 2002, so
                // VName stays null while the other types still arrive.
                server.Refuse("BaseVillage");
                // 401 rows against 400 a page: page 1 is Skip(0).Take(400), page 2 is
                // Skip(400).Take(400), which gives 1 row; the count of 401 proves both pages were
                // fetched.
                server.Offer("P1", "EmployeePlate", "PlateID", Enumerable.Range(0, 401)
                    .Select(i => (object)new { PlateID = NewId(), EmployeeID = employee, PlateNo = "粤B" + i.ToString("00000"), HaveUpdate = 1 }).ToArray());
                var task = new DownloadBasedataTask();
                var progress = new List<string>();
                var done = new ManualResetEventSlim();
                // Each report's error text is collected; the assertion over progress then requires
                // every one to be empty, the refused type included.
                task.OnDownloadProcessChanged += (err, msg, p) => { progress.Add(err); if (p >= 100) done.Set(); };

                task.Start(server.Url, "P1");

                Assert.True(done.Wait(120000));
                Assert.Equal(0, Convert.ToInt32(Scalar("select HaveUpdate from ParkArea where AreaID=@id", "id", area)));
                Assert.Equal("A区", Scalar("select AreaName from ParkArea where AreaID=@id", "id", area));
                Assert.Null(Scalar("select AreaName from ParkArea where AreaID=@id", "id", otherSite));
                Assert.Null(Scalar("select VName from BaseVillage where VID=@id", "id", village));
                Assert.Equal("保安部", Scalar("select DeptName from BaseDept where DeptID=@id", "id", dept));
                Assert.Equal(401L, Convert.ToInt64(Scalar("select count(*) from EmployeePlate where EmployeeID=@id and HaveUpdate=0", "id", employee)));
                Assert.Contains("/apiEmployeePlate/listPageByProxyNo", server.Requests);
                Assert.All(progress, Assert.Empty);
            }
        }

        // Changes are fetched only once the platform approves the site; stored rows are
        // confirmed back by their sync key. One table asked for (DownloadCurrTableData) is fetched
        // and confirmed at once, approval or not.
        [Fact]
        public void IncrementalDownloadWaitsForApprovalThenStoresAndConfirms()
        {
            using (var server = new PlatformServer(PlatformServer.FreePort()))
            {
                string area = NewId(), carType = NewId();
                server.Offer("P1", "ParkArea", "AreaID", new { AreaID = area, AreaName = "B区", PKID = "P1", HaveUpdate = 1 });
                // whetherToExamine now answers subCode 2001; the task is expected to report the
                // refusal and never ask for listLatestByProxyNo.
                server.Approved = false;
                var waiting = new DownloadNeedUpdateBasedataTask();
                var refused = new ManualResetEventSlim();
                waiting.OnDownloadProcessChanged += (err, msg, p) => { if (err == "暂未开通平台管理功能") refused.Set(); };
                waiting.Start(server.Url, "P1", 40);
                Assert.True(refused.Wait(10000));
                Assert.DoesNotContain(server.Requests, r => r.EndsWith("listLatestByProxyNo"));

                server.Offer("P1", "ParkCarType", "CarTypeID", new { CarTypeID = carType, CarTypeName = "月租车", PKID = "P1" });
                // Asked on the unapproved task, only ParkCarType is fetched and confirmed; the
                // ParkArea row must stay unconfirmed.
                waiting.DownloadCurrTableData("ParkCarType");
                // Confirmed holds CarTypeID values because Offer named CarTypeID as this type's
                // key.
                Assert.True(WaitFor(() => server.Confirmed.Contains(carType), 30));
                Assert.Equal("月租车", Scalar("select CarTypeName from ParkCarType where CarTypeID=@id", "id", carType));
                Assert.DoesNotContain(area, server.Confirmed);

                server.Approved = true;
                // A new task once approved: listLatestByProxyNo serves only P1 rows whose key is
                // not yet in Confirmed, so the area comes now and the car type does not come
                // again.
                var task = new DownloadNeedUpdateBasedataTask();
                var done = new ManualResetEventSlim();
                task.OnDownloadProcessChanged += (err, msg, p) => { if (p >= 100) done.Set(); };
                task.Start(server.Url, "P1", 40);

                Assert.True(done.Wait(120000));
                Assert.Equal(0, Convert.ToInt32(Scalar("select HaveUpdate from ParkArea where AreaID=@id", "id", area)));
                Assert.Contains(area, server.Confirmed);
            }
        }

        // The door-access run stores visitor device grants and door events too, and confirms
        // them by their sync keys so the platform stops offering them.
        [Fact]
        public void ChannelDownloadStoresVisitorGrantsAndDoorEventsAndConfirmsThem()
        {
            using (var server = new PlatformServer(PlatformServer.FreePort()))
            {
                string grant = NewId(), doorEvent = NewId();
                server.Offer("P1", "VisitorDevGrant", "GrantID", new { GrantID = grant, HaveUpdate = 1 });
                server.Offer("P1", "DoorEvent", "RecordID", new { RecordID = doorEvent, HaveUpdate = 1 });
                var task = new DownloadNeedUpdateBasedataTask();

                // The trailing true starts the door-access run that this test expects to cover
                // VisitorDevGrant and DoorEvent.
                task.Start(server.Url, "P1", 40, true);

                // Both keys in Confirmed show each record was stored and then confirmed by its
                // sync key.
                Assert.True(WaitFor(() => server.Confirmed.Contains(grant) && server.Confirmed.Contains(doorEvent), 60));
                Assert.Equal(0, Convert.ToInt32(Scalar("select HaveUpdate from VisitorDevGrant where GrantID=@id", "id", grant)));
                Assert.Equal(0, Convert.ToInt32(Scalar("select HaveUpdate from DoorEvent where RecordID=@id", "id", doorEvent)));
            }
        }

        // Rows changed locally (HaveUpdate=1) are posted to the platform and then marked
        // synced; a site the platform has not approved sends only its village, company and park.
        [Fact]
        public void UploadPostsChangedRowsThenMarksThemSynced()
        {
            using (var server = new PlatformServer(PlatformServer.FreePort()))
            {
                string area = NewId(), village = NewId();
                // Seeded directly with HaveUpdate=1 so the row counts as changed locally.
                Execute("insert into ParkArea(AreaID,AreaName,HaveUpdate,LastUpdateTime) values(@id,'C区',1,now() - interval 1 minute)", "id", area);
                Execute("insert into BaseVillage(VID,VName,HaveUpdate,LastUpdateTime) values(@id,'小区',1,now() - interval 1 minute)", "id", village);

                server.Approved = false;
                var refused = new UploadBasedataTask();
                refused.Start(server.Url, "P1", 40);
                try
                {
                    Assert.True(WaitFor(() => server.UploadedOf("BaseVillage").Any(r => (string)r["VID"] == village), 30));
                    Assert.True(WaitFor(() => Convert.ToInt32(Scalar("select HaveUpdate from BaseVillage where VID=@id", "id", village)) == 0, 10));
                    // Without approval only the village, company and park types are posted, so
                    // ParkArea has nothing uploaded.
                    Assert.Empty(server.UploadedOf("ParkArea"));
                }
                finally
                {
                    // Stopped in finally so a failed assertion still ends the task before the next
                    // run starts.
                    refused.Stop();
                }
                // Checked after Stop: the area is still pending, so the approved task below has it
                // to send.
                Assert.Equal(1, Convert.ToInt32(Scalar("select HaveUpdate from ParkArea where AreaID=@id", "id", area)));

                server.Approved = true;
                var task = new UploadBasedataTask();
                task.Start(server.Url, "P1", 40);
                try
                {
                    // UploadedOf is keyed by type alone, as the upload body names no site.
                    Assert.True(WaitFor(() => server.UploadedOf("ParkArea").Any(r => (string)r["AreaID"] == area), 30));
                    Assert.True(WaitFor(() => Convert.ToInt32(Scalar("select HaveUpdate from ParkArea where AreaID=@id", "id", area)) == 0, 10));
                }
                finally
                {
                    task.Stop();
                }
            }
        }

        // A record downloaded again updates its row (found by the sync key) instead of adding one.
        [Fact]
        public void StoringARecordAgainUpdatesItsRow()
        {
            string area = NewId();
            var service = new UpdateModelStateService();
            // Calls the store directly with no server, giving the same AreaID twice with different
            // names.
            var first = service.UpdateParkArea(new List<ParkArea> { new ParkArea { AreaID = area, AreaName = "旧", PKID = "P1" } });
            var second = service.UpdateParkArea(new List<ParkArea> { new ParkArea { AreaID = area, AreaName = "新", PKID = "P1" } });

            // RecordID is the AreaID, the sync key a download confirms back with.
            Assert.Equal(area, first.Single().RecordID);
            Assert.Equal(area, second.Single().RecordID);
            // One row with the second name shows the second store updated the row rather than
            // adding one.
            Assert.Equal(1L, Convert.ToInt64(Scalar("select count(*) from ParkArea where AreaID=@id", "id", area)));
            Assert.Equal("新", Scalar("select AreaName from ParkArea where AreaID=@id", "id", area));
        }
    }
}
