using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 岗亭（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkBoxServices
    {
        private const string Columns = "AreaID,BoxName,BoxNo,ComputerIP,Remark,TalkbackIP,Talkbackpwd,TalkbackUser,TalkbackPort,IsTalkback,SameInOutRev,"
            + "Disablehardwareacceleration,IsCenterPayment,IsProxyClient";

        /// <summary>Inserts the booth; a new BoxID is given when it has none.</summary>
        public static bool Add(ParkBox model)
        {
            if (model.BoxID.IsEmpty()) model.BoxID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "BoxID," + Columns);
        }

        public static bool Update(ParkBox model)
        {
            return EntitySql.Update(model, "BoxID", Columns);
        }

        public static bool Delete(string boxId)
        {
            return EntitySql.Execute("update ParkBox set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where BoxID=@BoxID", "BoxID", boxId) > 0;
        }

        /// <summary>The largest row id (0 when there is none), the base of a new booth number.</summary>
        public static int GetBoxMaxId()
        {
            return EntitySql.Count("select IFNULL(MAX(ID),0) from ParkBox");
        }

        /// <summary>The booths stored directly under the area.</summary>
        public static List<ParkBox> QueryByParkAreaId(string areaId)
        {
            return EntitySql.Query<ParkBox>("select * from ParkBox where AreaID=@AreaID and DataStatus=0 order by ID", "AreaID", areaId);
        }

        /// <summary>The proxy service booth (the one that syncs with the platform), or null.</summary>
        public static ParkBox QueryProxyServiceBox()
        {
            return EntitySql.QueryFirst<ParkBox>("select * from ParkBox where IsProxyClient=@Y and DataStatus=0", "Y", YesOrNo.Y);
        }
    }
}
