// Replacement for MySqlBackup.NET (no registry serves it for MySql.Data; the served package sits on
// MySqlConnector), written from its callers in 001 (DBAutoBackupTask, ReSetDataBaseWin,
// InitTypeWin): ExportToFile writes every table of the command's database (CREATE TABLE and its
// rows as INSERTs) to a .sql file, ImportFromFile runs such a file statement by statement.
// The types live in MySql.Data.MySqlClient, as in the library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace MySql.Data.MySqlClient
{
    /// <summary>
    /// Dumps and restores a MySQL database through the caller's MySqlCommand. ExportToFile writes,
    /// for each base table not excluded, a DROP, the CREATE TABLE text and batched INSERTs, between
    /// FOREIGN_KEY_CHECKS=0 and =1. ImportFromFile splits the file into statements and runs each
    /// with ExecuteNonQuery, raising progress after each statement and completion at the end.
    /// </summary>
    public class ExportInformations
    {
        /// <summary>Tables left out of the dump (names compared without case).</summary>
        public List<string> ExcludeTables { get; set; } = new List<string>();

        /// <summary>Rows are joined into one INSERT until it reaches this many characters.</summary>
        public int MaxSqlLength { get; set; } = 5 * 1024 * 1024;
    }

    public class ImportInformations
    {
        /// <summary>A failing statement is skipped and the import goes on.</summary>
        public bool IgnoreSqlError { get; set; }
    }

    public class ExportProgressArgs : EventArgs
    {
        public ExportProgressArgs(string currentTableName)
        {
            CurrentTableName = currentTableName;
        }

        public string CurrentTableName { get; private set; }
    }

    public class ImportProgressArgs : EventArgs
    {
        public ImportProgressArgs(long currentBytes, long totalBytes)
        {
            CurrentBytes = currentBytes;
            TotalBytes = totalBytes;
        }

        public long CurrentBytes { get; private set; }
        public long TotalBytes { get; private set; }
    }

    public class ImportCompleteArgs : EventArgs
    {
    }

    /// <summary>
    /// Works on the connection of the command given; the caller opens and closes it.
    /// </summary>
    public class MySqlBackup : IDisposable
    {
        public delegate void importProgressChange(object sender, ImportProgressArgs e);
        public delegate void importComplete(object sender, ImportCompleteArgs e);

        public event EventHandler<ExportProgressArgs> ExportProgressChanged;
        public event importProgressChange ImportProgressChanged;
        public event importComplete ImportCompleted;

        private readonly MySqlCommand cmd;

        public MySqlBackup(MySqlCommand cmd)
        {
            this.cmd = cmd;
        }

        public ExportInformations ExportInfo { get; } = new ExportInformations();

        public ImportInformations ImportInfo { get; } = new ImportInformations();

        public void ExportToFile(string filePath)
        {
            using (StreamWriter sw = new StreamWriter(filePath, false, new UTF8Encoding(false)))
            {
                sw.WriteLine("-- database " + cmd.Connection.Database + ", " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                sw.WriteLine("SET NAMES utf8mb4;");
                sw.WriteLine("SET FOREIGN_KEY_CHECKS=0;");
                // Only base tables are dumped. The library by default also exports views, stored
                // routines, triggers and events.
                foreach (string table in QueryColumn("SHOW FULL TABLES WHERE Table_type='BASE TABLE'", 0))
                {
                    if (ExportInfo.ExcludeTables != null && ExportInfo.ExcludeTables.Any(t => string.Equals(t, table, StringComparison.OrdinalIgnoreCase)))
                        continue;
                    ExportProgressChanged?.Invoke(this, new ExportProgressArgs(table));
                    sw.WriteLine();
                    sw.WriteLine("DROP TABLE IF EXISTS `" + table + "`;");
                    sw.WriteLine(QueryColumn("SHOW CREATE TABLE `" + table + "`", 1)[0] + ";");
                    ExportRows(sw, table);
                }
                sw.WriteLine();
                sw.WriteLine("SET FOREIGN_KEY_CHECKS=1;");
            }
        }

        private List<string> QueryColumn(string sql, int column)
        {
            List<string> values = new List<string>();
            cmd.CommandText = sql;
            using (MySqlDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read()) values.Add(dr.GetString(column));
            }
            return values;
        }

        private void ExportRows(StreamWriter sw, string table)
        {
            cmd.CommandText = "SELECT * FROM `" + table + "`";
            using (MySqlDataReader dr = cmd.ExecuteReader())
            {
                string head = "INSERT INTO `" + table + "` (" + string.Join(",", Enumerable.Range(0, dr.FieldCount).Select(i => "`" + dr.GetName(i) + "`")) + ") VALUES";
                StringBuilder sb = new StringBuilder();
                while (dr.Read())
                {
                    string row = "(" + string.Join(",", Enumerable.Range(0, dr.FieldCount).Select(i => ToSql(dr.GetValue(i)))) + ")";
                    if (sb.Length > 0 && sb.Length + row.Length + 2 > ExportInfo.MaxSqlLength)
                    {
                        sw.WriteLine(sb.Append(';'));
                        sb.Clear();
                    }
                    sb.Append(sb.Length == 0 ? head + "\n" : ",\n").Append(row);
                }
                if (sb.Length > 0) sw.WriteLine(sb.Append(';'));
            }
        }

        private static string ToSql(object v)
        {
            if (v == null || v is DBNull) return "NULL";
            if (v is bool) return (bool)v ? "1" : "0";
            if (v is byte[]) return "0x" + BitConverter.ToString((byte[])v).Replace("-", "");
            if (v is DateTime)
            {
                DateTime d = (DateTime)v;
                long frac = d.Ticks % TimeSpan.TicksPerSecond;
                return "'" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + (frac == 0 ? "" : "." + (frac / 10).ToString("D6")) + "'";
            }
            if (v is TimeSpan)
            {
                TimeSpan t = (TimeSpan)v;
                return "'" + (t < TimeSpan.Zero ? "-" : "") + string.Format("{0}:{1:D2}:{2:D2}", (int)Math.Abs(t.TotalHours), Math.Abs(t.Minutes), Math.Abs(t.Seconds)) + "'";
            }
            if (v is string || v is Guid || v is char) return "'" + Escape(v.ToString()) + "'";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        private static string Escape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length + 8);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '\0': sb.Append("\\0"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\x1a': sb.Append("\\Z"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs the statements of the file (separated by ';' outside quotes; comments are dropped)
        /// one by one, reporting the bytes read after each.
        /// </summary>
        public void ImportFromFile(string filePath)
        {
            using (StreamReader reader = new StreamReader(filePath, Encoding.UTF8))
            {
                long total = reader.BaseStream.Length;
                StringBuilder sb = new StringBuilder();
                char quote = '\0';
                int c;
                while ((c = reader.Read()) >= 0)
                {
                    char ch = (char)c;
                    if (quote != '\0')
                    {
                        sb.Append(ch);
                        if (ch == '\\' && quote != '`')
                        {
                            int next = reader.Read();
                            if (next >= 0) sb.Append((char)next);
                        }
                        else if (ch == quote)
                        {
                            quote = '\0';
                        }
                        continue;
                    }
                    if (ch == '-' && reader.Peek() == '-' || ch == '#')
                    {
                        reader.ReadLine();
                        sb.Append('\n');
                        continue;
                    }
                    if (ch == '/' && reader.Peek() == '*')
                    {
                        reader.Read();
                        int prev = 0;
                        while ((c = reader.Read()) >= 0 && !(prev == '*' && c == '/')) prev = c;
                        sb.Append(' ');
                        continue;
                    }
                    // Only ';' ends a statement here. A DELIMITER line gets none of the handling
                    // the library gives it.
                    if (ch == ';')
                    {
                        Execute(sb.ToString(), reader.BaseStream.Position, total);
                        sb.Clear();
                        continue;
                    }
                    if (ch == '\'' || ch == '"' || ch == '`') quote = ch;
                    sb.Append(ch);
                }
                Execute(sb.ToString(), total, total);
            }
            ImportCompleted?.Invoke(this, new ImportCompleteArgs());
        }

        private void Execute(string statement, long currentBytes, long totalBytes)
        {
            if (statement.Trim().Length == 0) return;
            try
            {
                cmd.CommandText = statement;
                cmd.ExecuteNonQuery();
            }
            catch (MySqlException)
            {
                if (!ImportInfo.IgnoreSqlError) throw;
            }
            ImportProgressChanged?.Invoke(this, new ImportProgressArgs(currentBytes, totalBytes));
        }

        /// <summary>Nothing to free: the command and its connection belong to the caller.</summary>
        public void Dispose()
        {
        }
    }
}
