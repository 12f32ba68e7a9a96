/*
 * Client that posts JSON requests to a device over HTTP for time sync, person deletion and person
 * creation. Each request method builds a JLRequestModel with a name, channel 255, the caller's
 * session and a Unix timestamp. It then fills a method-specific Data object, serializes it with
 * JsonHelper, and sends it through PostData. The result is the raw response string, or a
 * serialized error object when the call throws.
 */
using Common.Entities.Face.JLRL;
using Common.Utilities.Helpers;
using System;
using System.Net;
using System.Text;

namespace Framework.Common.JLSDK
{
    public class JLSDK
    {
        /// <summary>
        /// IP and port form the base URL in every request method; the constructor always replaces
        /// the 8082 initializer.
        /// </summary>
        public string _IP = "";
        public int _Port = 8082;
        public string _Pwd = "";

        public JLSDK(string IP, int Port, string Pwd)
        {
            _IP = IP;
            _Port = Port;
            _Pwd = Pwd;
        }
        /// <summary>
        /// 校准时间
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        public string MsetTime(string session)
        {
            int dtime = DateTimeToUnixTime(DateTime.Now);
            JLRequestModel request = new JLRequestModel();
            request.Name = "timeSynchronizationRequest";
            request.ChannelNo = 255;
            request.Session = session;
            request.TimeStamp = dtime;
            JLSyncTime purData = new JLSyncTime();
            purData.TimeMode = 1;
            // Sent as yyyy-MM-dd HH:mm:ss text, read from the local clock separately from the
            // timestamp above.
            purData.LocalTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            request.Data = purData;
            var r = PostData("http://" + _IP + ":" + _Port.ToString(), JsonHelper.GetJsonString(request));
            return r;

        }
        /// <summary>
        /// 删除人员
        /// </summary>
        /// <param name="session">密码</param>
        /// <param name="personid">会员Id</param>
        /// <returns></returns>
        public string Mdelete(string session, string personid)
        {

            int dtime = DateTimeToUnixTime(DateTime.Now);
            JLRequestModel request = new JLRequestModel();
            // Uses the same request name as Mcreate; the Action value, deletePerson here, tells
            // the two apart.
            request.Name = "personListRequest";
            request.ChannelNo = 255;
            request.Session = session;
            request.TimeStamp = dtime;
            JLDeletePerson purData = new JLDeletePerson();
            purData.Action = "deletePerson";
            purData.PersonType = 2;
            purData.Personid = personid;
            request.Data = purData;
            var r = PostData("http://" + _IP + ":" + _Port.ToString(), JsonHelper.GetJsonString(request));
            return r;

        }
        public int DateTimeToUnixTime(DateTime dateTime)
        {
            // new DateTime(1970,1,1) has unspecified kind, which ToLocalTime treats as UTC, so dto
            // is the epoch in local time. In UTC+8 that is 08:00, and a local time of 08:00:10
            // that day yields 10; the cast drops fractional seconds.
            DateTime dto = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            int unixtimestamp = (int)(dateTime - dto).TotalSeconds;
            return unixtimestamp;
        }

        /// <summary>
        /// 新增人员
        /// </summary>
        /// <param name="session">密码</param>
        /// <param name="user">人员对象</param>
        /// <returns></returns>
        public string Mcreate(string session, JLPersonInfo user)
        {
            // Replaces any extension the caller set with an empty one, which also changes the
            // passed object.
            user.PersonExtension = new JLPersonExtension();
            int dtime = DateTimeToUnixTime(DateTime.Now);
            JLRequestModel request = new JLRequestModel();
            request.Name = "personListRequest";
            request.ChannelNo = 255;
            request.Session = session;
            request.TimeStamp = dtime;
            JLRequestData purData = new JLRequestData();
            purData.Action = "addPerson";
            purData.PersonType = 2;
            purData.PersonInfo = user;
            request.Data = purData;
            var r = PostData("http://" + _IP + ":" + _Port.ToString(), JsonHelper.GetJsonString(request));
            return r;

        }
        public string PostData(string posturl, string data)
        {
            try
            {
                // Every request goes to the /Request path under the base URL.
                posturl = posturl + "/Request";
                WebClient Client = new WebClient();
                Client.Headers.Add("Content-Type", "application/json;charset=UTF-8");
                byte[] bytes = Encoding.UTF8.GetBytes(data);
                byte[] chRet = Client.UploadData(posturl, "POST", bytes);
                string result = Encoding.UTF8.GetString(chRet);
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into a JLRequestResult with Code 0 and the
                // exception message. Callers therefore always get JSON back and must check Code
                // rather than catch.
                LogerHelper.Loger.Error(ex);
                JLRequestResult userResult = new JLRequestResult();
                userResult.Code = 0;
                userResult.Message = ex.Message;
                return JsonHelper.GetJsonString(userResult);
            }
        }

    }
}
