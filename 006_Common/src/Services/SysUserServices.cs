using System;
using System.Collections.Generic;
using Common.Core.Security;
using Common.Entities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 系统用户与其角色（删除为标记删除 DataStatus=1，待上传）；Password 存 MD5
    /// </summary>
    public static class SysUserServices
    {
        private const string Columns = "UserAccount,UserName,Password,CPID,AddUserRecordId,EditVisitorCarModelID,IsDefaultUser,DisPlayFeeScale";

        /// <summary>Inserts the user and its role mappings.</summary>
        public static bool Add(SysUser user, List<SysUserRolesMapping> mappings)
        {
            return EntitySql.Insert(user, "RecordID," + Columns) && AddMappings(mappings);
        }

        /// <summary>Writes the user; an empty Password keeps the stored one (the edit window leaves it blank).</summary>
        public static bool Update(SysUser user)
        {
            return EntitySql.Update(user, "RecordID", user.Password.IsEmpty() ? Columns.Replace(",Password", "") : Columns);
        }

        /// <summary>Writes the user and replaces its role mappings with these.</summary>
        public static bool Update(SysUser user, List<SysUserRolesMapping> mappings)
        {
            if (!Update(user)) return false;
            EntitySql.Execute("update SysUserRolesMapping set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where UserRecordID=@UserRecordID and DataStatus=0", "UserRecordID", user.RecordID);
            return AddMappings(mappings);
        }

        /// <summary>Marks the user and its role mappings deleted.</summary>
        public static bool Delete(string recordId)
        {
            return EntitySql.Execute(@"update SysUserRolesMapping set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where UserRecordID=@RecordID and DataStatus=0;
update SysUser set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RecordID=@RecordID", "RecordID", recordId) > 0;
        }

        /// <summary>The users of the company that owns the park.</summary>
        public static List<SysUser> QuerySysUserByParkingId(string pkid)
        {
            return EntitySql.Query<SysUser>(@"select * from SysUser where DataStatus=0 and CPID in
(select v.CPID from BaseVillage v inner join BaseParkinfo p on p.VID=v.VID where p.PKID=@PKID) order by ID", "PKID", pkid);
        }

        public static SysUser QuerySysUserByRecordId(string recordId)
        {
            return EntitySql.QueryFirst<SysUser>("select * from SysUser where RecordID=@RecordID", "RecordID", recordId);
        }

        /// <summary>
        /// The login check: the user with this account whose stored password is the MD5 of the
        /// password given; null with the reason in message otherwise.
        /// </summary>
        public static SysUser CheckLogin(string userAccount, string password, out string message)
        {
            message = "";
            if (userAccount.IsEmpty())
            {
                message = "请输入账号";
                return null;
            }
            SysUser user = QuerySysUserByUserAccount(userAccount.Trim());
            if (user == null || !string.Equals(user.Password, MD5.Encrypt(password), StringComparison.OrdinalIgnoreCase))
            {
                message = "账号或密码错误";
                return null;
            }
            return user;
        }

        /// <summary>The user with this account, null when there is none.</summary>
        public static SysUser QuerySysUserByUserAccount(string userAccount)
        {
            return EntitySql.QueryFirst<SysUser>("select * from SysUser where UserAccount=@UserAccount and DataStatus=0", "UserAccount", userAccount);
        }

        public static List<SysUserRolesMapping> QuerySysUserRolesMappingByUserId(string userRecordId)
        {
            return EntitySql.Query<SysUserRolesMapping>("select * from SysUserRolesMapping where UserRecordID=@UserRecordID and DataStatus=0", "UserRecordID", userRecordId);
        }

        private static bool AddMappings(List<SysUserRolesMapping> mappings)
        {
            bool ok = true;
            foreach (SysUserRolesMapping map in mappings)
            {
                ok &= EntitySql.Insert(map, "RecordID,UserRecordID,RoleID");
            }
            return ok;
        }
    }
}
