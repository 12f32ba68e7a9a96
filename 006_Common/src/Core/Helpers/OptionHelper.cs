using System.Configuration;

namespace Common.Core.Helpers
{
    /// <summary>
    /// The MySQL connection settings. Each one is read from the appSettings of the program's
    /// App.config (keys MySqlDataSource, MySqlPort, MySqlDatabase, MySqlLoginName, MySqlPassword)
    /// and may then be set in code. A missing key gives "" (MySqlPort: 3306, MySQL's default).
    /// </summary>
    public static class OptionHelper
    {
        public static string MySqlDataSource { get; set; } = Read("MySqlDataSource");

        public static uint MySqlPort { get; set; } = uint.TryParse(Read("MySqlPort"), out uint port) ? port : 3306;

        public static string MySqlDatabase { get; set; } = Read("MySqlDatabase");

        public static string MySqlLoginName { get; set; } = Read("MySqlLoginName");

        public static string MySqlPassword { get; set; } = Read("MySqlPassword");

        private static string Read(string key)
        {
            return (ConfigurationManager.AppSettings[key] ?? "").Trim();
        }
    }
}
