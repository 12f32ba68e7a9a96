/*
 * Reads and writes role rows in SysRoles through EntitySql. A deletion only flags rows with
 * DataStatus=1 and HaveUpdate=1, covering the role, its module grants and its user mappings. Every
 * query here skips rows whose DataStatus is not 0. Roles are fetched by company, by a list of
 * record ids, or through a user's mappings.
 */
using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 角色（类名照调用处拼写；删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class SysRolesServies
    {
        /// <summary>Inserts the role; a new RecordID is given when it has none.</summary>
        public static bool AddSysRole(SysRoles role)
        {
            if (role.RecordID.IsEmpty()) role.RecordID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(role, "RecordID,RoleName,CPID");
        }

        public static bool UpdateRole(SysRoles role)
        {
            // RecordID is the key of the update; only RoleName and CPID are written.
            return EntitySql.Update(role, "RecordID", "RoleName,CPID");
        }

        /// <summary>Marks the role, its module grants and its user mappings deleted.</summary>
        public static bool DeleteRoleByRecordId(string recordId)
        {
            // The three updates go in one call and share @RoleID: grants and mappings match it as
            // RoleID, the role itself as RecordID.
            return EntitySql.Execute(@"update SysRoleAuthorize set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RoleID=@RoleID and DataStatus=0;
update SysUserRolesMapping set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RoleID=@RoleID and DataStatus=0;
update SysRoles set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RecordID=@RoleID", "RoleID", recordId) > 0;
        }

        public static List<SysRoles> QuerySysRolesByCompanyId(string cpid)
        {
            return EntitySql.Query<SysRoles>("select * from SysRoles where CPID=@CPID and DataStatus=0 order by ID", "CPID", cpid);
        }

        public static List<SysRoles> QuerySysRolesByRoleIds(List<string> roleIds)
        {
            List<object> ps = new List<object>();
            // With an empty fragment no query runs, since the bare DataStatus=0 filter would
            // return every live role.
            string ids = EntitySql.In("RecordID", "R", roleIds, ps);
            return ids.Length == 0 ? new List<SysRoles>() : EntitySql.Query<SysRoles>("select * from SysRoles where DataStatus=0" + ids + " order by ID", ps.ToArray());
        }

        /// <summary>The roles the user is mapped to.</summary>
        public static List<SysRoles> QuerySysRolesByUserId(string userRecordId)
        {
            // A mapping's RoleID holds the role's RecordID, and both sides must be live.
            return EntitySql.Query<SysRoles>(@"select r.* from SysRoles r inner join SysUserRolesMapping m on m.RoleID=r.RecordID
where m.UserRecordID=@UserRecordID and m.DataStatus=0 and r.DataStatus=0 order by r.ID", "UserRecordID", userRecordId);
        }
    }
}
