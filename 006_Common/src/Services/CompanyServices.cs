/*
 * Reads the platform address, looks up a company by car park, and renames a company. On first run
 * it also builds the whole default setup: a company, its village, a car park, an administrator
 * role granted the default modules listed in an XML file, and the default user in that role. The
 * setup inserts run as one chain that stops at the first step returning false, and any exception
 * is logged and reported through message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Common.Core.Security;
using Common.Entities;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 公司；首次运行时建默认公司、小区、车场、管理员角色与账号
    /// </summary>
    public static class CompanyServices
    {
        /// <summary>The platform address saved with the car park ("" before there is one).</summary>
        public static string PlatformIP
        {
            get
            {
                // The park is queried afresh on every read, so reading this property in a loop
                // hits the database each time.
                BaseParkinfo park = ParkingServices.QueryParkinfo();
                return park == null ? "" : park.PlatformIP;
            }
        }

        /// <summary>The company that owns the park (through its village), or null.</summary>
        public static BaseCompany QueryByParkingId(string parkingId)
        {
            // The join goes from park to village by VID and from village to company by CPID. A
            // company marked deleted gives null.
            return EntitySql.QueryFirst<BaseCompany>(@"select c.* from BaseCompany c inner join BaseVillage v on v.CPID=c.CPID
inner join BaseParkinfo p on p.VID=v.VID where p.PKID=@PKID and c.DataStatus=0", "PKID", parkingId);
        }

        public static bool Update(BaseCompany model)
        {
            // Only CPName is written, matched by CPID.
            return EntitySql.Update(model, "CPID", "CPName");
        }

        /// <summary>
        /// First run: the company, its village and a car park of the village's name, a role granted
        /// the modules marked SystemDefault="true" in SystemModule.xml, and the default user in it
        /// (account "admin" when none is given; the password is stored as its MD5). Refused when a
        /// car park exists already.
        /// </summary>
        public static bool InitSystemDefaultCompanyCS(string villageName, string companyName, string userAccount, string password, string sysModelFilePath, out string message)
        {
            message = "";
            try
            {
                // A park that already exists blocks the run, so a second call cannot build a
                // second company beside the first.
                if (ParkingServices.QueryParkinfo() != null)
                {
                    message = "已存在车场，无需初始化";
                    return false;
                }
                // Only direct children of the root whose SystemDefault attribute is exactly "true"
                // are kept; a missing attribute casts to null and is left out. The file is read
                // before any insert, so a bad path fails before anything is written.
                XElement[] modules = XDocument.Load(sysModelFilePath).Root.Elements().Where(e => (string)e.Attribute("SystemDefault") == "true").ToArray();
                // The ids are chained: the village takes the company's CPID, the park takes the
                // village's VID, and the role and user take the CPID.
                BaseCompany company = new BaseCompany { CPID = GuidGenerator.GetGuidString(), CPName = companyName };
                BaseVillage village = new BaseVillage { VID = GuidGenerator.GetGuidString(), VName = villageName, CPID = company.CPID, ProxyNo = "", Coordinate = "" };
                BaseParkinfo park = new BaseParkinfo { PKID = GuidGenerator.GetGuidString(), PKName = villageName, VID = village.VID, ImagePath = "", PlatformIP = "" };
                SysRoles role = new SysRoles { RecordID = GuidGenerator.GetGuidString(), RoleName = "系统管理员", CPID = company.CPID };
                SysUser user = new SysUser
                {
                    RecordID = GuidGenerator.GetGuidString(),
                    UserAccount = userAccount.IsEmpty() ? "admin" : userAccount.Trim(),
                    UserName = "系统管理员",
                    Password = MD5.Encrypt(password),
                    CPID = company.CPID,
                    AddUserRecordId = "",
                    EditVisitorCarModelID = "",
                    IsDefaultUser = YesOrNo.Y,
                    DisPlayFeeScale = 1
                };
                // Because && short-circuits, the first step returning false skips the rest. Rows
                // already inserted stay in place when a later step fails.
                bool ok = EntitySql.Insert(company, "CPID,CPName")
                    && EntitySql.Insert(village, "VID,VName,CPID,ProxyNo,Coordinate")
                    && EntitySql.Insert(park, "PKID,PKName,VID,ImagePath,PlatformIP,NewFeeUnit")
                    && SysRolesServies.AddSysRole(role)
                    && SysUserServices.Add(user, new List<SysUserRolesMapping>
                        { new SysUserRolesMapping { RecordID = GuidGenerator.GetGuidString(), UserRecordID = user.RecordID, RoleID = role.RecordID } })
                    && SysRoleAuthorizeServices.Add(modules.Select(e => new SysRoleAuthorize
                    {
                        RecordID = GuidGenerator.GetGuidString(),
                        RoleID = role.RecordID,
                        ModuleID = (string)e.Attribute("ModuleID"),
                        ModuleName = (string)e.Attribute("ModuleName"),
                        ParentID = (string)e.Attribute("ParentID"),
                        IsSystemDefault = true
                    }).ToList());
                // A message is set here only for a step that returned false; exceptions arrive in
                // the catch with their own text.
                if (!ok) message = "写入数据库失败";
                return ok;
            }
            catch (Exception ex)
            {
                // The exception is logged, and its message goes back to the caller in place of the
                // generic text.
                LogerHelper.Loger.Error("初始化默认公司失败", ex);
                message = ex.Message;
                return false;
            }
        }
    }
}
