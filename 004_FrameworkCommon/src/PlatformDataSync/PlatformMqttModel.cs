/*
 * Connects to a platform MQTT broker, turns JSON payloads from one subscribed topic into
 * PlatformMqttReModel events, and publishes models as JSON to each model's serverTopic. Start must
 * run before any send; until then the client field is null and sends end in the catch block and
 * return false. After Start, a background loop checks the connection every 10 seconds and builds a
 * fresh client when it is down. Presence is reported on the "sendWill" topic: a "close" message is
 * registered as the broker's last will and an "open" message is sent after each connect.
 * PlatformDataPlugin moves database rows through a HaveUpdate flag: 1 pending, 2 in progress, 0
 * done.
 */
using Common.Utilities;
using Framework.Common;
using System;
using Framework.Utils.Helpers;
using System.Collections.Generic;
using System.Text;
using Common.Utilities.Helpers;
using System.Threading;
using Common.DataAccess;
using Common.Core;
using Framework.Common.Model;
using System.Security.Cryptography.X509Certificates;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace Framework.Common.PlatformDataSync
{
    public class MqttClientServices
    {
        public delegate void ConnectStateChangeEvent(bool connectState);
        public delegate void MessageRecviedEvent(PlatformMqttReModel remodel);

        public event ConnectStateChangeEvent OnConnectStateChange_EventHandle;
        public event MessageRecviedEvent OnMessageRecvied;

        private string _IP;
        private int _Port;
        private string Clientid = "";
        private string Subtopic = "";
        private string UserName = "Signature|<ACCESS_KEY_ID>|<INSTANCE_ID>";
        private string PassWord = "<PASSWORD>";
        private Logger logger = LogManager.GetLogger("Mqtt服务");
        private MqttClient _MqttClient = null;
        /// <summary>
        /// Set by Start, the closed handler and the reconnect loop; the loop itself checks the
        /// client's own IsConnected instead.
        /// </summary>
        public bool IsConnected = false;
        private object lockmsg = new object();

        /// <summary>
        /// Created on the first GetInstance call and returned to every later caller.
        /// </summary>
        private static MqttClientServices _Task;
        public static MqttClientServices GetInstance()
        {
            if (_Task == null)
            {
                _Task = new MqttClientServices();
            }
            return _Task;
        }

        /// <summary>
        /// Connection failures are logged rather than thrown, so the bool result and the state
        /// event are the only signs of failure.
        /// </summary>
        public bool Start(string ip, int port, string subtopic, string clientID, string username, string password)
        {
            UserName = username;
            PassWord = password;
            // The caller's id gets a fixed prefix, and the same value is reused on every
            // reconnect.
            Clientid = "GID_DORTEVIA@@@" + clientID;
            Subtopic = subtopic;
            string[] topics = new string[] { subtopic };
            // One QoS level per topic, so the single subscribed topic uses QoS 1.
            byte[] qosLevels = new byte[] { 1 };
            try
            {
                WillMsg willMsg = new WillMsg();
                willMsg.proxyNo = Subtopic;
                willMsg.type = "close";
                _IP = ip;
                _Port = port;
                _MqttClient = new MqttClient(ip, port, false, (X509Certificate)null, (X509Certificate)null, MqttSslProtocols.None);
                _MqttClient.MqttMsgPublishReceived += messageReceive;
                _MqttClient.ConnectionClosed += Client_ConnectionClosed;
                // With M2Mqtt's argument order this sets will retain, will QoS 1, will flag, will
                // topic "sendWill" with the "close" JSON, a clean session and a 45-second
                // keep-alive.
                _MqttClient.Connect(Clientid, UserName, PassWord, true, 1, true, "sendWill", JsonHelper.GetJsonString(willMsg), true, 45);
                _MqttClient.Subscribe(topics, qosLevels);
                IsConnected = _MqttClient.IsConnected;
            }
            catch (Exception ex)
            {
                logger.Error("连接Mqtt服务失败:", ex);
            }
            // The reconnect loop starts even when the first connect failed, so a broker that is
            // down at startup is retried every 10 seconds.
            Thread reconnectThread = new Thread(ReConnect);
            reconnectThread.IsBackground = true;
            reconnectThread.Start();
            OnconnectChanged(IsConnected);
            return IsConnected;
        }

        /// <summary>
        /// On true it also publishes an "open" message carrying the send time; on false it only
        /// raises the event, because the broker delivers the stored "close" will itself.
        /// </summary>
        private void OnconnectChanged(bool connected)
        {
            if (OnConnectStateChange_EventHandle != null)
            {
                OnConnectStateChange_EventHandle(connected);
            }
            if (connected)
            {
                WillMsg willMsg = new WillMsg();
                willMsg.proxyNo = Subtopic;
                willMsg.type = "open";
                willMsg.sendTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                SendMessage("sendWill", JsonHelper.GetJsonString(willMsg));
            }
        }

        /// <summary>
        /// Raised by M2Mqtt when the link drops; the reconnect loop notices within about 10
        /// seconds.
        /// </summary>
        private void Client_ConnectionClosed(object sender, EventArgs e)
        {
            logger.Warn("与平台Mqtt断开连接.");
            IsConnected = false;
            OnconnectChanged(IsConnected);
        }

        /// <summary>
        /// Shares lockmsg with the public SendMessage, so publishes from both paths never overlap.
        /// </summary>
        private bool SendMessage(string topic, string msg)
        {
            try
            {
                lock (lockmsg)
                {
                    byte[] data = Encoding.UTF8.GetBytes(msg);
                    _MqttClient.Publish(topic, data);
                    logger.Debug("发送数据到平台:" + msg);
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error("发送数据异常:", ex);
            }
            return false;
        }

        /// <summary>
        /// Runs for the life of the process on a background thread, so it does not keep the process
        /// alive at exit.
        /// </summary>
        private void ReConnect()
        {
            while (true)
            {
                Thread.Sleep(10000);
                if (!MqttIsConnected())
                {
                    try
                    {
                        logger.Warn("与平台Mqtt断开连接.开始重连");
                        WillMsg willMsg = new WillMsg();
                        willMsg.proxyNo = Subtopic;
                        willMsg.type = "close";
                        // A new client is built on each attempt, and the handlers are attached to
                        // it before Connect so no incoming message or close event is missed.
                        _MqttClient = new MqttClient(_IP, _Port, false, (X509Certificate)null, (X509Certificate)null, MqttSslProtocols.None);
                        string[] topics = new string[] { Subtopic };
                        // A new byte[1] holds a single zero, so here the topic is subscribed with
                        // QoS 0.
                        byte[] qosLevels = new byte[1];
                        _MqttClient.MqttMsgPublishReceived -= messageReceive;
                        _MqttClient.MqttMsgPublishReceived += messageReceive;
                        _MqttClient.ConnectionClosed -= Client_ConnectionClosed;
                        _MqttClient.ConnectionClosed += Client_ConnectionClosed;
                        _MqttClient.Connect(Clientid, UserName, PassWord, true, 1, true, "sendWill", JsonHelper.GetJsonString(willMsg), true, 45);
                        _MqttClient.Subscribe(topics, qosLevels);
                        IsConnected = _MqttClient.IsConnected;
                        OnconnectChanged(IsConnected);
                    }
                    catch (Exception ex)
                    {
                        logger.Warn("重连失败", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Null means Start has not yet built a client, which counts as disconnected.
        /// </summary>
        private bool MqttIsConnected()
        {
            if (_MqttClient == null)
            {
                return false;
            }
            return _MqttClient.IsConnected;
        }

        /// <summary>
        /// Returns true once Publish returns without an exception; it does not wait for any reply
        /// from the broker.
        /// </summary>
        public bool SendMessage(PlatformMqttReModel model)
        {
            try
            {
                lock (lockmsg)
                {
                    // A model without a topic is refused without publishing and without logging.
                    if (model.serverTopic == null)
                    {
                        return false;
                    }
                    string json = JsonHelper.GetJsonString(model);
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    _MqttClient.Publish(model.serverTopic, data);
                    logger.Info("发送数据到平台:" + JsonHelper.GetJsonString(model));
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error("发送数据异常:", ex);
            }
            return false;
        }

        /// <summary>
        /// Exceptions thrown by OnMessageRecvied subscribers are also caught here and logged, so
        /// they never reach the MQTT library.
        /// </summary>
        private void messageReceive(object sender, MqttMsgPublishEventArgs e)
        {
            try
            {
                string json = Encoding.UTF8.GetString(e.Message);
                PlatformMqttReModel remodel = JsonHelper.GetJson<PlatformMqttReModel>(json);
                // A payload that deserializes to null is logged and dropped, and subscribers are
                // not called.
                if (remodel == null)
                {
                    logger.Info("接收Mqtt数据异常:" + json);
                    return;
                }
                if (OnMessageRecvied != null)
                {
                    OnMessageRecvied(remodel);
                }
            }
            catch (Exception ex)
            {
                logger.Error("messageReceive数据异常:", ex);
            }
        }
    }

    /// <summary>
    /// proxyNo is always set to the subscribed topic, and sendTime is only filled for "open"
    /// messages.
    /// </summary>
    public class WillMsg
    {
        /// <summary>
        /// 代理码
        /// </summary>
        public string proxyNo { get; set; }

        /// <summary>
        /// 不上线：close上线:open
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        public string sendTime { get; set; }
    }

    /// <summary>
    /// Each method uses a table named after the model type or the name passed in, and each of those
    /// tables has ID, HaveUpdate and LastUpdateTime columns.
    /// </summary>
    public class PlatformDataPlugin
    {

        private static PlatformDataPlugin _Task;
        public static PlatformDataPlugin GetInstance()
        {
            if (_Task == null)
            {
                _Task = new PlatformDataPlugin();
            }
            return _Task;

        }
        //将待同步的记录标记为处理中,并读取处理中的记录
        public List<T> GetNeedUpdateModles<T>(int num) where T : new()
        {
            List<T> Models = new List<T>();
            using (var dbOper = ConnectionManager.CreateReadConnection())
            {
                string Sql = "update {0} set haveupdate=2 where HaveUpdate=1 and LastUpdateTime<'{1}'";
                DateTime now = DateTime.Now;
                // Adding zero minutes leaves the cutoff at the current time.
                now = now.AddMinutes(0);
                Sql = string.Format(Sql, typeof(T).Name, now.ToString("yyyy-MM-dd HH:mm:ss"));
                // Every pending row older than the cutoff is claimed at once, however large num
                // is.
                dbOper.ExecuteNonQuery(Sql);

                // Rows claimed earlier but not yet confirmed still have flag 2, so they are
                // returned again. Example: 120 pending rows and num 50 gives 50 now and the other
                // 70 on later calls.
                string sql = "select  * from {0} where HaveUpdate=2 limit 0,{1}";
                sql = string.Format(sql, typeof(T).Name , num);
                dbOper.ClearParameters();
                using (var reader = dbOper.ExecuteReader(sql.ToString()))
                {
                    while (reader.Read())
                    {
                        T Model = DataReaderToModel<T>.ToModel(reader);
                        Models.Add(Model);
                    }
                }
            }
            return Models;
        }

        /// <summary>
        /// Only rows still in progress (2) are reset to done, so rows that went back to pending in
        /// the meantime keep their flag.
        /// </summary>
        public void UpdateModlesStatus<T>(List<string> strids) where T : new()
        {
            // Ids that do not parse as long are dropped. Example: ["12","abc","7"] gives IN(12,7).
            List<string> safeIds = strids.FindAll(id => { long n; return long.TryParse(id, out n); });
            string ss = safeIds.Join(",");
            using (var dbOper = ConnectionManager.CreateReadConnection())
            {
                string sql = "update {0} set HaveUpdate=0 where haveupdate=2 and ID in(" + ss + ") ";
                sql = string.Format(sql, typeof(T).Name);
                dbOper.ClearParameters();
                dbOper.ExecuteNonQuery(sql);
            }

        }
        /// <summary>
        /// The table is named by the caller, and the matching rows are set to done whatever their
        /// current flag is.
        /// </summary>
        public void UpdateModlesStatus(string typename,List<string> strids)
        {
            List<string> safeIds = strids.FindAll(id => { long n; return long.TryParse(id, out n); });
            string ss = safeIds.Join(",");
            using (var dbOper = ConnectionManager.CreateReadConnection())
            {
                string sql = "update {0} set HaveUpdate=0 where ID in(" + ss + ") ";
                sql = string.Format(sql, typename);
                dbOper.ClearParameters();
                dbOper.ExecuteNonQuery(sql);
            }

        }

    }
}
