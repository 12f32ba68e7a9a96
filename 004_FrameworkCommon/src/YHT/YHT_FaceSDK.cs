/*
 * Talks to another face device over HTTP, sending every command as a POST through PostJsonData
 * with a Basic authorization header built from the stored user and password. Time, subscription
 * and delete calls first place their model in the info field of a wrapper entity, then serialize
 * the wrapper. AddUser serializes its model directly, with no wrapper. Replies come back as UTF-8
 * strings, or "" after a logged failure.
 */
using System;
using System.Text;
using System.Net;
using Common.Utilities.Helpers;
using Common.Entities.YHTRL;

namespace Framework.Common.YHT
{
    public class YHT_FaceSDK
    {
        /// <summary>
        /// 设备监听IP地址
        /// </summary>
        public string _IP = "";
        /// <summary>
        /// 监听端口号
        /// </summary>
        public int _Port = 8090;
        /// <summary>
        /// User:pwd
        /// </summary>
        public string _Pwd = "";
        /// <summary>
        /// Joined with _Pwd as "user:pwd" to form the Basic credentials sent on every request.
        /// </summary>
        public string _User = "";

        public YHT_FaceSDK(string IP, int Port, string user, string Pwd)
        {
            _IP = IP;
            _Port = Port;
            _Pwd = Pwd;
            _User = user;
        }

        /// <summary>
        /// 同步设备时间
        /// </summary>
        /// <returns></returns>
        public string GetSysParamTime()
        {
            string url = @"http://" + _IP + ":" + _Port.ToString() + @"/action/GetSysParam";

            // Sends an empty body; the reply is returned unparsed.
            return PostJsonData(url, "");
        }
        public string SetTime(YHTFace_SettimeData model)
        {

            // The device receives the wrapper object, so the settings appear under its info
            // property, not at the top level of the JSON.
            YHTFace_Settime data = new YHTFace_Settime();
            data.info = model;

            string url = @"http://" + _IP + ":" + _Port.ToString() + @"/action/SetSysTime ";
            return PostJsonData(url, JsonHelper.GetJsonString(data));
        }

        /// <summary>
        /// 设置设备订阅信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string SetSubscribe(YHTFace_SubscribeData model)
        {
            YHTFace_Subscribe data = new YHTFace_Subscribe();
            data.info = model;
            string url = @"http://" + _IP + ":" + _Port.ToString() + @"/action/Subscribe ";
            return PostJsonData(url, JsonHelper.GetJsonString(data));
        }
        /// <summary>
        /// 添加用户到设备
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string AddUser(global::Common.Entities.YHTRL.YHTFace_AddUser model)
        {
            // Unlike the other commands, the model is serialized as-is, so it must already have
            // the shape the device expects.
            string url = @"http://" + _IP + ":" + _Port.ToString() + @"/action/EditPersonNew";
            return PostJsonData(url, JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 删除单个用户
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string DeleteUser(YHTFace_RemoveUserData model)
        {
            YHTFace_RemoveUser data = new YHTFace_RemoveUser();
            data.info = model;

            string url = @"http://" + _IP + ":" + _Port.ToString() + @"/action/DeletePerson";
            return PostJsonData(url, JsonHelper.GetJsonString(data));
        }

        public string DeleteAllUser()
        {
            YHTFace_RemoveAllUser data = new YHTFace_RemoveAllUser();
            YHTFace_RemoveAllUserData datainfo = new YHTFace_RemoveAllUserData();
            // Sets the single flag value the delete-all payload carries before it is wrapped.
            datainfo.DeleteAllPersonCheck = 1;
            data.info = datainfo;

            string url = @"http://" + _IP + ":" + _Port.ToString() + @"/action/DeleteAllPerson";
            return PostJsonData(url, JsonHelper.GetJsonString(data));
        }

        public string PostJsonData(string posturl, string data)
        {
            try
            {
                // A new WebClient is created for each call, so headers from one request never
                // carry over to the next.
                WebClient webClient = new WebClient();

                webClient.Headers.Add("Content-Type", "text/plain;");
                // The credentials are Base64 of UTF-8 "user:pwd"; for user "u" and password "p"
                // the header is "Basic dTpw".
                webClient.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(_User + ":" + _Pwd)));

                byte[] postData = System.Text.Encoding.UTF8.GetBytes(data);

                // A non-success HTTP status or a network error makes UploadData throw, which the
                // catch logs and turns into "".
                byte[] responseData = webClient.UploadData(posturl, "POST", postData);
                string str = System.Text.Encoding.UTF8.GetString(responseData);
                return str;
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error("YHT_FaceSDK PostJsonData:", ex);
                return "";
            }
        }
    }
}
