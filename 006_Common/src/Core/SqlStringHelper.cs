using MySql.Data.MySqlClient;

namespace Common.Core
{
    public static class SqlStringHelper
    {
        /// <summary>
        /// A MySQL connection string for the server, database and account given, in UTF-8. Callers
        /// set further options (AllowUserVariables...) on the builder it returns.
        /// </summary>
        public static MySqlConnectionStringBuilder GetConnectBuilder(string ip, string db, string user, string pwd, uint port)
        {
            MySqlConnectionStringBuilder sb = new MySqlConnectionStringBuilder();
            sb.Server = ip;
            sb.Port = port;
            sb.Database = db;
            sb.UserID = user;
            sb.Password = pwd;
            sb.CharacterSet = "utf8mb4";
            return sb;
        }
    }
}
