using System.Collections.Generic;
using Common.Entities;

namespace Common.Services
{
    /// <summary>
    /// 部门人员
    /// </summary>
    public static class DoorEmployeeServices
    {
        /// <summary>The owners (not deleted) that belong to a department.</summary>
        public static List<BaseEmployee> QueryEmployeeByDeptID(string deptId)
        {
            return EntitySql.Query<BaseEmployee>("select * from BaseEmployee where DeptID=@DeptID and DataStatus=0", "DeptID", deptId);
        }
    }
}
