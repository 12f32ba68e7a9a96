/*
 * Builds the write-database connection string from OptionHelper's five MySql settings through
 * SqlStringHelper.
 */
using Common.Core;
using Common.Core.Helpers;

namespace Common.Entities
{
    /// <summary>
    /// 系统默认配置
    /// </summary>
    public static class SystemDefaultConfig
    {
        /// <summary>
        /// 写库连接字符串：与 ConnectionManager 同一个库（OptionHelper 的 MySql 设置）
        /// </summary>
        public static string WriteConnectionString
        {
            get
            {
                // The string is rebuilt on every read rather than cached here, so it reflects
                // whatever OptionHelper returns at that moment.
                return SqlStringHelper.GetConnectBuilder(OptionHelper.MySqlDataSource, OptionHelper.MySqlDatabase,
                    OptionHelper.MySqlLoginName, OptionHelper.MySqlPassword, OptionHelper.MySqlPort).ToString();
            }
        }
    }
}
