using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public static class OperateLogServices
    {
        /// <summary>The operator of the logs written from now on: ShareData.LoginUser sets it at login.</summary>
        public static SysUser LoginUser { get; set; }

        /// <summary>Writes a client-side log of the logged-in user, stamped now.</summary>
        public static void AddOperateLog(string moduleName, string tableName, OperateType operateType, string describe)
        {
            EntitySql.Execute(@"insert into OperateLog(RecordID,Operator,OperatorName,ModuleName,TableName,OperateType,`Describe`,OperateTime,LogFrom)
values(@RecordID,@Operator,@OperatorName,@ModuleName,@TableName,@OperateType,@Describe,now(),@LogFrom)", "RecordID", GuidGenerator.GetGuidString(),
                "Operator", LoginUser == null ? null : LoginUser.UserAccount, "OperatorName", LoginUser == null ? null : LoginUser.UserName, "ModuleName", moduleName,
                "TableName", tableName, "OperateType", operateType, "Describe", describe, "LogFrom", LogFrom.ClientSide);
        }

        /// <summary>
        /// One page of the logs from the source in [StartTime, EndTime), newest first, of one
        /// operator account when UserAccount is given, whose plate or description holds KeyWord
        /// when it is given. pagecount is the number of matching logs.
        /// </summary>
        public static List<OperateLog> QueryPage(OperateLogCondition condition, int pageSize, int currentPage, out int pagecount)
        {
            string from = " from OperateLog where LogFrom=@LogFrom and OperateTime>=@StartTime and OperateTime<@EndTime"
                + (condition.UserAccount.IsEmpty() ? "" : " and Operator=@UserAccount")
                + (condition.KeyWord.IsEmpty() ? "" : " and (PlateNumber like @KeyWord or `Describe` like @KeyWord)");
            List<object> ps = new List<object> { "LogFrom", condition.LogFrom, "StartTime", condition.StartTime, "EndTime", condition.EndTime, "UserAccount", condition.UserAccount,
                "KeyWord", "%" + condition.KeyWord + "%" };
            return EntitySql.Page<OperateLog>("*", from, "OperateTime desc,ID desc", pageSize, currentPage, out pagecount, ps);
        }
    }
}
