using System.Configuration;

namespace Common.Core.Helpers
{
    /// <summary>
    /// The MySQL connection settings. Each one is read once from the appSettings of the program's
    /// App.config (keys MySqlDataSource, MySqlPort, MySqlDatabase, MySqlLoginName, MySqlPassword)
    /// and may then be set in code. A missing key gives "" (MySqlPort: 3306, MySQL's default).
    /// </summary>
    public static class OptionHelper
    {
        private static string _MySqlDataSource;
        private static uint? _MySqlPort;
        private static string _MySqlDatabase;
        private static string _MySqlLoginName;
        private static string _MySqlPassword;

        public static string MySqlDataSource
        {
            get { return _MySqlDataSource ?? (_MySqlDataSource = Read("MySqlDataSource")); }
            set { _MySqlDataSource = value; }
        }

        public static uint MySqlPort
        {
            get
            {
                if (_MySqlPort == null)
                {
                    uint port;
                    _MySqlPort = uint.TryParse(Read("MySqlPort"), out port) ? port : 3306;
                }
                return _MySqlPort.Value;
            }
            set { _MySqlPort = value; }
        }

        public static string MySqlDatabase
        {
            get { return _MySqlDatabase ?? (_MySqlDatabase = Read("MySqlDatabase")); }
            set { _MySqlDatabase = value; }
        }

        public static string MySqlLoginName
        {
            get { return _MySqlLoginName ?? (_MySqlLoginName = Read("MySqlLoginName")); }
            set { _MySqlLoginName = value; }
        }

        public static string MySqlPassword
        {
            get { return _MySqlPassword ?? (_MySqlPassword = Read("MySqlPassword")); }
            set { _MySqlPassword = value; }
        }

        private static string Read(string key)
        {
            return (ConfigurationManager.AppSettings[key] ?? "").Trim();
        }
    }
}
