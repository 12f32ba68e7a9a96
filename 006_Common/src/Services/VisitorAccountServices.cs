/*
 * Keeps the visitor accounts of a department in the VisitorAccount table. Accounts are listed by
 * DeptID and inserted, and updates are keyed on RecordID over the Columns list.
 */
using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 部门访客帐户
    /// </summary>
    public static class VisitorAccountServices
    {
        private const string Columns = "DeptID,AccountID,AccountName,AccountPwd,Remark";

        /// <summary>The accounts of a department.</summary>
        public static List<VisitorAccount> QueryTopVisitorAccount(string deptId)
        {
            return EntitySql.Query<VisitorAccount>("select * from VisitorAccount where DeptID=@DeptID order by ID", "DeptID", deptId);
        }

        /// <summary>Inserts the account; a new RecordID is given when it has none.</summary>
        public static bool Add(VisitorAccount model)
        {
            if (model.RecordID.IsEmpty()) model.RecordID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "RecordID," + Columns);
        }

        public static bool Update(VisitorAccount model)
        {
            return EntitySql.Update(model, "RecordID", Columns);
        }

        public static bool Delete(string recordId)
        {
            // The row is removed for good, not flagged with DataStatus, which is why the listing
            // above applies no DataStatus filter.
            return EntitySql.Execute("delete from VisitorAccount where RecordID=@RecordID", "RecordID", recordId) > 0;
        }
    }
}
