using System.Collections.Generic;
using Common.Entities;
using Common.Entities.Enum;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 车场：基本信息、扩展参数（含总车位数）、第三方对接设置（每种对接类型一条）
    /// </summary>
    public static class ParkingServices
    {
        /// <summary>
        /// Saves the car park's own fields. With needUpload the row is marked changed (HaveUpdate=1)
        /// so the platform sync uploads it; otherwise its sync state is kept.
        /// </summary>
        public static bool Update(BaseParkinfo model, bool needUpload)
        {
            return EntitySql.Execute(@"update BaseParkinfo set PKName=@PKName,VID=@VID,ImagePath=@ImagePath,PlatformIP=@PlatformIP,NewFeeUnit=@NewFeeUnit,
LastUpdateTime=now(),HaveUpdate=if(@NeedUpload,1,HaveUpdate) where PKID=@PKID", "PKName", model.PKName, "VID", model.VID, "ImagePath", model.ImagePath,
                "PlatformIP", model.PlatformIP, "NewFeeUnit", model.NewFeeUnit, "NeedUpload", needUpload, "PKID", model.PKID) > 0;
        }

        /// <summary>
        /// The car park this program manages (the first one), with its village; null when there is
        /// none. An unset PlatformIP reads as "" (the callers test it with Contains).
        /// </summary>
        public static BaseParkinfo QueryParkinfo()
        {
            BaseParkinfo park = EntitySql.QueryFirst<BaseParkinfo>("select * from BaseParkinfo where DataStatus=0 order by ID");
            if (park == null) return null;
            park.PlatformIP = park.PlatformIP ?? "";
            park.Village = EntitySql.QueryFirst<BaseVillage>("select * from BaseVillage where VID=@VID order by ID", "VID", park.VID);
            return park;
        }

        /// <summary>
        /// Sets the car park's total berths (BaseParkinfoExpand.TotalBerthNum) to the car bits of
        /// its top-level areas; sub-areas lie inside them and are not counted again.
        /// </summary>
        public static void UpdateCarBit(string parkingId)
        {
            int total = EntitySql.Count("select IFNULL(SUM(CarbitNum),0) from ParkArea where PKID=@PKID and IFNULL(MasterID,'')='' and DataStatus=0", "PKID", parkingId);
            if (EntitySql.Execute("update BaseParkinfoExpand set TotalBerthNum=@Total where PKID=@PKID", "Total", total, "PKID", parkingId) == 0)
            {
                EntitySql.Execute("insert into BaseParkinfoExpand(PKID,TotalBerthNum) values(@PKID,@Total)", "PKID", parkingId, "Total", total);
            }
        }

        /// <summary>The car park's extension parameters, or null when none were saved.</summary>
        public static BaseParkinfoExpand QueryBaseParkinfoExpand(string parkingId)
        {
            return EntitySql.QueryFirst<BaseParkinfoExpand>("select * from BaseParkinfoExpand where PKID=@PKID order by ID", "PKID", parkingId);
        }

        public static void AddOrUpDateParkExpand(BaseParkinfoExpand model)
        {
            EntitySql.Upsert(model, "PKID", "AreaCode,RegionCode,OpenTime,FeeScale,BmapX,BmapY,GmapX,GmapY,ParkingType,ParkingPattern,ParkingLocate,PriceType,"
                + "TotalBerthNum,OpenBerthNum,TempTotalNum,IntrinsicTotalNum,ChargeTotalNum,VisitorTotalNum");
        }

        public static List<ThirdpartyDockSetting> QueryThirdpartyDockSettings()
        {
            return EntitySql.Query<ThirdpartyDockSetting>("select * from ThirdpartyDockSetting order by ID");
        }

        /// <summary>The setting of the dock type, or null.</summary>
        public static ThirdpartyDockSetting QueryThirdpartyDockSettingByDockType(ThirdpartyDockType dockType)
        {
            return EntitySql.QueryFirst<ThirdpartyDockSetting>("select * from ThirdpartyDockSetting where DockType=@DockType order by ID", "DockType", dockType);
        }

        /// <summary>Adds the setting; false when its dock type already has one (remove that first).</summary>
        public static bool AddThirdpartyDockSetting(ThirdpartyDockSetting model)
        {
            if (QueryThirdpartyDockSettingByDockType(model.DockType) != null) return false;
            if (model.RecordID.IsEmpty()) model.RecordID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "RecordID,PKID,DockName,DockType,URL,Port,Param1,Param2,Param3,Param4,Param5,ParamsInfos,Remark");
        }

        public static void RemoveThirdpartyDockSetting(string recordId)
        {
            EntitySql.Execute("delete from ThirdpartyDockSetting where RecordID=@RecordID", "RecordID", recordId);
        }
    }
}
