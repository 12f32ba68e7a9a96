using System;
using System.Collections.Generic;
using Common.Entities.BaseData;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 放行备注预设（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class PassRemarkServices
    {
        /// <summary>Inserts the remark; a new RecordID is given when it has none. Throws when it is not saved.</summary>
        public static void Add(BasePassRemark model)
        {
            if (model.RecordID.IsEmpty()) model.RecordID = GuidGenerator.GetGuidString();
            if (!EntitySql.Insert(model, "RecordID,PKID,Remark,PassType")) throw new Exception("保存放行备注失败");
        }

        public static void Delete(string recordId)
        {
            EntitySql.Execute("update BasePassRemark set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RecordID=@RecordID", "RecordID", recordId);
        }

        public static List<BasePassRemark> QueryByParkingId(string parkingId)
        {
            return EntitySql.Query<BasePassRemark>("select * from BasePassRemark where PKID=@PKID and DataStatus=0 order by PassType,ID", "PKID", parkingId);
        }
    }
}
