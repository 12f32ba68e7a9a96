/*
 * Runs SQL on a connection from ConnectionManager, either for its side effects or for a single
 * value, with parameters bound from alternating name and value arguments.
 */
using Common.DataAccess;

namespace ParkSetting.Tests
{
    /// <summary>SQL run straight on the test database, with parameters given as name, value, name, value…</summary>
    internal static class TestDb
    {
        public static void Execute(string sql, params object[] parameters)
        {
            using (DbOperator db = ConnectionManager.CreateReadConnection())
            {
                // Arguments are taken two at a time, so a trailing name with no value is skipped
                // and an empty array binds nothing.
                for (int i = 0; i + 1 < parameters.Length; i += 2) db.AddParameter((string)parameters[i], parameters[i + 1]);
                db.ExecuteNonQuery(sql);
            }
        }

        public static object Scalar(string sql, params object[] parameters)
        {
            using (DbOperator db = ConnectionManager.CreateReadConnection())
            {
                for (int i = 0; i + 1 < parameters.Length; i += 2) db.AddParameter((string)parameters[i], parameters[i + 1]);
                return db.ExecuteScalar(sql);
            }
        }
    }
}
