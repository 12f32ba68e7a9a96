/*
 * Runs ScriptRunner on a MySQL database that is dropped and created again around every test, then
 * checks the rows the scripts leave in a steps table and the report lines the runner returns. The
 * scripts come from a temporary XML file that WriteScripts fills. The constructor and Dispose
 * connect without a database, while the runner and Steps connect with the test database selected.
 * Each test instance gets its own file name, and Dispose removes both the database and the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DBUpdataTool;
using MySql.Data.MySqlClient;
using Xunit;

namespace ParkSetting.Tests
{
    /// <summary>
    /// The upgrade tool's runner on a scratch database, with a script file in MainWindow's format.
    /// </summary>
    public class UpgradeToolTests : IDisposable
    {
        private const string Server = "server=127.0.0.1;port=3307;user id=park;password=park;SslMode=Disabled;";
        // As the command line passes it (App.Application_Startup): no AllowUserVariables, which the scripts' @n needs.
        private const string ConnectionString = Server + "database=upgrade_tool_test";
        private readonly string _xmlName = Path.Combine(Path.GetTempPath(), "UpdataDBSql_" + Guid.NewGuid().ToString("N") + ".xml");

        public UpgradeToolTests()
        {
            // xUnit builds a fresh instance for each test, so every test starts on an empty
            // database.
            Execute("DROP DATABASE IF EXISTS upgrade_tool_test; CREATE DATABASE upgrade_tool_test");
        }

        public void Dispose()
        {
            Execute("DROP DATABASE IF EXISTS upgrade_tool_test");
            File.Delete(_xmlName);
        }

        private static void Execute(string sql)
        {
            using (var conn = new MySqlConnection(Server))
            {
                conn.Open();
                new MySqlCommand(sql, conn).ExecuteNonQuery();
            }
        }

        private static List<int> Steps()
        {
            var list = new List<int>();
            using (var conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                using (var reader = new MySqlCommand("SELECT v FROM steps ORDER BY id", conn).ExecuteReader())
                {
                    while (reader.Read()) list.Add(reader.GetInt32(0));
                }
            }
            return list;
        }

        // Version 3 comes first in the file and version 2's statements are out of Index order.
        private void WriteScripts(string version3Extra)
        {
            File.WriteAllText(_xmlName,
                "<configuration>" +
                "<SqlContent Version=\"3\" Name=\"second\" Remark=\"\" UserName=\"t\" Date=\"2024-01-02 00:00:00\">" +
                "<SqlItem Index=\"0\" Content=\"INSERT INTO steps(v) VALUES (@n + 1)\"/>" + version3Extra +
                "</SqlContent>" +
                "<SqlContent Version=\"2\" Name=\"first\" Remark=\"\" UserName=\"t\" Date=\"2024-01-01 00:00:00\">" +
                "<SqlItem Index=\"2\" Content=\"INSERT INTO steps(v) VALUES (@n)\"/>" +
                "<SqlItem Index=\"0\" Content=\"CREATE TABLE steps (id INT AUTO_INCREMENT PRIMARY KEY, v INT)\"/>" +
                "<SqlItem Index=\"1\" Content=\"SET @n = 2\"/>" +
                "</SqlContent>" +
                "</configuration>");
        }

        [Fact]
        public void SetsRunInVersionOrderAndStatementsInIndexOrder()
        {
            WriteScripts("");

            List<string> report = ScriptRunner.Run(ConnectionString, _xmlName);

            // Version 2 runs first, in Index order: it creates the table, sets @n to 2 and inserts
            // 2. Version 3 then inserts @n + 1, so the expected 3 holds only while @n keeps its
            // value from version 2.
            Assert.Equal(new[] { 2, 3 }, Steps());
            // With no failures there is one report line per version, and the first one names
            // version 2 and its set.
            Assert.Equal(2, report.Count);
            Assert.StartsWith("版本[2]first", report[0]);
            Assert.Contains("失败0条", report[1]);
        }

        [Fact]
        public void FailingStatementIsReportedAndTheRestStillRun()
        {
            WriteScripts("<SqlItem Index=\"1\" Content=\"INSERT INTO no_such_table VALUES (1)\"/>" +
                         "<SqlItem Index=\"2\" Content=\"INSERT INTO steps(v) VALUES (4)\"/>");

            List<string> report = ScriptRunner.Run(ConnectionString, _xmlName);

            // The failing statement at Index 1 does not stop Index 2, so 4 is still inserted after
            // 3.
            Assert.Equal(new[] { 2, 3, 4 }, Steps());
            // The failure gets a report line of its own ahead of version 3's summary, and that
            // summary counts three statements run and one failed.
            Assert.Equal(3, report.Count);
            Assert.StartsWith("版本[3]第[1]条语句执行失败：", report[1]);
            Assert.Contains("no_such_table", report[1]);
            Assert.Contains("执行3条，失败1条", report[2]);
        }
    }
}
