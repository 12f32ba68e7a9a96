/*
 * Logs a user into the management program. The constructor pre-fills the database fields from
 * OptionHelper and the account from isolated storage. Login first tests the connection. It then
 * makes sure the database has a car park, offering the initialisation window when it does not, and
 * checks the account. After that it saves the database settings, remembers the account and fills
 * the ShareData caches. Finally it starts the update task unless ShareData.CDMZ is set and raises
 * OnLoginCompeleted. Each failing step stops the login and puts its reason in txtMsg.
 */
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using Common.Core;
using Common.Core.Helpers;
using Common.DataAccess;
using Common.Entities;
using Common.Services;
using Framework.Utils;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using ParkSettingManage.Task;
using ParkSettingManage.Windows;

namespace ParkSettingManage
{
    /// <summary>
    /// 登录：数据库设置与连接测试、首次运行初始化、账号密码校验，成功后填好 ShareData 并触发 OnLoginCompeleted
    /// </summary>
    public partial class LoginControl : UserControl
    {
        /// <summary>
        /// Raised only when every login step succeeded, so subscribers can rely on
        /// ShareData.LoginUser, Parkinfo and the caches being filled.
        /// </summary>
        public event EventHandler OnLoginCompeleted;

        public LoginControl()
        {
            InitializeComponent();
            txtServer.Text = OptionHelper.MySqlDataSource;
            txtPort.Text = OptionHelper.MySqlPort.ToString();
            txtDataBase.Text = OptionHelper.MySqlDatabase;
            txtDbUser.Text = OptionHelper.MySqlLoginName;
            pbDbPwd.Password = OptionHelper.MySqlPassword;
            txtAccount.Text = IsolatedStorageHelper.User;
            txtTitle.Text = LanguagerManager.GetLngValue("ln_login_title", txtTitle.Text);
            lbDataBase.Text = LanguagerManager.GetLngValue("ln_login_db", lbDataBase.Text);
            lbDbUser.Text = LanguagerManager.GetLngValue("ln_login_dbuser", lbDbUser.Text);
            btnLogin.Content = LanguagerManager.GetLngValue("ln_login_ok", btnLogin.Content.ToString());
            btnExit.Content = LanguagerManager.GetLngValue("ln_login_exit", btnExit.Content.ToString());
        }

        /// <summary>
        /// Puts the fields into OptionHelper and runs one query; false with the reason shown when
        /// the server cannot be reached.
        /// </summary>
        private bool TestConnection()
        {
            uint port;
            // The port must parse as an unsigned integer: "3306" passes, while "-1" or "abc" stops
            // here before OptionHelper is changed.
            if (!uint.TryParse(txtPort.Text.Trim(), out port))
            {
                txtMsg.Text = "端口不正确";
                return false;
            }
            // Once the port parses, the typed values go into OptionHelper and stay there even if
            // the query below fails.
            OptionHelper.MySqlDataSource = txtServer.Text.Trim();
            OptionHelper.MySqlPort = port;
            OptionHelper.MySqlDatabase = txtDataBase.Text.Trim();
            OptionHelper.MySqlLoginName = txtDbUser.Text.Trim();
            OptionHelper.MySqlPassword = pbDbPwd.Password;
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    // A trivial query, used only to prove that a connection opens and the server
                    // answers.
                    db.ExecuteScalar("select 1");
                }
                return true;
            }
            catch (Exception ex)
            {
                txtMsg.Text = "连接数据库失败:" + ex.Message;
                return false;
            }
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            // On failure TestConnection has already written the reason into txtMsg, so nothing
            // more is shown here.
            if (TestConnection())
            {
                txtMsg.Text = "";
                MessageHelper.Show("连接数据库成功", Framework.Utils.Enums.MessageType.Success, 5);
            }
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Clears the previous attempt's message, so only the reason for this attempt is shown.
            txtMsg.Text = "";
            if (!TestConnection())
            {
                return;
            }
            try
            {
                BaseParkinfo park = ParkingServices.QueryParkinfo();
                // No car park in the database means a first run.
                if (park == null)
                {
                    // 首次运行：库中还没有车场，先初始化（本地新建、平台下载或从备份还原）
                    InitTypeWin win = new InitTypeWin(OptionHelper.MySqlDataSource, OptionHelper.MySqlPort, OptionHelper.MySqlDatabase, OptionHelper.MySqlLoginName, OptionHelper.MySqlPassword);
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                    // Queried again after the dialog closes, because the dialog may or may not
                    // have created a park; if there is still none, the login stops with a hint.
                    park = ParkingServices.QueryParkinfo();
                    if (park == null)
                    {
                        txtMsg.Text = "数据库中没有车场，请先初始化";
                        return;
                    }
                }
                string message;
                // When the check fails, CheckLogin returns null and gives its reason in message,
                // which is shown as is.
                SysUser user = SysUserServices.CheckLogin(txtAccount.Text, pbPassword.Password, out message);
                if (user == null)
                {
                    txtMsg.Text = message;
                    return;
                }
                // Saved only after the account check passes, so a wrong password leaves App.config
                // as it was.
                SaveDbSettings();
                // Stored so that the constructor can pre-fill the account on the next start.
                IsolatedStorageHelper.User = user.UserAccount;
                // If filling the caches throws, the catch below reports it and the event is not
                // raised. The settings and the account have already been saved by then.
                FillShareData(park, user);
            }
            catch (Exception ex)
            {
                ShareData.Loger.Error("登录失败", ex);
                txtMsg.Text = "登录失败:" + ex.Message;
                return;
            }
            // Runs outside the try, so it is reached only after every step above succeeded.
            if (!ShareData.CDMZ)
            {
                CheckAPPUpdateTask.GetInstance().Start();
            }
            // Checked for null because the event may have no subscriber.
            if (OnLoginCompeleted != null)
            {
                OnLoginCompeleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The login user, the car park and the per-ID caches of its areas, booths, gates, car
        /// types, car models and users (the backup and clean-up settings ShareData reads itself).
        /// </summary>
        private static void FillShareData(BaseParkinfo park, SysUser user)
        {
            // Each cache is cleared before it is refilled, so a second login replaces the previous
            // park's entries instead of adding to them. The indexer assignments keep the last item
            // when two share an ID.
            ShareData.LoginUser = user;
            ShareData.Parkinfo = park;
            ShareData.Areas.Clear();
            ShareData.Boxs.Clear();
            // Booths are gathered area by area, so only booths that belong to this park's areas
            // get into the cache.
            foreach (ParkArea area in ParkAreaServices.GetParkAreaByParkingId(park.PKID))
            {
                ShareData.Areas[area.AreaID] = area;
                foreach (ParkBox box in ParkBoxServices.QueryByParkAreaId(area.AreaID))
                {
                    ShareData.Boxs[box.BoxID] = box;
                }
            }
            ShareData.Gates.Clear();
            foreach (ParkGate gate in ParkGateServices.QueryByParkingId(park.PKID))
            {
                ShareData.Gates[gate.GateID] = gate;
            }
            ShareData.CarTypes.Clear();
            foreach (ParkCarType carType in ParkCarTypeServices.QueryParkCarTypeByParkingId(park.PKID))
            {
                ShareData.CarTypes[carType.CarTypeID] = carType;
            }
            ShareData.CarModels.Clear();
            foreach (ParkCarModel carModel in ParkCarModelServices.QueryByParkingId(park.PKID))
            {
                ShareData.CarModels[carModel.CarModelID] = carModel;
            }
            ShareData.SysUsers.Clear();
            foreach (SysUser sysUser in SysUserServices.QuerySysUserByParkingId(park.PKID))
            {
                // Users are keyed by RecordID, not by their account.
                ShareData.SysUsers[sysUser.RecordID] = sysUser;
            }
        }

        /// <summary>Writes the database settings that worked into the program's App.config.</summary>
        private static void SaveDbSettings()
        {
            try
            {
                // ConfigurationUserLevel.None opens the executable's own .config file, not a
                // per-user one.
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                Save(config, "MySqlDataSource", OptionHelper.MySqlDataSource);
                Save(config, "MySqlPort", OptionHelper.MySqlPort.ToString());
                Save(config, "MySqlDatabase", OptionHelper.MySqlDatabase);
                Save(config, "MySqlLoginName", OptionHelper.MySqlLoginName);
                Save(config, "MySqlPassword", OptionHelper.MySqlPassword);
                // Modified mode writes back only the settings that changed.
                config.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                // 程序目录不可写时只记日志，本次登录照常
                ShareData.Loger.Error("保存数据库设置失败", ex);
            }
        }

        private static void Save(Configuration config, string key, string value)
        {
            // Adds the key when the file lacks it and otherwise updates it, so the first save also
            // works on a file without these entries.
            if (config.AppSettings.Settings[key] == null)
                config.AppSettings.Settings.Add(key, value);
            else
                config.AppSettings.Settings[key].Value = value;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Shutting down the application also closes any window hosting this control.
            Application.Current.Shutdown();
        }
    }
}
