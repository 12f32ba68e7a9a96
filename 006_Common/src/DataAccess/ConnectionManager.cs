using Common.Core;
using Common.Core.Helpers;
using MySql.Data.MySqlClient;

namespace Common.DataAccess
{
    public static class ConnectionManager
    {
        /// <summary>
        /// A DbOperator on the database that OptionHelper names. The connection allows several
        /// statements in one call and @variables in the SQL, and reads zero dates as
        /// DateTime.MinValue.
        /// </summary>
        public static DbOperator CreateReadConnection()
        {
            MySqlConnectionStringBuilder sb = SqlStringHelper.GetConnectBuilder(OptionHelper.MySqlDataSource, OptionHelper.MySqlDatabase,
                OptionHelper.MySqlLoginName, OptionHelper.MySqlPassword, OptionHelper.MySqlPort);
            sb.AllowBatch = true;
            sb.AllowUserVariables = true;
            sb.ConvertZeroDateTime = true;
            return new DbOperator(sb.ToString());
        }
    }
}
