// Example: start the platform stand-in (stubs/PlatformServer) on 127.0.0.1, download a car park's
// base data into the database that App.config names, as the first-run set-up does
// (InitDataPlatFromControl), and print what arrived.
using System;
using System.Threading;
using Common.Services;
using Framework.Common.PlatformDataSync;
using Platform;

namespace PlatformSync
{
    class Program
    {
        static void Main()
        {
            using (var server = new PlatformServer(PlatformServer.FreePort()))
            {
                server.Offer("EX1", "ParkArea", "AreaID",
                    new { AreaID = "EX-AREA-1", AreaName = "地面区", PKID = "EX-PK" },
                    new { AreaID = "EX-AREA-2", AreaName = "地下区", PKID = "EX-PK" });
                server.Offer("EX1", "ParkCarType", "CarTypeID", new { CarTypeID = "EX-TYPE-1", CarTypeName = "临时车", PKID = "EX-PK" });

                var done = new ManualResetEventSlim();
                DownloadBasedataTask.GetInstance().OnDownloadProcessChanged += (errorMsg, msg, process) =>
                {
                    if (errorMsg != "") Console.WriteLine("error: " + errorMsg);
                    if (process == 100) done.Set();
                };
                DownloadBasedataTask.GetInstance().Start(server.Url, "EX1", false);
                done.Wait();
            }

            var areas = ParkAreaServices.GetParkAreaByParkingId("EX-PK");
            Console.WriteLine("ParkArea: " + areas.Count);
            foreach (var area in areas) Console.WriteLine("  " + area.AreaName);
            var carTypes = ParkCarTypeServices.QueryParkCarTypeByParkingId("EX-PK");
            Console.WriteLine("ParkCarType: " + carTypes.Count);
            foreach (var carType in carTypes) Console.WriteLine("  " + carType.CarTypeName);
        }
    }
}
