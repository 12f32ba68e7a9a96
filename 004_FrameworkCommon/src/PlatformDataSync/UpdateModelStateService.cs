/*
 * Copies batches of synced parking records into four local tables: ParkCarDerate, ParkDerate,
 * ParkDerateIntervar and ParkBlacklist, using one method per table. Each method opens one
 * connection from ConnectionManager.CreateReadConnection and walks the input list in order. For
 * each model it looks up the row by the record's business key, then closes the reader and runs
 * either an update or an insert. It returns an UploadResult for every model whose write affected
 * at least one row. The methods share no state apart from the class's logger and the shared
 * DbOperator pattern, and no call order between them is required. Any exception is logged as fatal
 * and rethrown.
 */
using Common.Core;
using Common.DataAccess;
using Common.Entities.BaseData;
using Common.Entities.Parking;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {
        #region MyRegion
        /// <summary>
        /// 上传商家优免惠
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<global::Common.Entities.BaseData.UploadResult> UpdateParkCarDerate(List<global::Common.Entities.ParkCarDerate> listmodel)
        {
            // The result holds one entry per model whose write affected at least one row, so
            // callers can match RecordID values to see which records landed. An empty input list
            // still opens and disposes a connection and returns an empty list.
            List<global::Common.Entities.BaseData.UploadResult> listresult = new List<UploadResult>();
            try
            {
                // One connection serves the whole batch. The lookup and the write for every model
                // run on it in turn, and the using block disposes it when the loop ends or an
                // exception escapes.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    // Models are handled one at a time in list order, with no transaction shown.
                    // If a model fails partway, the earlier models stay written but the method
                    // throws instead of returning their results. A CarDerateID repeated later in
                    // the list finds the row its earlier occurrence wrote on this connection, so
                    // it takes the update path.
                    foreach (global::Common.Entities.ParkCarDerate model in listmodel)
                    {
                        // This existence check uses CarDerateID. Only whether a row comes back
                        // matters; the selected ID value is never read.
                        string cmdCheckexist = "select ID from ParkCarDerate where CarDerateID=@CarDerateID ";
                        // Parameters live on the shared DbOperator, so they are cleared before
                        // each statement. Otherwise the previous model's write parameters would
                        // still be attached to this lookup.
                        db.ClearParameters();
                        db.AddParameter("CarDerateID", model.CarDerateID);
                        using (System.Data.Common.DbDataReader dr = db.ExecuteReader(cmdCheckexist.ToString()))
                        {
                            // A returned row means the record exists locally and is overwritten;
                            // no row means it is inserted. Both branches close the reader first so
                            // the connection is not still busy with it when the write runs.
                            if (dr.Read())
                            {
                                dr.Close();
                                // Every listed column except the CarDerateID key is overwritten
                                // from the model. Any field the model leaves at its default
                                // replaces whatever the local row held.
                                cmdCheckexist = string.Format(@"update ParkCarDerate set CarDerateNo=@CarDerateNo,DerateID=@DerateID,FreeTime=@FreeTime,FreeMoney=@FreeMoney,PlateNumber=@PlateNumber,Remark=@Remark,OperatorId=@OperatorId,BuildTime=@BuildTime,
                                CardNo=@CardNo,IORecordID=@IORecordID,Status=@Status,CreateTime=@CreateTime,ExpiryTime=@ExpiryTime,PKID=@PKID,AreaID=@AreaID,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime,DerateQRCodeID=@DerateQRCodeID,CancelOperatorId=@CancelOperatorId,CancelTime=@CancelTime,CancelRemark=@CancelRemark
                                where CarDerateID=@CarDerateID ");
                                // The lookup's CarDerateID parameter is still attached at this
                                // point, so the list is cleared again. CarDerateID is re-added
                                // further down for the where clause.
                                db.ClearParameters();
                                db.AddParameter("CarDerateNo", model.CarDerateNo);
                                db.AddParameter("DerateID", model.DerateID);
                                db.AddParameter("FreeTime", model.FreeTime);
                                db.AddParameter("FreeMoney", model.FreeMoney);
                                // A null plate number is stored as an empty string rather than
                                // passed as null. AreaID gets the same substitution below.
                                db.AddParameter("PlateNumber", model.PlateNumber == null ? "" : model.PlateNumber);
                                db.AddParameter("CardNo", model.CardNo);
                                db.AddParameter("IORecordID", model.IORecordID);
                                db.AddParameter("Status", model.Status);
                                // DateTime.MinValue stands for an unset time and is sent as
                                // DBNull. For example, a model with ExpiryTime left at default
                                // writes NULL instead of year 1; ExpiryTime below follows the same
                                // rule.
                                if (model.CreateTime == DateTime.MinValue)
                                {
                                    db.AddParameter("CreateTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("CreateTime", model.CreateTime);
                                }
                                if (model.ExpiryTime == DateTime.MinValue)
                                {
                                    db.AddParameter("ExpiryTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("ExpiryTime", model.ExpiryTime);
                                }
                                db.AddParameter("PKID", model.PKID);
                                db.AddParameter("AreaID", model.AreaID == null ? "" : model.AreaID);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                db.AddParameter("Remark", model.Remark);
                                db.AddParameter("DerateQRCodeID", model.DerateQRCodeID);
                                // LastUpdateTime is stamped with the local clock at write time and
                                // is not taken from the model, so it records when this sync
                                // touched the row.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("CarDerateID", model.CarDerateID);
                                db.AddParameter("CancelOperatorId", model.CancelOperatorId);
                                // CancelTime and BuildTime are passed through as they are, without
                                // the MinValue-to-DBNull step used for CreateTime and ExpiryTime.
                                db.AddParameter("CancelTime", model.CancelTime); 
                                db.AddParameter("CancelRemark", model.CancelRemark);
                                db.AddParameter("OperatorId", model.OperatorId);
                                db.AddParameter("BuildTime", model.BuildTime);
                                // Success is recorded only when the affected-row count is above
                                // zero. RecordID carries the business key, and ID echoes the
                                // incoming model's ID, not the ID selected from the local table.
                                if (db.ExecuteNonQuery(cmdCheckexist) > 0)
                                {
                                    listresult.Add(new UploadResult { RecordID = model.CarDerateID, ID = model.ID });
                                }//更新成功
                            }
                            else
                            {
                                dr.Close();
                                // The insert supplies CarDerateID from the model so later lookups
                                // can match it. Otherwise the column list and values mirror the
                                // update branch.
                                cmdCheckexist = string.Format(@"insert into ParkCarDerate( CarDerateID,CarDerateNo,DerateID,FreeTime,FreeMoney,PlateNumber,
                                                                CardNo,IORecordID,Status,CreateTime,ExpiryTime,PKID,AreaID,HaveUpdate,DataStatus,LastUpdateTime,Remark,DerateQRCodeID,CancelOperatorId,CancelTime,CancelRemark,OperatorId,BuildTime)
                                                                values(@CarDerateID,@CarDerateNo,@DerateID,@FreeTime,@FreeMoney,@PlateNumber,
                                                                @CardNo,@IORecordID,@Status,@CreateTime,@ExpiryTime,@PKID,@AreaID,@HaveUpdate,@DataStatus,@LastUpdateTime,@Remark,@DerateQRCodeID,@CancelOperatorId,@CancelTime,@CancelRemark,@OperatorId,@BuildTime)");
                                db.ClearParameters();
                                db.AddParameter("CarDerateID", model.CarDerateID);
                                db.AddParameter("CarDerateNo", model.CarDerateNo);
                                db.AddParameter("DerateID", model.DerateID);
                                db.AddParameter("FreeTime", model.FreeTime);
                                db.AddParameter("FreeMoney", model.FreeMoney);
                                db.AddParameter("PlateNumber", model.PlateNumber == null ? "" : model.PlateNumber);
                                db.AddParameter("CardNo", model.CardNo);
                                db.AddParameter("IORecordID", model.IORecordID);
                                db.AddParameter("Status", model.Status);
                                // This is the same MinValue-to-DBNull rule as the update branch,
                                // so both paths store an unset time the same way.
                                if (model.CreateTime == DateTime.MinValue)
                                {
                                    db.AddParameter("CreateTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("CreateTime", model.CreateTime);
                                }
                                if (model.ExpiryTime == DateTime.MinValue)
                                {
                                    db.AddParameter("ExpiryTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("ExpiryTime", model.ExpiryTime);
                                }
                                db.AddParameter("PKID", model.PKID);
                                db.AddParameter("AreaID", model.AreaID == null ? "" : model.AreaID);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                db.AddParameter("Remark", model.Remark);
                                db.AddParameter("DerateQRCodeID", model.DerateQRCodeID);
                                // As on the update path, the row's LastUpdateTime is the local
                                // write time, not a value carried on the model.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("CancelOperatorId", model.CancelOperatorId);
                                db.AddParameter("CancelTime", model.CancelTime);
                                db.AddParameter("CancelRemark", model.CancelRemark);
                                db.AddParameter("OperatorId", model.OperatorId);
                                db.AddParameter("BuildTime", model.BuildTime);
                                // Inserted rows are reported exactly like updated ones, so the
                                // result does not show which path a model took.
                                if (db.ExecuteNonQuery(cmdCheckexist) > 0)
                                {
                                    listresult.Add(new UploadResult { RecordID = model.CarDerateID, ID = model.ID });
                                }
                              
                            }

                        }

                    }

                }
            }
            catch (Exception e)
            {
                // Any failure is logged with only the exception message and then rethrown,
                // including a null listmodel reaching the foreach. The caller gets the exception
                // and none of the results gathered so far.
                logger.Fatal("上传下载商家优免券异常：UploadParkCarDerate()" + e.Message + "\r\n");
                throw e;
            }
            // Execution reaches here only when every model's lookup and write completed without
            // throwing.
            return listresult;
        }

        /// <summary>
        /// 上传商家优免
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<global::Common.Entities.BaseData.UploadResult> UpdateParkDerate(List<global::Common.Entities.ParkDerate> listmodel)
        {
            // The flow matches UpdateParkCarDerate (lookup, close reader, then update or insert)
            // but is keyed on DerateID. Entries are added only for writes that affected at least
            // one row.
            List<global::Common.Entities.BaseData.UploadResult> listresult = new List<UploadResult>();
            try
            {
                // One connection carries every lookup and write in the batch, in list order, and
                // is disposed when the loop ends or an exception escapes.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (global::Common.Entities.ParkDerate model in listmodel)
                    {
                        // Only the presence of a row decides the path; the returned ID is not
                        // used.
                        string cmdCheckexist = "select ID from ParkDerate where DerateID=@DerateID ";
                        // The shared parameter list is cleared so that values from the previous
                        // model's write are not sent with this query.
                        db.ClearParameters();
                        db.AddParameter("DerateID", model.DerateID);
                        using (System.Data.Common.DbDataReader dr = db.ExecuteReader(cmdCheckexist.ToString()))
                        {
                            if (dr.Read())
                            {
                                dr.Close();
                                // The update overwrites all listed columns from the model and
                                // keeps DerateID as the match key.
                                cmdCheckexist = string.Format(@"update ParkDerate set SellerID=@SellerID,Name=@Name,DerateSwparate=@DerateSwparate,DerateType=@DerateType,DerateMoney=@DerateMoney,ExpireType=@ExpireType,
                                FreeTime=@FreeTime,StartTime=@StartTime,EndTime=@EndTime,FeeRuleID=@FeeRuleID,HaveUpdate=@HaveUpdate,LastUpdateTime=@LastUpdateTime,DataStatus=@DataStatus,ExpireDay=@ExpireDay
                                ,MaxTimesCycle=@MaxTimesCycle,MaxTimes=@MaxTimes,ValidityTime=@ValidityTime,DerateNum=@DerateNum,DeductionDiscount=@DeductionDiscount,Superposition=@Superposition where DerateID=@DerateID ");
                                db.ClearParameters();
                                db.AddParameter("SellerID", model.SellerID);
                                db.AddParameter("Name", model.Name);
                                db.AddParameter("DerateSwparate", model.DerateSwparate);
                                db.AddParameter("DerateType", model.DerateType);
                                db.AddParameter("DerateMoney", model.DerateMoney);
                                db.AddParameter("FreeTime", model.FreeTime);
                                // StartTime and EndTime treat DateTime.MinValue as unset and send
                                // DBNull in that case. For example, a model with only EndTime
                                // filled writes NULL for StartTime and its EndTime value.
                                if (model.StartTime == DateTime.MinValue)
                                {
                                    db.AddParameter("StartTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("StartTime", model.StartTime);
                                }
                                if (model.EndTime == DateTime.MinValue)
                                {
                                    db.AddParameter("EndTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("EndTime", model.EndTime);
                                }
                                db.AddParameter("FeeRuleID", model.FeeRuleID);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                // LastUpdateTime is the local time of this write, not a value from
                                // the model.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // DerateID is bound for the where clause, the only place it
                                // appears in this update.
                                db.AddParameter("DerateID", model.DerateID);
                                db.AddParameter("MaxTimesCycle", model.MaxTimesCycle);
                                db.AddParameter("MaxTimes", model.MaxTimes);
                                db.AddParameter("ValidityTime", model.ValidityTime);
                                db.AddParameter("DerateNum", model.DerateNum);
                                db.AddParameter("DeductionDiscount", model.DeductionDiscount);
                                db.AddParameter("Superposition", model.Superposition);
                                db.AddParameter("ExpireDay", model.ExpireDay);
                                db.AddParameter("ExpireType", model.ExpireType);
                                if (db.ExecuteNonQuery(cmdCheckexist) > 0)
                                {
                                    // RecordID is the DerateID business key and ID is the model's
                                    // own ID. The entry is added only when the update touched a
                                    // row.
                                    listresult.Add(new UploadResult { RecordID = model.DerateID, ID = model.ID });
                                }//更新成功
                            }
                            else
                            {
                                dr.Close();
                                // The insert supplies DerateID from the model so that later
                                // lookups match it. The other columns mirror the update branch.
                                cmdCheckexist = string.Format(@"insert into ParkDerate( DerateID,SellerID,Name,DerateSwparate,DerateType,DerateMoney,ExpireType,
                                                                FreeTime,StartTime,EndTime,FeeRuleID,HaveUpdate,LastUpdateTime,DataStatus,MaxTimesCycle,MaxTimes,ValidityTime,DerateNum,DeductionDiscount,Superposition,ExpireDay)
                                                                values(@DerateID,@SellerID,@Name,@DerateSwparate,@DerateType,@DerateMoney,@ExpireType,
                                                                @FreeTime,@StartTime,@EndTime,@FeeRuleID,@HaveUpdate,@LastUpdateTime,@DataStatus,@MaxTimesCycle,@MaxTimes,@ValidityTime,@DerateNum,@DeductionDiscount,@Superposition,@ExpireDay)");
                                db.ClearParameters();
                                db.AddParameter("DerateID", model.DerateID);
                                db.AddParameter("SellerID", model.SellerID);
                                db.AddParameter("Name", model.Name);
                                db.AddParameter("DerateSwparate", model.DerateSwparate);
                                db.AddParameter("DerateType", model.DerateType);
                                db.AddParameter("DerateMoney", model.DerateMoney);
                                db.AddParameter("FreeTime", model.FreeTime);
                                // This is the same MinValue-to-DBNull rule as the update branch,
                                // so an unset StartTime or EndTime is stored as NULL on either
                                // path.
                                if (model.StartTime == DateTime.MinValue)
                                {
                                    db.AddParameter("StartTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("StartTime", model.StartTime);
                                }
                                if (model.EndTime == DateTime.MinValue)
                                {
                                    db.AddParameter("EndTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("EndTime", model.EndTime);
                                }
                                db.AddParameter("FeeRuleID", model.FeeRuleID);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("DataStatus", model.DataStatus);

                                db.AddParameter("MaxTimesCycle", model.MaxTimesCycle);
                                db.AddParameter("MaxTimes", model.MaxTimes);
                                db.AddParameter("ValidityTime", model.ValidityTime);
                                db.AddParameter("DerateNum", model.DerateNum);
                                db.AddParameter("DeductionDiscount", model.DeductionDiscount);
                                db.AddParameter("Superposition", model.Superposition);
                                db.AddParameter("ExpireDay", model.ExpireDay);
                                db.AddParameter("ExpireType", model.ExpireType);
                                if (db.ExecuteNonQuery(cmdCheckexist) > 0)
                                {
                                    // The success entry is built as in the update branch, so
                                    // inserted and updated definitions look the same to the
                                    // caller.
                                    listresult.Add(new UploadResult { RecordID = model.DerateID, ID = model.ID });
                                }
                              
                            }

                        }

                    }

                }
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown. Definitions written before the failure
                // stay in the table, but no result list is returned for them.
                logger.Fatal("上传下载下载商家优免信息异常：UploadParkDerate()" + e.Message + "\r\n");
                throw e;
            }
            return listresult;
        }

        /// <summary>
        /// 上传商家优免时段
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<global::Common.Entities.BaseData.UploadResult> UpdateParkDerateIntervar(List<global::Common.Entities.ParkDerateIntervar> listmodel)
        {
            // This method applies the same per-model lookup, reader close and update-or-insert
            // flow to time-band rows keyed on DerateIntervarID.
            List<global::Common.Entities.BaseData.UploadResult> listresult = new List<UploadResult>();
            try
            {
                // A single connection is shared by all lookups and writes in this batch.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (global::Common.Entities.ParkDerateIntervar model in listmodel)
                    {
                        // This is the existence check on DerateIntervarID; the selected ID only
                        // signals that a row exists.
                        string cmdCheckexist = "select ID from ParkDerateIntervar where DerateIntervarID=@DerateIntervarID ";
                        db.ClearParameters();
                        db.AddParameter("DerateIntervarID", model.DerateIntervarID);
                        using (System.Data.Common.DbDataReader dr = db.ExecuteReader(cmdCheckexist.ToString()))
                        {
                            if (dr.Read())
                            {
                                dr.Close();
                                // Only DerateID, FreeTime, Monetry, HaveUpdate, LastUpdateTime and
                                // DataStatus change. There are no date fields from the model here,
                                // so this method has no MinValue-to-DBNull step.
                                cmdCheckexist = string.Format(@"update ParkDerateIntervar set DerateID=@DerateID,FreeTime=@FreeTime,Monetry=@Monetry,HaveUpdate=@HaveUpdate,LastUpdateTime=@LastUpdateTime,
                                DataStatus=@DataStatus where DerateIntervarID=@DerateIntervarID ");
                                db.ClearParameters();
                                db.AddParameter("DerateID", model.DerateID);
                                db.AddParameter("FreeTime", model.FreeTime);
                                db.AddParameter("Monetry", model.Monetry);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                // LastUpdateTime comes from the local clock, as in the other
                                // methods.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("DataStatus", model.DataStatus);
                                db.AddParameter("DerateIntervarID", model.DerateIntervarID);
                                if (db.ExecuteNonQuery(cmdCheckexist) > 0)
                                {
                                    listresult.Add(new UploadResult { RecordID = model.DerateIntervarID, ID = model.ID });
                                }//更新成功
                            }
                            else
                            {
                                dr.Close();
                                // The insert carries DerateIntervarID from the model so that later
                                // syncs find the row and update it instead of inserting again.
                                cmdCheckexist = string.Format(@"insert into ParkDerateIntervar( DerateIntervarID,DerateID,FreeTime,Monetry,HaveUpdate,LastUpdateTime,DataStatus )
                                                                values( @DerateIntervarID,@DerateID,@FreeTime,@Monetry,@HaveUpdate,@LastUpdateTime,@DataStatus )");
                                db.ClearParameters();
                                db.AddParameter("DerateIntervarID", model.DerateIntervarID);
                                db.AddParameter("DerateID", model.DerateID);
                                db.AddParameter("FreeTime", model.FreeTime);
                                db.AddParameter("Monetry", model.Monetry);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("DataStatus", model.DataStatus);
                                if (db.ExecuteNonQuery(cmdCheckexist) > 0)
                                {
                                    // A result is recorded only for a positive affected-row count;
                                    // ID echoes the model's ID.
                                    listresult.Add(new UploadResult { RecordID = model.DerateIntervarID, ID = model.ID });
                                }
                              
                            }

                        }

                    }

                }
            }
            catch (Exception e)
            {
                // The exception is logged with its message and rethrown, so partial results are
                // not returned.
                logger.Fatal("上传下载优免时段异常：UploadParkDerateIntervar()" + e.Message + "\r\n");
                throw e;
            }
            return listresult;
        }

        /// <summary>
        /// 上传黑名单
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<global::Common.Entities.BaseData.UploadResult> UpdateParkBlacklist(List<global::Common.Entities.Parking.ParkBlacklist> listmodel)
        {
            // This method upserts blacklist entries keyed on RecordID, using the same per-model
            // lookup and write sequence as the methods above.
            List<global::Common.Entities.BaseData.UploadResult> listresult = new List<UploadResult>();
            try
            {
                // One connection is used for the whole batch and disposed when the loop ends or
                // throws.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (global::Common.Entities.Parking.ParkBlacklist model in listmodel)
                    {
                        // Only the presence of a row with this RecordID decides between update and
                        // insert.
                        string cmdCheckexist = "select ID from ParkBlacklist where RecordID=@RecordID ";
                        db.ClearParameters();
                        db.AddParameter("RecordID", model.RecordID);
                        using (System.Data.Common.DbDataReader dr = db.ExecuteReader(cmdCheckexist.ToString()))
                        {
                            if (dr.Read())
                            {
                                dr.Close();
                                // The update rewrites PKID, plate, remark, status, end time and
                                // the bookkeeping columns, matching on RecordID.
                                cmdCheckexist = string.Format(@"update ParkBlacklist set PKID=@PKID,PlateNumber=@PlateNumber,Remark=@Remark,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,
                                DataStatus=@DataStatus,Status=@Status,EndTime=@EndTime where RecordID=@RecordID ");
                                db.ClearParameters();
                                db.AddParameter("PKID", model.PKID);
                                // PlateNumber is passed as it is, without the null-to-empty-string
                                // substitution used in UpdateParkCarDerate.
                                db.AddParameter("PlateNumber", model.PlateNumber);
                                db.AddParameter("Remark", model.Remark);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("Status", model.Status);
                                // EndTime goes through unchanged, including DateTime.MinValue,
                                // because this method has no MinValue-to-DBNull step.
                                db.AddParameter("EndTime", model.EndTime);
                                if (db.ExecuteNonQuery(cmdCheckexist) > 0)
                                {
                                    listresult.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }//更新成功
                            }
                            else
                            {
                                dr.Close();
                                // The insert supplies RecordID from the model so that later
                                // lookups match it; the other columns mirror the update.
                                cmdCheckexist = string.Format(@"insert into ParkBlacklist(RecordID,PKID,PlateNumber,Remark,LastUpdateTime,HaveUpdate,DataStatus,Status,EndTime)
                                                                values(@RecordID,@PKID,@PlateNumber,@Remark,@LastUpdateTime,@HaveUpdate,@DataStatus,@Status,@EndTime)");
                                db.ClearParameters();
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("PKID", model.PKID);
                                db.AddParameter("PlateNumber", model.PlateNumber);
                                db.AddParameter("Remark", model.Remark);
                                // On insert, LastUpdateTime is likewise the local write time
                                // rather than a model value.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                db.AddParameter("Status", model.Status);
                                db.AddParameter("EndTime", model.EndTime);
                                if (db.ExecuteNonQuery(cmdCheckexist) > 0)
                                {
                                    // Inserted entries are reported the same way as updated ones:
                                    // RecordID is the business key and ID is the model's ID.
                                    listresult.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }
                              
                            }

                        }

                    }

                }
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown. Entries written before the failure remain,
                // but the caller receives no results for them.
                logger.Fatal("上传下载黑名单异常：UploadParkBlacklist()" + e.Message + "\r\n");
                throw e;
            }
            // The list is returned only when every model was processed without an exception.
            return listresult;
        }
        #endregion
    }
}
