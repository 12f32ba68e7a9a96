using System.Collections.Generic;
using System.Linq;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 部门信息（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class BaseDeptServices
    {
        private const string Columns = "DeptName,DeptNo,MasterID,CPID,Remark,SurplusQuantity";

        /// <summary>Inserts the department; a new DeptID is given when it has none.</summary>
        public static bool Add(BaseDept dept)
        {
            if (dept.DeptID.IsEmpty()) dept.DeptID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(dept, "DeptID," + Columns);
        }

        public static bool Update(BaseDept dept)
        {
            return EntitySql.Update(dept, "DeptID", Columns);
        }

        /// <summary>Deletes the department and the departments under it, so the tree keeps no orphans.</summary>
        public static bool Delete(string deptId)
        {
            List<BaseDept> all = QueryDeptAll();
            List<string> ids = new List<string> { deptId };
            int deleted = 0;
            for (int i = 0; i < ids.Count; i++)
            {
                ids.AddRange(all.Where(d => d.MasterID == ids[i]).Select(d => d.DeptID));
                deleted += EntitySql.Execute("update BaseDept set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where DeptID=@DeptID", "DeptID", ids[i]);
            }
            return deleted > 0;
        }

        /// <summary>Every department not deleted, in the order they were added.</summary>
        public static List<BaseDept> QueryDeptAll()
        {
            return EntitySql.Query<BaseDept>("select * from BaseDept where DataStatus=0 order by ID");
        }

        public static BaseDept QueryDeptByDeptID(string deptId)
        {
            return EntitySql.QueryFirst<BaseDept>("select * from BaseDept where DeptID=@DeptID", "DeptID", deptId);
        }
    }
}
