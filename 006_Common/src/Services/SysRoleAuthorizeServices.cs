using System;
using System.Collections.Generic;
using System.Linq;
using Common.Entities;
using Common.Utilities.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 角色的模块权限（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class SysRoleAuthorizeServices
    {
        /// <summary>Whether one of the user's roles is granted the module (permission code).</summary>
        public static bool CheckUserAuthorize(string userRecordId, string moduleId)
        {
            return EntitySql.Count(@"select count(1) from SysRoleAuthorize a inner join SysUserRolesMapping m on m.RoleID=a.RoleID
where m.UserRecordID=@UserRecordID and a.ModuleID=@ModuleID and a.DataStatus=0 and m.DataStatus=0", "UserRecordID", userRecordId, "ModuleID", moduleId) > 0;
        }

        /// <summary>Replaces the grants of the roles in the list with the list.</summary>
        public static bool Add(List<SysRoleAuthorize> list)
        {
            bool ok = list.Select(a => a.RoleID).Distinct().All(Del);
            foreach (SysRoleAuthorize item in list)
            {
                ok &= EntitySql.Insert(item, "RecordID,RoleID,ModuleID,ModuleName,ParentID,IsSystemDefault");
            }
            return ok;
        }

        /// <summary>Marks every grant of the role deleted; false only when that fails.</summary>
        public static bool Del(string roleId)
        {
            try
            {
                EntitySql.Execute("update SysRoleAuthorize set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RoleID=@RoleID and DataStatus=0", "RoleID", roleId);
                return true;
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error("删除角色权限失败", ex);
                return false;
            }
        }

        public static List<SysRoleAuthorize> QuerySysRoleAuthorizeByRoleId(string roleId)
        {
            return EntitySql.Query<SysRoleAuthorize>("select * from SysRoleAuthorize where RoleID=@RoleID and DataStatus=0 order by ID", "RoleID", roleId);
        }
    }
}
