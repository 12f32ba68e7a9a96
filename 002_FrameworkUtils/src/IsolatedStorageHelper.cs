/*
 * Persists settings as one XML document in the isolated storage store returned by
 * GetUserStoreForDomain, and exposes each setting as a static typed property. Every getter goes
 * through ReadString, with ReadInt or ReadBool on top of it, which calls ReadSettings and parses
 * the whole file. Every setter goes through Write, which reads the file, edits one section/element
 * pair under the root and passes the full text to SaveSettings to overwrite the file. Nothing is
 * cached between calls, so each property access reads the file again. A missing setting falls back
 * to that property's default.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography.X509Certificates;

namespace Framework.Utils
{
    /// <summary>
    /// All members are static and the class keeps no instance state; the only state shared between
    /// calls is the settings file itself.
    /// </summary>
    public class IsolatedStorageHelper
    {
        /// <summary>
        /// Name of the single settings file. ReadSettings matches it exactly against the store
        /// listing, and both reading and saving open it by this name, so changing it hides all
        /// previously saved settings and every property returns its default.
        /// </summary>
        private static string ConfigFileName = "UserConfig.xml";

        /// <summary>
        /// Returns the file's text with surrounding whitespace trimmed. Returns an empty string
        /// when the file does not exist, and null when any storage or read error occurs. Callers
        /// treat an empty result as "no settings yet".
        /// </summary>
        private static string ReadSettings()
        {
            // Starts as the empty string so that the no-match path returns "" and not null; null
            // is kept for failures in the catch.
            string str = "";
            try
            {
                IsolatedStorageFile storeForDomain = IsolatedStorageFile.GetUserStoreForDomain();
                // GetFileNames takes a search pattern, so the loop below compares each returned
                // name exactly before opening it.
                string[] fileNames = storeForDomain.GetFileNames(ConfigFileName);
                foreach (string fileName in fileNames)
                {
                    if (fileName == ConfigFileName)
                    {
                        // FileMode.Open requires the file to exist. The listing check above keeps
                        // a missing file from getting here and throwing, so a missing file yields
                        // empty text instead of null.
                        using (IsolatedStorageFileStream values = new IsolatedStorageFileStream(ConfigFileName, FileMode.Open))
                        {
                            using (StreamReader sr = new StreamReader(values))
                            {
                                // Reads the whole document at once; Write and ReadString both
                                // parse this full text.
                                str = sr.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch 
            { return null; }
            // Trim removes the line break that SaveSettings appends through WriteLine and any
            // other surrounding whitespace. For example, "<Option>...</Option>\r\n" becomes
            // "<Option>...</Option>".
            return str.Trim();
        }
        /// <summary>
        /// Overwrites the settings file with the given text. FileMode.Create truncates an existing
        /// file, so each call replaces the whole document rather than appending to it. Exceptions
        /// are caught and dropped here, so the result of Write reflects only whether reading and
        /// editing the XML succeeded.
        /// </summary>
        private static void SaveSettings(string str)
        {
            try
            {
                
                IsolatedStorageFile storeForDomain = IsolatedStorageFile.GetUserStoreForDomain();
                IsolatedStorageFileStream values = new IsolatedStorageFileStream(ConfigFileName, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(values);
                // WriteLine adds a trailing line break after the XML; ReadSettings trims it off
                // before parsing.
                sw.WriteLine(str);
                sw.Flush();
                sw.Close();
                values.Close();
                storeForDomain.Close();
            }
            catch 
            {
            }
        }
        /// <summary>
        /// Stores value as the text of element name inside element section under the root, and
        /// creates either element when it is absent. Returns false when the file could not be read
        /// or when parsing or building the XML throws; otherwise returns true once the text is
        /// handed to SaveSettings. Example on an empty store: Write("Shortcutkeys",
        /// "EnterShortcutkey", "F3") produces
        /// &lt;Option&gt;&lt;Shortcutkeys&gt;&lt;EnterShortcutkey&gt;F3&lt;/EnterShortcutkey&gt;&lt;/Shortcutkeys&gt;&lt;/Option&gt;.
        /// </summary>
        public static bool Write<T1>(string section, string name, T1 value)
        {
            XDocument xDocument = null;
            try
            {
                string str = ReadSettings();
                // A null result means the store or file could not be read. Returning here leaves
                // the file untouched, instead of replacing unreadable settings with a document
                // that holds only this one value.
                if (str == null)
                    return false;
                if (string.IsNullOrEmpty(str))
                {
                    // Empty text means there is no file yet, so a fresh document with an Option
                    // root is started. The root name is not checked after parsing, because all
                    // lookups go through xDocument.Root.
                    xDocument = new XDocument(new XElement("Option"));
                }
                else
                {
                    // Text that is not well-formed XML makes Parse throw. That ends in the catch
                    // below and returns false, so Write does not rewrite a file it cannot parse.
                    xDocument = XDocument.Parse(str);
                }
                // There are three cases: no section yet, a section without this element, or both
                // present. Element returns only the first match, so a duplicate later in the
                // document is neither read nor updated.
                if (xDocument.Root.Element(section) == null)
                {
                    // XElement converts the value to text with XmlConvert. A bool is stored as
                    // lowercase "true" or "false", and WriteInt(..., 60) stores "60".
                    xDocument.Root.Add(new XElement(section, new XElement(name, value)));
                }
                else if (xDocument.Root.Element(section).Element(name) == null)
                {
                    xDocument.Root.Element(section).Add(new XElement(name, value));
                }
                else
                {
                    // SetValue replaces the element's content and uses the same text conversion as
                    // creating the element.
                    xDocument.Root.Element(section).Element(name).SetValue(value);
                }
                // The whole document is serialized and written back. ToString leaves out an XML
                // declaration, which Parse does not need.
                SaveSettings(xDocument.ToString());
                return true;
            }
            catch (Exception e)
            {
                // A section or name that is not a valid XML name, such as one containing a space,
                // also makes XElement throw and returns false here.
                return false;
            }

        }
        /// <summary>
        /// The typed wrappers only fix T1; the text each type is stored as follows the conversion
        /// described in Write.
        /// </summary>
        public static bool WriteString(string section, string name, string value)
        {
            return Write<string>(section, name, value);
        }

        public static bool WriteInt(string section, string name, int value)
        {
            return Write<int>(section, name, value);
        }
        public static bool WriteBool(string section, string name, bool value)
        {
            return Write<bool>(section, name, value);
        }
        /// <summary>
        /// Returns the text of the first name element inside the first section element. It returns
        /// defaultValue when the file is missing, unreadable or empty, is not valid XML, or lacks
        /// either element. A stored empty element returns "", not the default.
        /// </summary>
        public static string ReadString(string section, string name, string defaultValue)
        {
            string str = ReadSettings();
            // Covers both the null returned on a read failure and the empty text of a missing
            // file.
            if (string.IsNullOrEmpty(str))
            {
                return defaultValue;
            }
            try
            {
                XDocument xDocument = XDocument.Parse(str);
                // Only a missing section is tested here. A missing element under an existing
                // section makes Element(name) return null, reading Value then throws
                // NullReferenceException, and the catch also turns that into defaultValue.
                if (xDocument.Root.Element(section) == null)
                {
                    return defaultValue;
                }
                return xDocument.Root.Element(section).Element(name).Value;
            }
            catch (Exception e)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// The default travels through ReadString as text and back through int.Parse, so
        /// ReadInt(..., 60) with nothing stored returns 60. int.Parse runs outside any try: a
        /// stored value that is empty or not an integer, such as "abc", throws FormatException to
        /// the caller instead of falling back to the default.
        /// </summary>
        public static int ReadInt(string section, string name, int defaultValue)
        {
            string str = ReadString(section, name, defaultValue.ToString());
            return int.Parse(str);
        }
        /// <summary>
        /// bool.Parse ignores case and surrounding whitespace. It accepts both the "true" that
        /// Write stores and the "False" produced by defaultValue.ToString(). Any other stored text,
        /// including an empty element, throws FormatException to the caller.
        /// </summary>
        public static bool ReadBool(string section, string name, bool defaultValue)
        {
            string str = ReadString(section, name, defaultValue.ToString());
            return bool.Parse(str);
        }

        /// <summary>
        /// Keeps a list of names in one element as a single '@'-joined string. A name that contains
        /// '@' comes back split into several entries.
        /// </summary>
        public static List<string> Users
        {
            get
            {
                List<string> UserList = new List<string>();
                string Userstr = ReadString("Users", "User", "");
                // With nothing stored the text is "", and Split returns one empty string, so the
                // getter yields a one-item list holding "" and not an empty list. A stored "a@b"
                // gives ["a", "b"].
                string[] users = Userstr.Split('@');
                foreach (var item in users)
                {
                    UserList.Add(item);
                }
                return UserList;
            }
            set
            {
                string User = "";
                foreach (var item in value)
                {
                    // Builds "a@b@" from ["a", "b"]; the Substring below drops the final '@' to
                    // give "a@b". A null list throws in this foreach before anything is written.
                    User += item + "@";
                }
                // An empty list leaves User empty, which skips the trim and stores an empty
                // element; reading that back gives the one-item list described in the getter.
                if (!string.IsNullOrEmpty(User))
                    User = User.Substring(0, User.Length - 1);
                WriteString("Users", "User", User);
            }
        }

        /// <summary>
        /// Like every property below, the getter reads and parses the whole file on each access,
        /// and the setter rewrites it. The section and element strings are the keys in files
        /// already saved, so renaming one loses the stored value and brings back the default.
        /// </summary>
        public static bool IsCheckedPassword
        {
            get { return ReadBool("CheckPassWords", "CheckPassWord", false); }
            set { WriteBool("CheckPassWords", "CheckPassWord", value); }
        }

        public static bool IsUseMysqlDatabase
        {
            get { return ReadBool("IsUseMysqlDatabase", "IsUseMysqlDatabase", false); }
            set { WriteBool("IsUseMysqlDatabase", "IsUseMysqlDatabase", value); }
        }

        public static string User
        {
            get { return ReadString("LastUsers", "LastUser", ""); }
            set { WriteString("LastUsers", "LastUser", value); }
        }

        public static string Password
        {
            get { return ReadString("LastUserPasswords", "LastUserPassword", ""); }
            set { WriteString("LastUserPasswords", "LastUserPassword", value); }
        }

        /// <summary>
        /// The six shortcut properties share the Shortcutkeys section with one element each. The
        /// first one saved creates the section, and Write adds the others beside it.
        /// </summary>
        public static string FreeOutShortcutkey //免费出场快捷键
        {
            get { return ReadString("Shortcutkeys", "FreeOutShortcutkey", "F2"); }
            set { WriteString("Shortcutkeys", "FreeOutShortcutkey", value); }
        }

        public static string OutShortcutkey //出场放行快捷键
        {
            get { return ReadString("Shortcutkeys", "OutShortcutkey", "Return"); }
            set { WriteString("Shortcutkeys", "OutShortcutkey", value); }
        }

        public static string EnterShortcutkey //进场快捷键
        {
            get { return ReadString("Shortcutkeys", "EnterShortcutkey", "Space"); }
            set { WriteString("Shortcutkeys", "EnterShortcutkey", value); }
        }

        public static string CancelOutShortcutkey //减免费用快捷键
        {
            get { return ReadString("Shortcutkeys", "CancelOutShortcutkey", "Escape"); }
            set { WriteString("Shortcutkeys", "CancelOutShortcutkey", value); }
        }

        public static string CarModelShortcutkey //车型收费快捷键
        {
            get { return ReadString("Shortcutkeys", "CarModelShortcutkey", "F6"); }
            set { WriteString("Shortcutkeys", "CarModelShortcutkey", value); }
        }

        public static string ExceptionOutShortcutkey //异常出场快捷键
        {
            get { return ReadString("Shortcutkeys", "ExceptionOutShortcutkey", "F5"); }
            set { WriteString("Shortcutkeys", "ExceptionOutShortcutkey", value); }
        }

        /// <summary>
        /// Reads and writes the same BaseSystemStyle/BaseSystemStyle element as
        /// BaseSettingSystemStyle, so a value saved through either property is returned by both.
        /// The two defaults differ only while nothing is stored.
        /// </summary>
        public static string BaseSystemStyle //出入口站点背景色
        {
            get { return ReadString("BaseSystemStyle", "BaseSystemStyle", "#FF383D44@0"); }
            set { WriteString("BaseSystemStyle", "BaseSystemStyle", value); }
        }

        /// <summary>
        /// SendSMSPhone, SendSMSTYPE, CARStayTimeSendSMS, SendSMSAPPKEY and SendSMSModeID all live
        /// in the SMSSettngs section. That section name must keep its exact spelling for existing
        /// values to be found.
        /// </summary>
        public static string SendSMSPhone//通行短信发送号码
        {
            get { return ReadString("SMSSettngs", "SendSMSPhone", ""); }
            set { WriteString("SMSSettngs", "SendSMSPhone", value); }
        }

        public static int SendSMSTYPE//发送短信方式
        {
            // Goes through ReadInt, so a stored value that is not numeric throws instead of
            // returning 0.
            get { return ReadInt("SMSSettngs", "SendSMSTYPE", 0); }
            set { WriteInt("SMSSettngs", "SendSMSTYPE", value); }
        }
        public static int CARStayTimeSendSMS//停留时间大于此值发送短信
        {
            get { return ReadInt("SMSSettngs", "CARStayTimeSendSMS", 60); }
            set { WriteInt("SMSSettngs", "CARStayTimeSendSMS", value); }
        }
        public static string SendSMSAPPKEY//发送短信-AppKey
        {
            get { return ReadString("SMSSettngs", "SendSMSAPPKEY", ""); }
            set { WriteString("SMSSettngs", "SendSMSAPPKEY", value); }
        }
        public static string SendSMSModeID//发送短信-模版ID
        {
            get { return ReadString("SMSSettngs", "SendSMSModeID", ""); }
            set { WriteString("SMSSettngs", "SendSMSModeID", value); }
        }

        public static bool OpenCarLine//启用车道屏
        {
            get { return ReadBool("OpenCarLine", "OpenCarLine", false); }
            set { WriteBool("OpenCarLine", "OpenCarLine", value); }
        }

        public static bool IsOpenCarBitChecked//启动自动开车道
        {
            get { return ReadBool("IsOpenCarBitChecked", "IsOpenCarBitChecked", false); }
            set { WriteBool("IsOpenCarBitChecked", "IsOpenCarBitChecked", value); }
        }

        public static bool IsStartLineCarChecked//启动分道车队大于0自动开车道
        {
            get { return ReadBool("IsStartLineCarChecked", "IsStartLineCarChecked", false); }
            set { WriteBool("IsStartLineCarChecked", "IsStartLineCarChecked", value); }
        }
        public static bool IsPrintInOutInfo//打印进出车识读信息
        {
            get { return ReadBool("IsPrintInOutInfo", "IsPrintInOutInfo", false); }
            set { WriteBool("IsPrintInOutInfo", "IsPrintInOutInfo", value); }
        }
        public static bool AutoDisplayCarLineInfo//自动显示进出识读信息
        {
            // Defaults to true, unlike most flags here, so a missing entry means on; only a saved
            // false turns it off.
            get { return ReadBool("AutoDisplayCarLineInfo", "AutoDisplayCarLineInfo", true); }
            set { WriteBool("AutoDisplayCarLineInfo", "AutoDisplayCarLineInfo", value); }
        }

        public static bool UseAnimationSwitchMenu//主界面启用切换菜单动画
        {
            // Also returns true when nothing is saved.
            get { return ReadBool("UseAnimationSwitchMenu", "UseAnimationSwitchMenu", true); }
            set { WriteBool("UseAnimationSwitchMenu", "UseAnimationSwitchMenu", value); }
        }

        public static bool DisPlayQRCode//显示二维码
        {
            get { return ReadBool("DisPlayQRCode", "DisPlayQRCode", false); }
            set { WriteBool("DisPlayQRCode", "DisPlayQRCode", value); }
        }

        public static bool JianHangJuhePay//建行聚合支付
        {
            get { return ReadBool("JianHangJuhePay", "JianHangJuhePay", false); }
            set { WriteBool("JianHangJuhePay", "JianHangJuhePay", value); }
        }

        public static bool BluePlateNumberNoConfirm//蓝牌车牌无需确认
        {
            // Stored under an element named Value inside its own section, while the neighbouring
            // settings repeat the section name as the element name.
            get { return ReadBool("BluePlateNumberNoConfirm", "Value", false); }
            set { WriteBool("BluePlateNumberNoConfirm", "Value", value); }
        }

        public static string PPbeidongPayUrl//PP被动扫码地址
        {
            get { return ReadString("PPbeidongPayUrl", "PPbeidongPayUrl", ""); }
            set { WriteString("PPbeidongPayUrl", "PPbeidongPayUrl", value); }
        }

        public static string MinAndSecondPayUrl//微信-支付宝扫码地址
        {
            get { return ReadString("MinAndSecondPayUrl", "MinAndSecondPayUrl", ""); }
            set { WriteString("MinAndSecondPayUrl", "MinAndSecondPayUrl", value); }
        }

        public static string PPbeidongAPPid//PP被动AppID
        {
            get { return ReadString("PPbeidongAPPid", "PPbeidongAPPid", ""); }
            set { WriteString("PPbeidongAPPid", "PPbeidongAPPid", value); }
        }

        public static string CarbitImagePath//抓拍保存路径
        {
            get { return ReadString("CarbitImagePath", "CarbitImagePath", @"D:\Img"); }
            set { WriteString("CarbitImagePath", "CarbitImagePath", value); }
        }

        public static int AppAutoRestartTime//系统自动重启间隔
        {
            get { return ReadInt("AppAutoRestartTime", "AppAutoRestartTime", 5); }
            set { WriteInt("AppAutoRestartTime", "AppAutoRestartTime", value); }
        }

        public static bool NoFeeModel//无费用免费
        {
            get { return ReadBool("NoFeeModel", "NoFeeModel", false); }
            set { WriteBool("NoFeeModel", "NoFeeModel", value); }
        }

        public static bool IsUploadXMZJJ//上传厦门增加价
        {
            get { return ReadBool("IsUploadXMZJJ", "IsUploadXMZJJ", false); }
            set { WriteBool("IsUploadXMZJJ", "IsUploadXMZJJ", value); }
        }
        public static string CarDerateServicesIP//车辆减免业务-IP地址
        {
            get { return ReadString("CarDerateServicesIP", "CarDerateServicesIP", "127.0.0.1"); }
            set { WriteString("CarDerateServicesIP", "CarDerateServicesIP", value); }
        }
        public static string CarDerateServicesDataBase//车辆减免业务-数据库名称
        {
            get { return ReadString("CarDerateServicesDataBase", "CarDerateServicesDataBase", "SmartSystem"); }
            set { WriteString("CarDerateServicesDataBase", "CarDerateServicesDataBase", value); }
        }
        public static string CarDerateServicesDataBaseUser//车辆减免业务-数据库用户
        {
            get { return ReadString("CarDerateServicesDataBaseUser", "CarDerateServicesDataBaseUser", "sa"); }
            set { WriteString("CarDerateServicesDataBaseUser", "CarDerateServicesDataBaseUser", value); }
        }
        public static string CarDerateServicesDataBasePassword//车辆减免业务-数据库密码
        {
            get { return ReadString("CarDerateServicesDataBasePassword", "CarDerateServicesDataBasePassword", "1"); }
            set { WriteString("CarDerateServicesDataBasePassword", "CarDerateServicesDataBasePassword", value); }
        }
        public static string CarDerateServicesImagePath//车辆减免业务-图片路径
        {
            get { return ReadString("CarDerateServicesImagePath", "CarDerateServicesImagePath", ""); }
            set { WriteString("CarDerateServicesImagePath", "CarDerateServicesImagePath", value); }
        }
        public static string CompanyName//出入场系统名称
        {
            get { return ReadString("CompanyName", "CompanyName", ""); }
            set { WriteString("CompanyName", "CompanyName", value); }
        }
        public static int QueueCarRefreshTime//排队车辆自动刷新时间
        {
            get { return ReadInt("QueueCarRefreshTime", "QueueCarRefreshTime", 10); }
            set { WriteInt("QueueCarRefreshTime", "QueueCarRefreshTime", value); }
        }


        public static string FirmCode//安装企业代码
        {
            get { return ReadString("FirmCode", "FirmCode", ""); }
            set { WriteString("FirmCode", "FirmCode", value); }
        }

        /// <summary>
        /// Shares its stored element with BaseSystemStyle; only the fallback string used when
        /// nothing is saved differs.
        /// </summary>
        public static string BaseSettingSystemStyle//出入口站点背景色
        {
            get { return ReadString("BaseSystemStyle", "BaseSystemStyle", "#FF031D3E@0"); }
            set { WriteString("BaseSystemStyle", "BaseSystemStyle", value); }
        }

        public static string LanguageType//多语言配置
        {
            get { return ReadString("LanguageType", "LanguageType", "Lan_cn"); }
            set { WriteString("LanguageType", "LanguageType", value); }
        }
        #region 对讲系统的数据
        public static string LiftTalkServicesIP//对讲系统-IP地址
        {
            get { return ReadString("LiftTalkServicesIP", "LiftTalkServicesIP", "127.0.0.1"); }
            set { WriteString("LiftTalkServicesIP", "LiftTalkServicesIP", value); }
        }
        public static string LiftTalkServicesDataBase//对讲系统-数据库名称
        {
            get { return ReadString("LiftTalkServicesDataBase", "LiftTalkServicesDataBase", "liftTalkSystem"); }
            set { WriteString("LiftTalkServicesDataBase", "LiftTalkServicesDataBase", value); }
        }
        public static string LiftTalkServicesDataBaseUser//对讲系统-数据库用户
        {
            get { return ReadString("LiftTalkServicesDataBaseUser", "LiftTalkServicesDataBaseUser", "root"); }
            set { WriteString("LiftTalkServicesDataBaseUser", "LiftTalkServicesDataBaseUser", value); }
        }
        public static string LiftTalkServicesDataBasePassword//对讲系统-数据库密码
        {
            get { return ReadString("LiftTalkServicesDataBasePassword", "LiftTalkServicesDataBasePassword", "123456"); }
            set { WriteString("LiftTalkServicesDataBasePassword", "LiftTalkServicesDataBasePassword", value); }
        }
        
        

        #endregion
        #region 数据库进出记录-自动备份数据库
        /// <summary>
        /// Kept as free text with an empty default. No date format is applied here, so whoever
        /// writes and reads it must agree on one and handle "" before parsing.
        /// </summary>
        public static string LastBackUpDataBaseTime//最后备份数据库时间
        {
            get { return ReadString("LastBackUpDataBaseTime", "LastBackUpDataBaseTime", ""); }
            set { WriteString("LastBackUpDataBaseTime", "LastBackUpDataBaseTime", value); }
        }
        public static string BackUpMysqlDataPath //备份MySql数据库路径
        {
            get { return ReadString("BackUpMysqlDataPath", "BackUpMysqlDataPath", ""); }
            set { WriteString("BackUpMysqlDataPath", "BackUpMysqlDataPath", value); }
        }
        public static bool IsAutoBackUpMysqlData //是否自动备份数据库
        {
            get { return ReadBool("IsAutoBackUpMysqlData", "IsAutoBackUpMysqlData", false); }
            set { WriteBool("IsAutoBackUpMysqlData", "IsAutoBackUpMysqlData", value); }
        }
        /// <summary>
        /// The value is stored and returned as given; nothing here checks it against the listed
        /// types.
        /// </summary>
        public static int MySqlBackupType//auto mysql Backup type -0 mysqldump ,1 netcore
        {
            get { return ReadInt("MySqlBackupType", "MySqlBackupType", 0); }
            set { WriteInt("MySqlBackupType", "MySqlBackupType", value); }
        }
        #endregion

        #region 常德智慧停车SDK
        /// <summary>
        /// These settings default to "", which callers also get when the file or element is
        /// missing, so a missing value cannot be told apart from a saved empty one.
        /// </summary>
        public static string CDSmartPlaceURL//SmartPlace接口地址
        {
            get { return ReadString("CDSmartPlaceURL", "CDSmartPlaceURL", ""); }
            set { WriteString("CDSmartPlaceURL", "CDSmartPlaceURL", value); }
        }
        public static string CDSmartPlaceAppkey//SmartPlace标识
        {
            get { return ReadString("CDSmartPlaceAppkey", "CDSmartPlaceAppkey", ""); }
            set { WriteString("CDSmartPlaceAppkey", "CDSmartPlaceAppkey", value); }
        }
        public static string CDSmartPlaceAppSecret//SmartPlace认证Key
        {
            get { return ReadString("CDSmartPlaceAppSecret", "CDSmartPlaceAppSecret", ""); }
            set { WriteString("CDSmartPlaceAppSecret", "CDSmartPlaceAppSecret", value); }
        }

        #endregion
        #region 上海公交市政卡SDK
        public static string ShanghaiBusCardCom
        {
            get { return ReadString("ShanghaiBusCardCom", "ShanghaiBusCardCom", ""); }
            set { WriteString("ShanghaiBusCardCom", "ShanghaiBusCardCom", value); }
        }
        public static int ShanghaiBusCardParkNo
        {
            get { return ReadInt("ShanghaiBusCardParkNo", "ShanghaiBusCardParkNo", 0); }
            set { WriteInt("ShanghaiBusCardParkNo", "ShanghaiBusCardParkNo", value); }
        }
        #endregion
        #region 工作站系统更新
        /// <summary>
        /// Held as an int, so a non-numeric stored value throws from ReadInt rather than returning
        /// 0.
        /// </summary>
        public static int IgnoreAppUpdateVersion//忽略的系统升级版本号
        {
            get { return ReadInt("IgnoreAppUpdateVersion", "IgnoreAppUpdateVersion", 0); }
            set { WriteInt("IgnoreAppUpdateVersion", "IgnoreAppUpdateVersion", value); }
        }
        #endregion

        #region 建行聚合支付
        /// <summary>
        /// Each of these settings gets its own top-level section named like the property, not a
        /// shared section, so the file gains one section per property that has been saved.
        /// </summary>
        public static string CCBPayURL//建行支付地址
        {
            get { return ReadString("CCBPayURL", "CCBPayURL", ""); }
            set { WriteString("CCBPayURL", "CCBPayURL", value); }
        }
        public static string CCBPayUnitID//建行机构号
        {
            get { return ReadString("CCBPayUnitID", "CCBPayUnitID", ""); }
            set { WriteString("CCBPayUnitID", "CCBPayUnitID", value); }
        }
        public static string CCBPaySpotNo//建行网点号
        {
            get { return ReadString("CCBPaySpotNo", "CCBPaySpotNo", ""); }
            set { WriteString("CCBPaySpotNo", "CCBPaySpotNo", value); }
        }
        public static string CCBPayParkNo//建行编号
        {
            get { return ReadString("CCBPayParkNo", "CCBPayParkNo", ""); }
            set { WriteString("CCBPayParkNo", "CCBPayParkNo", value); }
        }
        public static string CCBPaySerket//建行秘钥
        {
            get { return ReadString("CCBPaySerket", "CCBPaySerket", ""); }
            set { WriteString("CCBPaySerket", "CCBPaySerket", value); }
        }
        public static string CCBPayMqttIP//建行订单推送 IP
        {
            get { return ReadString("CCBPayMqttIP", "CCBPayMqttIP", ""); }
            set { WriteString("CCBPayMqttIP", "CCBPayMqttIP", value); }
        }
        public static int CCBPayMqttPort//建行订单推送 端口
        {
            // Returns 1883 when nothing is saved; no range check is applied to a stored value.
            get { return ReadInt("CCBPayMqttPort", "CCBPayMqttPort", 1883); }
            set { WriteInt("CCBPayMqttPort", "CCBPayMqttPort", value); }
        }
        public static string CCBPayTocip//建行订单推送 topic 地址
        {
            get { return ReadString("CCBPayTocip", "CCBPayTocip", ""); }
            set { WriteString("CCBPayTocip", "CCBPayTocip", value); }
        }
        public static string CCBPayMqttUser//建行订单推送 用户名
        {
            get { return ReadString("CCBPayMqttUser", "CCBPayMqttUser", ""); }
            set { WriteString("CCBPayMqttUser", "CCBPayMqttUser", value); }
        }
        public static string CCBPayMqttPwd//建行订单推送 密码
        {
            get { return ReadString("CCBPayMqttPwd", "CCBPayMqttPwd", ""); }
            set { WriteString("CCBPayMqttPwd", "CCBPayMqttPwd", value); }
        }
        #endregion
        #region 工行服务商自动扣款
        public static string ICBCAutoPayUrl//工行自动扣款-地址
        {
            get { return ReadString("ICBCAutoPayUrl", "ICBCAutoPayUrl", ""); }
            set { WriteString("ICBCAutoPayUrl", "ICBCAutoPayUrl", value); }
        }
        public static string ICBCAutoPayKey//工行自动扣款-签名公钥
        {
            get { return ReadString("ICBCAutoPayKey", "ICBCAutoPayKey", ""); }
            set { WriteString("ICBCAutoPayKey", "ICBCAutoPayKey", value); }
        }
        public static string ICBCAutoPayChantID //工行自动扣款-商户标示ID
        {
            get { return ReadString("ICBCAutoPayChantID", "ICBCAutoPayChantID", ""); }
            set { WriteString("ICBCAutoPayChantID", "ICBCAutoPayChantID", value); }
        }
        public static string ICBCAutoPayAppID //工行自动扣款-AppID
        {
            get { return ReadString("ICBCAutoPayAppID", "ICBCAutoPayAppID", ""); }
            set { WriteString("ICBCAutoPayAppID", "ICBCAutoPayAppID", value); }
        }
        
        public static string ICBCAutoPayPrivateKey //工行自动扣款-秘钥PrivateKey
        {
            get { return ReadString("ICBCAutoPayPrivateKey", "ICBCAutoPayPrivateKey", ""); }
            set { WriteString("ICBCAutoPayPrivateKey", "ICBCAutoPayPrivateKey", value); }
        }
        public static string ICBCAutoPayChantEnterNo //工行自动扣款-商户端反扫码-场库编号
        {
            get { return ReadString("ICBCAutoPayChantEnterNo", "ICBCAutoPayChantEnterNo", ""); }
            set { WriteString("ICBCAutoPayChantEnterNo", "ICBCAutoPayChantEnterNo", value); }
        }
        #endregion
        #region ETC自动扣款
        public static string ETCAutoPayURL//ETC自动扣款-地址
        {
            get { return ReadString("ETCAutoPayURL", "ETCAutoPayURL", ""); }
            set { WriteString("ETCAutoPayURL", "ETCAutoPayURL", value); }
        }

        #endregion
        #region 福建泉州抓拍图片上传

        public static string UploadCarbitUrl//车辆识别原始数据上传URL
        {
            get { return ReadString("UploadCarbitUrl", "UploadCarbitUrl", ""); }
            set { WriteString("UploadCarbitUrl", "UploadCarbitUrl", value); }
        }
		#endregion

        #region 第三方识别信息校验

        public static string DsfInoutCheckUrl//第三方识别信息校验URL
        {
            get { return ReadString("DsfInoutCheckUrl", "DsfInoutCheckUrl", ""); }
            set { WriteString("DsfInoutCheckUrl", "DsfInoutCheckUrl", value); }
        }
        #endregion
        #region 上高速进行车辆信息更新
        public static string SASPTUploadDataUrl//上高速车辆信息更新地址
        {
            get { return ReadString("SASPTUploadDataUrl", "SASPTUploadDataUrl", ""); }
            set { WriteString("SASPTUploadDataUrl", "SASPTUploadDataUrl", value); }
        }

        public static string SASPTUploadDataComSn//上高速场库内码
        {
            get { return ReadString("SASPTUploadDataComSn", "SASPTUploadDataComSn", ""); }
            set { WriteString("SASPTUploadDataComSn", "SASPTUploadDataComSn", value); }
        }

        public static int SASPTUploadDataParkType //上高速场库类型 1.路侧停车场 2.露天停车场 3.封闭小区停车场 4.商场、超市、宾馆、饭店停车场 5.商务写字楼停车场 6.医院停车场 7.其他类型停车场
        {
            // Returns 1 when nothing is saved; any int that was saved is returned unchanged, with
            // no range check.
            get { return ReadInt("SASPTUploadDataParkType", "SASPTUploadDataParkType", 1); }
            set { WriteInt("SASPTUploadDataParkType", "SASPTUploadDataParkType", value); }
        }

        #endregion
        #region 开启进场语音提示
        public static bool UseEnterVoice
        {
            get { return ReadBool("UseEnterVoice", "UseEnterVoice", false); }
            set { WriteBool("UseEnterVoice", "UseEnterVoice",value);  }
        }
        #endregion
        #region 厦门新规则费率
        public static bool UseXJNewfeerule//使用厦门新费率
        {
            get { return ReadBool("UseXJNewfeerule", "UseXJNewfeerule", false); }
            set { WriteBool("UseXJNewfeerule", "UseXJNewfeerule", value); }
        }

        public static int UseXJNewfeeruleType//厦门新费率-收费方式
        {
            get { return ReadInt("UseXJNewfeeruleType", "UseXJNewfeeruleType", 0); }
            set { WriteInt("UseXJNewfeeruleType", "UseXJNewfeeruleType", value); }
        }
        #endregion

        #region  支付完成后调用第三方接口进行出场在场判定
        public static string DsfInoutCheckTimeUrl//第三方识别信息校验URL
        {
            get { return ReadString("DsfInoutCheckTimeUrl", "DsfInoutCheckTimeUrl", ""); }
            set { WriteString("DsfInoutCheckTimeUrl", "DsfInoutCheckTimeUrl", value); }
        }
        /// <summary>
        /// Returns 1 when absent; stored through WriteInt, so only whole numbers fit.
        /// </summary>
        public static int DsfInoutCheckTimeHours//第三方识别信息校验时间,多少小时内进行查询
        {
            get { return ReadInt("DsfInoutCheckTimeHours", "DsfInoutCheckTimeHours", 1); }
            set { WriteInt("DsfInoutCheckTimeHours", "DsfInoutCheckTimeHours", value); }
        }
        #endregion
        #region 信息源上传
        public static string YLYUploadDataUrl//信息源上传
        {
            get { return ReadString("YLYUploadDataUrl", "YLYUploadDataUrl", ""); }
            set { WriteString("YLYUploadDataUrl", "YLYUploadDataUrl", value); }
        }

        public static string YLYPublicKey //信息源上传-公钥
        {
            get { return ReadString("YLYPublicKey", "YLYPublicKey", ""); }
            set { WriteString("YLYPublicKey", "YLYPublicKey", value); }
        }
        public static string YLYPrivateKey//信息源上传-私钥
        {
            get { return ReadString("YLYPrivateKey", "YLYPrivateKey", ""); }
            set { WriteString("YLYPrivateKey", "YLYPrivateKey", value); }
        }
        #endregion
        #region 信息源上传
        public static string XQTCSyncDataUrl//信息原数据上传
        {
            get { return ReadString("XQTCSyncDataUrl", "XQTCSyncDataUrl", ""); }
            set { WriteString("XQTCSyncDataUrl", "XQTCSyncDataUrl", value); }
        }
        public static string XQTCSyncDataAccessKey //信息原数据上传 key1
        {
            get { return ReadString("XQTCSyncDataAccessKey", "XQTCSyncDataAccessKey", ""); }
            set { WriteString("XQTCSyncDataAccessKey", "XQTCSyncDataAccessKey", value); }
        }
        public static string XQTCSyncDataSecretKey//信息原数据上传 key2
        {
            get { return ReadString("XQTCSyncDataSecretKey", "XQTCSyncDataSecretKey", ""); }
            set { WriteString("XQTCSyncDataSecretKey", "XQTCSyncDataSecretKey", value); }
        }
        #endregion
        #region 信息源上传
        public static string ZYTCSyncDataUrl//信息原数据上传
        {
            get { return ReadString("ZYTCSyncDataUrl", "ZYTCSyncDataUrl", ""); }
            set { WriteString("ZYTCSyncDataUrl", "ZYTCSyncDataUrl", value); }
        }
        #endregion
        #region 信息源上传
        public static string HenanSyncDataUrl//信息原数据上传
        {
            get { return ReadString("HenanSyncDataUrl", "HenanSyncDataUrl", ""); }
            set { WriteString("HenanSyncDataUrl", "HenanSyncDataUrl", value); }
        }
        public static string HenanSyncDataUscc //信息原数据上传 nUSCC
        {
            get { return ReadString("HenanSyncDataUscc", "HenanSyncDataUscc", ""); }
            set { WriteString("HenanSyncDataUscc", "HenanSyncDataUscc", value); }
        }
        #endregion
        #region 信息源上传
        public static string MangguoSyncDataUrl//信息原数据上传
        {
            get { return ReadString("MangguoSyncDataUrl", "MangguoSyncDataUrl", ""); }
            set { WriteString("MangguoSyncDataUrl", "MangguoSyncDataUrl", value); }
        }
        public static string MangguoSyncDataSecretKey //信息原数据上传 SecretKey
        {
            get { return ReadString("MangguoSyncDataSecretKey", "MangguoSyncDataSecretKey", ""); }
            set { WriteString("MangguoSyncDataSecretKey", "MangguoSyncDataSecretKey", value); }
        }

        #endregion
        #region 借贷出场4s店第三方检测
        public static string JiemoInoutCheckUrl //第三方检测
        {
            get { return ReadString("JiemoInoutCheckUrl", "JiemoInoutCheckUrl", ""); }
            set { WriteString("JiemoInoutCheckUrl", "JiemoInoutCheckUrl", value); }
        }
        public static string JiemoInoutCheckUser//第三方检测-账户
        {
            get { return ReadString("JiemoInoutCheckUser", "JiemoInoutCheckUser", ""); }
            set { WriteString("JiemoInoutCheckUser", "JiemoInoutCheckUser", value); }
        }
        public static string JiemoInoutCheckPwd//密码
        {
            get { return ReadString("JiemoInoutCheckPwd", "JiemoInoutCheckPwd", ""); }
            set { WriteString("JiemoInoutCheckPwd", "JiemoInoutCheckPwd", value); }
        }


        #endregion

        #region 数据同步
        public static string YSTCSyncDataUrl//信息原数据上传
        {
            get { return ReadString("YSTCSyncDataUrl", "YSTCSyncDataUrl", ""); }
            set { WriteString("YSTCSyncDataUrl", "YSTCSyncDataUrl", value); }
        }
		#endregion

        #region 是否自动减少数据量
        public static bool IsAutoClearDbData
        {
            get { return ReadBool("IsAutoClearDbData", "IsAutoClearDbData", false); }
            set { WriteBool("IsAutoClearDbData", "IsAutoClearDbData", value); }
        }
        #endregion
        #region 数据库保存月份
        /// <summary>
        /// Returns 12 when absent. It is read and saved on its own, separately from
        /// IsAutoClearDbData and LastClearDbDataTime.
        /// </summary>
        public static int AutoClearDbDataSaveMonth
        {
            get { return ReadInt("AutoClearDbDataSaveMonth", "AutoClearDbDataSaveMonth", 12); }
            set { WriteInt("AutoClearDbDataSaveMonth", "AutoClearDbDataSaveMonth", value); }
        }
        public static string LastClearDbDataTime//最后清理数据时间
        {
            // Like LastBackUpDataBaseTime, this is free text with an empty default that callers
            // must check before use.
            get { return ReadString("LastClearDbDataTime", "LastClearDbDataTime", ""); }
            set { WriteString("LastClearDbDataTime", "LastClearDbDataTime", value); }
        }


        #endregion

        #region
        public static string QrcodeDomain
        {
            get { return ReadString("QrcodeDomain", "QrcodeDomain", ""); }
            set { WriteString("QrcodeDomain", "QrcodeDomain", value); }
        }
        public static string TaklUrl
        {
            get { return ReadString("TaklUrl", "TaklUrl", ""); }
            set { WriteString("TaklUrl", "TaklUrl", value); }
        }
        public static string ConnectionString//升级脚本工具-数据库连接
        {
            // An absent element returns "", so callers must test for it before opening a
            // connection with it.
            get { return ReadString("ConnectionString", "ConnectionString", ""); }
            set { WriteString("ConnectionString", "ConnectionString", value); }
        }
        #endregion
    }
}
