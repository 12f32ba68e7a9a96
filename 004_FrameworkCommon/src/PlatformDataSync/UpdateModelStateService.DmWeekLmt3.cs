/*
 * Writes a batch of DmWeekLmt3 records to the local database as an upsert keyed on RecordID: for
 * each model it first checks whether a row with that RecordID exists, then runs either a
 * full-column update or an insert. One connection and one command object serve every statement in
 * the batch, so parameters are cleared before each statement and each reader is closed before the
 * next statement runs. Every model whose write changes at least one row is reported back as an
 * UploadResult. Any exception stops the batch and is logged, then rethrown, and rows already
 * written for earlier models stay in place.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Utilities;

namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {

        /// <summary>
        /// Instance logger. The catch block below writes to it at Fatal level.
        /// </summary>
        protected Logger logger = LogManager.GetLogger("上传下载");


        static ConcurrentDictionary<string, DateTime> conOrderDic = new ConcurrentDictionary<string, DateTime>();

        /// <summary>
        /// 上传周期控制锁定信息表
        /// </summary>
        /// <param name="listmodel"></param>
        public List<UploadResult> UpdateDmWeekLmt3(List<DmWeekLmt3> listmodel)
        {
            // Holds one entry per model whose statement changed at least one row, in input order.
            // For example, with three models where only the second RecordID already exists, the
            // first is inserted, the second is updated and the third is inserted, giving three
            // entries if each statement affects one row.
            List<UploadResult> resultLsit = new List<UploadResult>();
            // No transaction is opened, so a failure partway through leaves earlier models
            // committed while the caller gets only the exception.
            try
            {
                // This single connection is used for the SELECT, UPDATE and INSERT of every model,
                // and the using block disposes it even when an exception escapes.
                using (DbOperator com = ConnectionManager.CreateReadConnection())
                {
                    // An empty list runs no SQL and returns an empty result. A null list throws
                    // NullReferenceException, which is logged and rethrown by the catch below.
                    foreach (var model in listmodel)
                    {
                        //判断是否存在
                        string sql = "select ID from DmWeekLmt3 where RecordID=@RecordID ";
                        // The command is reused for every statement, so parameters left by the
                        // previous model's update or insert are cleared before the lookup binds
                        // RecordID.
                        com.ClearParameters();
                        com.AddParameter("RecordID", model.RecordID);
                        // Only the presence of a row matters here: the ID column is selected but
                        // never read. If several rows share a RecordID, the update below changes
                        // all of them.
                        using (DbDataReader reader = com.ExecuteReader(sql.ToString()))
                        {
                            if (reader.Read())
                            {
                                // The reader is closed before the next statement runs on the same
                                // connection, because the reader is otherwise still open inside
                                // its using block.
                                reader.Close();

                                // Every data column is overwritten from the model, including all
                                // forty LmtIndex columns. ID is not in the SET list, so the
                                // existing row's ID is kept.
                                sql = string.Format(@"update DmWeekLmt3 set ChildID=@ChildID,DeviceID=@DeviceID,LmtIndex1=@LmtIndex1,LmtIndex2=@LmtIndex2,LmtIndex3=@LmtIndex3,LmtIndex4=@LmtIndex4,
LmtIndex5=@LmtIndex5,LmtIndex6=@LmtIndex6,LmtIndex7=@LmtIndex7,LmtIndex8=@LmtIndex8,LmtIndex9=@LmtIndex9,LmtIndex10=@LmtIndex10,LmtIndex11=@LmtIndex11,LmtIndex12=@LmtIndex12,LmtIndex13=@LmtIndex13,LmtIndex14=@LmtIndex14,LmtIndex15=@LmtIndex15,LmtIndex16=@LmtIndex16,
LmtIndex17=@LmtIndex17,LmtIndex18=@LmtIndex18,LmtIndex19=@LmtIndex19,LmtIndex20=@LmtIndex20,LmtIndex21=@LmtIndex21,LmtIndex22=@LmtIndex22,LmtIndex23=@LmtIndex23,LmtIndex24=@LmtIndex24,LmtIndex25=@LmtIndex25,LmtIndex26=@LmtIndex26,LmtIndex27=@LmtIndex27,LmtIndex28=@LmtIndex28,LmtIndex29=@LmtIndex29,
LmtIndex30=@LmtIndex30,LmtIndex31=@LmtIndex31,LmtIndex32=@LmtIndex32,LmtIndex33=@LmtIndex33,LmtIndex34=@LmtIndex34,LmtIndex35=@LmtIndex35,LmtIndex36=@LmtIndex36,LmtIndex37=@LmtIndex37,LmtIndex38=@LmtIndex38,LmtIndex39=@LmtIndex39,LmtIndex40=@LmtIndex40,
WeekType=@WeekType,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime  
                                                where RecordId=@RecordId ");
                                
                                // The parameters bound for the lookup are cleared, and RecordID is
                                // bound again further down for the WHERE clause.
                                com.ClearParameters();
                                com.AddParameter("ChildID", model.ChildID);
                                com.AddParameter("DeviceID", model.DeviceID);
                                com.AddParameter("LmtIndex1", model.LmtIndex1);
                                com.AddParameter("LmtIndex2", model.LmtIndex2);
                                com.AddParameter("LmtIndex3", model.LmtIndex3);
                                com.AddParameter("LmtIndex4", model.LmtIndex4);
                                com.AddParameter("LmtIndex5", model.LmtIndex5);
                                com.AddParameter("LmtIndex6", model.LmtIndex6);
                                com.AddParameter("LmtIndex7", model.LmtIndex7);
                                com.AddParameter("LmtIndex8", model.LmtIndex8);
                                com.AddParameter("LmtIndex9", model.LmtIndex9);
                                com.AddParameter("LmtIndex10", model.LmtIndex10);
                                com.AddParameter("LmtIndex11", model.LmtIndex11);
                                com.AddParameter("LmtIndex12", model.LmtIndex12);
                                com.AddParameter("LmtIndex13", model.LmtIndex13);
                                com.AddParameter("LmtIndex14", model.LmtIndex14);
                                com.AddParameter("LmtIndex15", model.LmtIndex15);
                                com.AddParameter("LmtIndex16", model.LmtIndex16);
                                com.AddParameter("LmtIndex17", model.LmtIndex17);
                                com.AddParameter("LmtIndex18", model.LmtIndex18);
                                com.AddParameter("LmtIndex19", model.LmtIndex19);
                                com.AddParameter("LmtIndex20", model.LmtIndex20);
                                com.AddParameter("LmtIndex21", model.LmtIndex21);
                                com.AddParameter("LmtIndex22", model.LmtIndex22);
                                com.AddParameter("LmtIndex23", model.LmtIndex23);
                                com.AddParameter("LmtIndex24", model.LmtIndex24);
                                com.AddParameter("LmtIndex25", model.LmtIndex25);
                                com.AddParameter("LmtIndex26", model.LmtIndex26);
                                com.AddParameter("LmtIndex27", model.LmtIndex27);
                                com.AddParameter("LmtIndex28", model.LmtIndex28);
                                com.AddParameter("LmtIndex29", model.LmtIndex29);
                                com.AddParameter("LmtIndex30", model.LmtIndex30);
                                com.AddParameter("LmtIndex31", model.LmtIndex31);
                                com.AddParameter("LmtIndex32", model.LmtIndex32);
                                com.AddParameter("LmtIndex33", model.LmtIndex33);
                                com.AddParameter("LmtIndex34", model.LmtIndex34);
                                com.AddParameter("LmtIndex35", model.LmtIndex35);
                                com.AddParameter("LmtIndex36", model.LmtIndex36);
                                com.AddParameter("LmtIndex37", model.LmtIndex37);
                                com.AddParameter("LmtIndex38", model.LmtIndex38);
                                com.AddParameter("LmtIndex39", model.LmtIndex39);
                                com.AddParameter("LmtIndex40", model.LmtIndex40);
                                com.AddParameter("WeekType", model.WeekType);
                                com.AddParameter("RecordID", model.RecordID);
                                // LastUpdateTime is always the local time at the moment of
                                // writing. Any value carried by the model is not used.
                                com.AddParameter("LastUpdateTime", DateTime.Now);
                                com.AddParameter("HaveUpdate", model.HaveUpdate);
                                com.AddParameter("DataStatus", model.DataStatus);
                                
                                // A count of zero, for example if the row was removed between the
                                // lookup and this update, leaves the model out of the result
                                // without raising an error.
                                if (com.ExecuteNonQuery(sql) > 0)
                                {
                                    // The reported ID is the one carried by the incoming model,
                                    // not a value read from the database.
                                    resultLsit.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                // No row matched RecordID, so the same connection is freed from
                                // the reader before the insert runs.
                                reader.Close();
                                // The column list matches the update's set except that RecordID is
                                // written as a value here. ID is not among the inserted columns.
                                sql = string.Format(@"insert into DmWeekLmt3(ChildID,DeviceID,LmtIndex1,LmtIndex2,LmtIndex3,LmtIndex4,LmtIndex5,LmtIndex6,LmtIndex7,LmtIndex8,LmtIndex9,LmtIndex10,LmtIndex11,LmtIndex12,LmtIndex13,LmtIndex14,LmtIndex15,LmtIndex16,LmtIndex17,LmtIndex18,LmtIndex19,
LmtIndex20,LmtIndex21,LmtIndex22,LmtIndex23,LmtIndex24,LmtIndex25,LmtIndex26,LmtIndex27,LmtIndex28,LmtIndex29,LmtIndex30,LmtIndex31,LmtIndex32,LmtIndex33,LmtIndex34,LmtIndex35,LmtIndex36,LmtIndex37,LmtIndex38,LmtIndex39,LmtIndex40,WeekType,RecordID,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@ChildID,@DeviceID,@LmtIndex1,@LmtIndex2,@LmtIndex3,@LmtIndex4,@LmtIndex5,@LmtIndex6,@LmtIndex7,@LmtIndex8,@LmtIndex9,@LmtIndex10,@LmtIndex11,@LmtIndex12,@LmtIndex13,@LmtIndex14,@LmtIndex15,@LmtIndex16,@LmtIndex17,@LmtIndex18,@LmtIndex19,
@LmtIndex20,@LmtIndex21,@LmtIndex22,@LmtIndex23,@LmtIndex24,@LmtIndex25,@LmtIndex26,@LmtIndex27,@LmtIndex28,@LmtIndex29,@LmtIndex30,@LmtIndex31,@LmtIndex32,@LmtIndex33,@LmtIndex34,@LmtIndex35,@LmtIndex36,@LmtIndex37,@LmtIndex38,@LmtIndex39,@LmtIndex40,@WeekType,@RecordID,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                
                                com.ClearParameters();
                                com.AddParameter("ChildID", model.ChildID);
                                com.AddParameter("DeviceID", model.DeviceID);
                                com.AddParameter("LmtIndex1", model.LmtIndex1);
                                com.AddParameter("LmtIndex2", model.LmtIndex2);
                                com.AddParameter("LmtIndex3", model.LmtIndex3);
                                com.AddParameter("LmtIndex4", model.LmtIndex4);
                                com.AddParameter("LmtIndex5", model.LmtIndex5);
                                com.AddParameter("LmtIndex6", model.LmtIndex6);
                                com.AddParameter("LmtIndex7", model.LmtIndex7);
                                com.AddParameter("LmtIndex8", model.LmtIndex8);
                                com.AddParameter("LmtIndex9", model.LmtIndex9);
                                com.AddParameter("LmtIndex10", model.LmtIndex10);
                                com.AddParameter("LmtIndex11", model.LmtIndex11);
                                com.AddParameter("LmtIndex12", model.LmtIndex12);
                                com.AddParameter("LmtIndex13", model.LmtIndex13);
                                com.AddParameter("LmtIndex14", model.LmtIndex14);
                                com.AddParameter("LmtIndex15", model.LmtIndex15);
                                com.AddParameter("LmtIndex16", model.LmtIndex16);
                                com.AddParameter("LmtIndex17", model.LmtIndex17);
                                com.AddParameter("LmtIndex18", model.LmtIndex18);
                                com.AddParameter("LmtIndex19", model.LmtIndex19);
                                com.AddParameter("LmtIndex20", model.LmtIndex20);
                                com.AddParameter("LmtIndex21", model.LmtIndex21);
                                com.AddParameter("LmtIndex22", model.LmtIndex22);
                                com.AddParameter("LmtIndex23", model.LmtIndex23);
                                com.AddParameter("LmtIndex24", model.LmtIndex24);
                                com.AddParameter("LmtIndex25", model.LmtIndex25);
                                com.AddParameter("LmtIndex26", model.LmtIndex26);
                                com.AddParameter("LmtIndex27", model.LmtIndex27);
                                com.AddParameter("LmtIndex28", model.LmtIndex28);
                                com.AddParameter("LmtIndex29", model.LmtIndex29);
                                com.AddParameter("LmtIndex30", model.LmtIndex30);
                                com.AddParameter("LmtIndex31", model.LmtIndex31);
                                com.AddParameter("LmtIndex32", model.LmtIndex32);
                                com.AddParameter("LmtIndex33", model.LmtIndex33);
                                com.AddParameter("LmtIndex34", model.LmtIndex34);
                                com.AddParameter("LmtIndex35", model.LmtIndex35);
                                com.AddParameter("LmtIndex36", model.LmtIndex36);
                                com.AddParameter("LmtIndex37", model.LmtIndex37);
                                com.AddParameter("LmtIndex38", model.LmtIndex38);
                                com.AddParameter("LmtIndex39", model.LmtIndex39);
                                com.AddParameter("LmtIndex40", model.LmtIndex40);
                                com.AddParameter("WeekType", model.WeekType);
                                com.AddParameter("RecordID", model.RecordID);
                                // As in the update branch, the write time comes from the local
                                // clock and not from the model.
                                com.AddParameter("LastUpdateTime", DateTime.Now);
                                com.AddParameter("HaveUpdate", model.HaveUpdate);
                                com.AddParameter("DataStatus", model.DataStatus);
                                
                                if (com.ExecuteNonQuery(sql) > 0)
                                {
                                    // Inserted models are reported in the same form as updated
                                    // ones, so the caller cannot tell from the result which branch
                                    // ran.
                                    resultLsit.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the method name and the exception message are logged, not the inner
                // exception or the stack trace.
                logger.Fatal("上传下载信息异常：UpdateDmWeekLmt3()" + ex.Message + "\r\n");
                // The caller receives the exception instead of a partial list, even though models
                // before the failing one have already been written.
                throw ex;
            }
            // Reached only when every model has been processed without an exception.
            return resultLsit;

        }
    }
}
