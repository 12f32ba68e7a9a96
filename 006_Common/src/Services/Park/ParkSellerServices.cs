using System;
using System.Collections.Generic;
using System.Data.Common;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 商家（删除为标记删除 DataStatus=1，待上传）；充值记为 OrderType.商家充值 的订单，TagID 为商家 SellerID
    /// </summary>
    public static class ParkSellerServices
    {
        private const string Columns = "SellerNo,SellerName,PKID,VID,PWD,Addr,Creditline,IsSystemSeller";

        /// <summary>Inserts the merchant with its balance; a new SellerID is given when it has none.</summary>
        public static bool Add(ParkSeller seller)
        {
            if (seller.SellerID.IsEmpty()) seller.SellerID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(seller, "SellerID,Balance," + Columns);
        }

        /// <summary>Writes the merchant's details (not its balance, which only SellerCharge changes).</summary>
        public static bool ModifySeller(ParkSeller seller, out string msg)
        {
            msg = EntitySql.Update(seller, "SellerID", Columns) ? "" : "商家不存在或保存出错";
            return msg.Length == 0;
        }

        public static bool Delete(string sellerId)
        {
            return EntitySql.Execute("update ParkSeller set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where SellerID=@SellerID", "SellerID", sellerId) > 0;
        }

        /// <summary>Every merchant not deleted, in the order they were added.</summary>
        public static List<ParkSeller> QueryAll()
        {
            return EntitySql.Query<ParkSeller>("select * from ParkSeller where DataStatus=0 order by ID");
        }

        /// <summary>
        /// Adds chargeMoney to the merchant's balance and records it as a paid top-up order by the
        /// operator, both in one transaction; false when the merchant does not exist. An empty
        /// orderNo gets a new one.
        /// </summary>
        public static bool SellerCharge(string sellerId, decimal chargeMoney, string operatorId, OrderPayWay payWay, string orderNo, string remark)
        {
            using (DbOperator db = ConnectionManager.CreateReadConnection())
            {
                db.AddParameter("SellerID", sellerId);
                ParkSeller seller;
                using (DbDataReader dr = db.ExecuteReader("select * from ParkSeller where SellerID=@SellerID and DataStatus=0 limit 1"))
                {
                    if (!dr.Read()) return false;
                    seller = DataReaderToModel<ParkSeller>.ToModel(dr);
                }
                db.AddParameter("Money", chargeMoney);
                db.AddParameter("OldMoney", seller.Balance);
                db.AddParameter("SellerName", seller.SellerName);
                db.AddParameter("PKID", seller.PKID);
                db.AddParameter("RecordID", GuidGenerator.GetGuidString());
                db.AddParameter("OrderNo", orderNo.IsEmpty() ? GuidGenerator.GetGuidString() : orderNo);
                db.AddParameter("OrderType", OrderType.商家充值);
                db.AddParameter("PayWay", payWay);
                db.AddParameter("Status", OrderStatus.PayCompleted);
                db.AddParameter("UserID", operatorId);
                db.AddParameter("Remark", remark);
                db.AddParameter("Now", DateTime.Now);
                try
                {
                    return db.ExecuteNonQuery(@"start transaction;
update ParkSeller set Balance=Balance+@Money,HaveUpdate=1,LastUpdateTime=@Now where SellerID=@SellerID;
insert into ParkOrder(RecordID,OrderNo,TagID,EmployeeName,PKID,OrderType,PayWay,Status,Amount,PayAmount,OldMoney,NewMoney,UserID,Remark,OrderTime,PayTime,HaveUpdate,LastUpdateTime,DataStatus)
values(@RecordID,@OrderNo,@SellerID,@SellerName,@PKID,@OrderType,@PayWay,@Status,@Money,@Money,@OldMoney,@OldMoney+@Money,@UserID,@Remark,@Now,@Now,1,@Now,0);
commit;") > 0;
                }
                catch
                {
                    db.ExecuteNonQuery("rollback");
                    throw;
                }
            }
        }
    }
}
