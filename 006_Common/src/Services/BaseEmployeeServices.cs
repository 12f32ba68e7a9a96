using Common.Entities;

namespace Common.Services
{
    /// <summary>
    /// 车主信息
    /// </summary>
    public static class BaseEmployeeServices
    {
        /// <summary>The owner with this id (deleted ones included), or null.</summary>
        public static BaseEmployee QueryByEmployeeId(string employeeId)
        {
            return EntitySql.QueryFirst<BaseEmployee>("select * from BaseEmployee where EmployeeID=@EmployeeID", "EmployeeID", employeeId);
        }
    }
}
