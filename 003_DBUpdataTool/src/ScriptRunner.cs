using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MySql.Data.MySqlClient;

namespace DBUpdataTool
{
    /// <summary>
    /// 执行 UpdataDBSql.xml 中的升级脚本：脚本按版本号升序，语句按 Index 升序，全部在同一个连接上执行，
    /// 所以前面语句设置的 @变量 后面的语句还能用（连接总是以 AllowUserVariables=true 打开，命令行传入的连接串也一样）。
    /// 已执行到哪个版本不做记录，每次执行全部脚本；失败的语句记入报告后继续执行下一条。
    /// </summary>
    public class ScriptRunner {
        /// <summary>
        /// Returns one line per failing statement and one line per set. A missing or unreadable
        /// file, or a connection that does not open, throws to the caller.
        /// </summary>
        public static List<string> Run(string connectionString, string xmlName) {
            List<string> report = new List<string>();
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(connectionString) { AllowUserVariables = true };
            using (MySqlConnection conn = new MySqlConnection(builder.ConnectionString)) {
                conn.Open();
                // OrderBy is stable, so equal versions and equal indexes keep their file order.
                foreach (SqlContent sc in Load(xmlName).OrderBy(o => o.Version)) {
                    int failed = 0;
                    foreach (SqlItem si in sc.SqlItems.OrderBy(o => o.Index)) {
                        try {
                            using (MySqlCommand cmd = new MySqlCommand(si.Content, conn)) {
                                // 升级语句（如大表 ALTER）可能超过默认的 30 秒
                                cmd.CommandTimeout = 0;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        catch (Exception ex) {
                            failed++;
                            report.Add(string.Format("版本[{0}]第[{1}]条语句执行失败：{2}", sc.Version, si.Index, (ex.InnerException ?? ex).Message));
                        }
                    }
                    report.Add(string.Format("版本[{0}]{1}：执行{2}条，失败{3}条", sc.Version, sc.Name, sc.SqlItems.Count, failed));
                }
            }
            return report;
        }

        /// <summary>
        /// Reads the sets as MainWindow.LoadData does: a Version or Index that does not parse is 0.
        /// </summary>
        private static List<SqlContent> Load(string xmlName) {
            List<SqlContent> sqlContents = new List<SqlContent>();
            foreach (XElement item in XDocument.Load(xmlName).Root.Elements("SqlContent")) {
                SqlContent sqlContent = new SqlContent();
                sqlContent.Name = item.Attribute("Name").Value;
                int version = 0;
                int.TryParse(item.Attribute("Version").Value, out version);
                sqlContent.Version = version;
                foreach (XElement itemSql in item.Elements("SqlItem")) {
                    SqlItem sqlItem = new SqlItem();
                    int Index = 0;
                    int.TryParse(itemSql.Attribute("Index").Value, out Index);
                    sqlItem.Index = Index;
                    sqlItem.Content = itemSql.Attribute("Content").Value;
                    sqlContent.SqlItems.Add(sqlItem);
                }
                sqlContents.Add(sqlContent);
            }
            return sqlContents;
        }
    }
}
