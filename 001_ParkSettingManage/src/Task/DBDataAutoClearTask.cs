/*
 * Purges database rows and image folders that are older than a configured number of months.
 * ClearData is polled, and when a run is due AutoClearData sets IsRunClearing and starts
 * DoClearData on a background thread. That worker deletes from five tables in fixed-size batches,
 * optimizes each table, removes dated image folders and stores the finish time. ShowClearProcess
 * carries status text from the worker thread; its first argument is true only on the final
 * notification. GetInstance hands out one shared instance.
 */
using System;
using System.IO;
using System.Threading;
using Common.DataAccess;
using Framework.Utils;
using ParkSetting.Common;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Task
{
    public class DBDataAutoClearTask
    {

        #region 属性
        private static DBDataAutoClearTask _Task;
        /// <summary>
        /// Set for the whole run; ClearData returns immediately while it is true.
        /// </summary>
        private bool IsRunClearing = false;
        public static DBDataAutoClearTask GetInstance()
        {
            if (_Task == null)
            {
                _Task = new DBDataAutoClearTask();
            }
            return _Task;
        }

        public event Action<bool, string, string> ShowClearProcess;
        /// <summary>
        /// An empty last-clear time starts a run at once. Otherwise more than one whole day must
        /// have passed and the poll must fall in the 3 o'clock hour; e.g. 50 hours since the last
        /// run gives Days 2 and qualifies between 03:00 and 03:59.
        /// </summary>
        public void ClearData()
        {
            if (IsRunClearing)
            {
                return;
            }
            if (ShareData.LastClearDbDataTime.IsEmpty())
            {
                //启动后自动清理
                AutoClearData();
                return;
            }
            //清理时间是否超过1天
            if ((DateTime.Now - ShareData.LastClearDbDataTime.ToDateTime()).Days > 1 &&
                DateTime.Now.Hour == 3)
            {
                AutoClearData();
                return;
            }
        }
        

        #endregion

        #region 事件

        #endregion

        #region 方法
        private void AutoClearData()
        {
            IsRunClearing = true;
            if (ShowClearProcess != null)
                ShowClearProcess(false, "数据清理中....", "");
            Thread thread = new Thread(DoClearData);
            thread.IsBackground = true;
            // The number of months to keep travels as the thread argument and is converted with
            // ToInt in the worker.
            thread.Start(ShareData.AutoClearDbDataSaveMonth);
        }
        private void DoClearData(object savedatamonth)
        {
            try
            {
                // The cutoff is now minus this many months, so e.g. 3 keeps the last three months.
                // The cutoff is recomputed for every batch.
                int saveDataMonth = savedatamonth.ToInt();
                string sql = string.Empty;
                //parkIORecord 出场
                
                while (true)
                {
                    // Deletes at most 5000 exited records per statement and repeats until one
                    // statement affects no rows. Because DoExecuteNonQuery returns 0 on error, a
                    // failing statement also ends the loop.
                    sql = string.Format("delete from parkiorecord where IsExit =1 and LastUpdateTime<'{0}' limit 5000 ", DateTime.Now.AddMonths(-saveDataMonth).ToString("yyyy-MM-dd HH:mm:ss"));
                    int v = DoExecuteNonQuery(sql);
                    Thread.Sleep(100);
                    if (v <= 0)
                        break;
                }
                // OPTIMIZE TABLE runs after each table's deletes to reclaim the freed space.
                sql = string.Format("OPTIMIZE TABLE parkiorecord");
                DoExecuteNonQuery(sql);
                if (ShowClearProcess != null)
                    ShowClearProcess(false, "出场记录清理完成,开始清理交班记录...", "");
                
                Thread.Sleep(1000);
                //交班记录
                while (true)
                {
                    sql = string.Format("delete from parkchangeshiftrecord where LastUpdateTime<'{0}' limit 5000 ", DateTime.Now.AddMonths(-saveDataMonth).ToString("yyyy-MM-dd HH:mm:ss"));
                    int v = DoExecuteNonQuery(sql);
                    Thread.Sleep(100);
                    if (v <= 0)
                        break;
                }
                sql = string.Format("OPTIMIZE TABLE parkchangeshiftrecord");
                DoExecuteNonQuery(sql);
                if (ShowClearProcess != null)
                    ShowClearProcess(false, "交班记录清理完成,开始清理事件...", "");

                Thread.Sleep(1000);
                //parkEvent
                while (true)
                {
                    sql = string.Format("delete from parkevent where LastUpdateTime<'{0}' limit 5000 ", DateTime.Now.AddMonths(-saveDataMonth).ToString("yyyy-MM-dd HH:mm:ss"));
                    int v = DoExecuteNonQuery(sql).ToInt();
                    Thread.Sleep(100);
                    if (v <= 0)
                        break;
                }

                sql = string.Format("OPTIMIZE TABLE parkevent");
                DoExecuteNonQuery(sql);
                if (ShowClearProcess != null)
                    ShowClearProcess(false, "事件记录清理完成,开始在场记录....", "");

                Thread.Sleep(1000);
                //parkiorecord
                while (true)
                {
                    // The second pass over parkiorecord removes records still marked as not
                    // exited, using the same cutoff.
                    sql = string.Format("delete from parkiorecord where IsExit =0 and LastUpdateTime<'{0}' limit 5000 ", DateTime.Now.AddMonths(-saveDataMonth).ToString("yyyy-MM-dd HH:mm:ss"));
                    int v = DoExecuteNonQuery(sql);
                    Thread.Sleep(100);
                    if (v <= 0) break;
                }

                sql = string.Format("OPTIMIZE TABLE parkiorecord");
                DoExecuteNonQuery(sql);
                if (ShowClearProcess != null)
                    ShowClearProcess(false, "在场记录清理完成,开始订单记录....", "");
                Thread.Sleep(1000);
                //订单网上缴费信息
                while (true)
                {
                    sql = string.Format("delete from parkorder where LastUpdateTime<'{0}' limit 5000 ", DateTime.Now.AddMonths(-saveDataMonth).ToString("yyyy-MM-dd HH:mm:ss"));
                    int v = DoExecuteNonQuery(sql);
                    Thread.Sleep(100);
                    if (v <= 0) break;
                }
                sql = string.Format("OPTIMIZE TABLE parkorder");
                DoExecuteNonQuery(sql);

                //清理图片（本机没有该车场的图片目录时跳过）
                if (Directory.Exists(Path.Combine(ShareData.Parkinfo.ImagePath, ShareData.Parkinfo.PKName)))
                foreach (string item in System.IO.Directory.GetDirectories(Path.Combine(ShareData.Parkinfo.ImagePath, ShareData.Parkinfo.PKName)))
                {
                    DirectoryInfo di = new DirectoryInfo(item);
                    // Each subfolder name is parsed as a date with ToDateTime. Folders dated on or
                    // before the cutoff are deleted together with all their contents.
                    if (di.Exists && di.Name.ToDateTime() <= DateTime.Now.AddMonths(-saveDataMonth))
                    {
                        System.IO.Directory.Delete(item, true);
                        if (ShowClearProcess != null)
                        {
                            ShowClearProcess(false, "正在清理图片" + item, "");
                        }
                    }
                }

                if (ShowClearProcess != null)
                    ShowClearProcess(false, "数据清理完成....", "");
                Thread.Sleep(3000);

                
                // The flag is cleared and the final event is raised before the finish time is
                // stored.
                IsRunClearing = false;
                if (ShowClearProcess != null)
                    ShowClearProcess(true, "数据清理完成....", "");
                // Only a completed run records the time. After an exception the old time stays, so
                // the next poll that meets ClearData's conditions runs again.
                string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                IsolatedStorageHelper.LastClearDbDataTime = time;
                ShareData.LastClearDbDataTime = time;
            }
            catch(Exception ex)
            {
                
                // Any exception skips the remaining steps. The error is shown for 20 seconds
                // before the flag clears and the final event fires.
                ShareData.Loger.Error(ex);
                if (ShowClearProcess != null)
                    ShowClearProcess(false, ex.Message, ex.Message);
                Thread.Sleep(20000);
                IsRunClearing = false;
                if (ShowClearProcess != null)
                    ShowClearProcess(true, "数据清理完成....", "");
            }
        }

        /// <summary>
        /// Runs one statement on a connection from CreateReadConnection, with the timeout given in
        /// minutes: 30 by default, or 1800 seconds. Returns the affected row count, or 0 after
        /// logging the failed SQL.
        /// </summary>
        private int DoExecuteNonQuery(string cmdsql, int timeoutmin = 30)
        {
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    db.ClearParameters();
                    return db.ExecuteNonQuery(cmdsql, timeoutmin * 60);

                }

            }
            catch (Exception ex)
            {
                ShareData.Loger.Error("执行sql异常:" + cmdsql, ex);
            }
            return 0;
        }
        
        #endregion
    }
}
