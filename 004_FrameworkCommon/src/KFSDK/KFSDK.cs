/*
 * Wraps a device's HTTP interface at _IP:_Port. Each operation builds its JSON request text,
 * either by string concatenation or by serializing an entity with JsonHelper, and passes it to
 * PostData. PostData posts the UTF-8 bytes with WebClient and returns the response text. On any
 * exception PostData logs it and returns a serialized ResData with success false and the message,
 * so every operation returns a string either way. Most operations take the device password as an
 * argument for each call.
 */
using Common.Entities.KFRL;
using Common.Entities.RLYF;
using Common.Utilities.Helpers;
using System;
using System.Net;
using System.Text;

namespace Framework.Common.KFSDK
{
    public class KFSDK
    {
        public string _IP = "";
        /// <summary>
        /// 8081 is only the initial value; the constructor always replaces it with the Port
        /// argument.
        /// </summary>
        public int _Port = 8081;
        public string _Pwd = "";

        public KFSDK(string IP, int Port, string Pwd)
        {
            _IP = IP;
            _Port = Port;
            _Pwd = Pwd;
        }

        /// <summary>
        /// 获取设备密钥序列号
        /// </summary>
        /// <returns></returns>
        public string MSgetDeviceKey()
        {
            // Sends an empty body, so the device receives a POST with no content.
            return PostData(string.Format("http://{0}:{1}/getDeviceKey", _IP, _Port), "");
        }

        /// <summary>
        /// 初始化密钥
        /// </summary>
        /// <returns></returns>
        public string MInitPassword(string password)
        {
            // The same password is sent as both oldPass and newPass.
            return PostData(string.Format("http://{0}:{1}/setPassWord ", _IP, _Port), "{\"oldPass\":\"" + password + "\",\"newPass\":\"" + password + "\"}");
        }

        /// <summary>
        /// 设置设备局域网系统时间
        /// </summary>
        /// <returns></returns>
        public string MsetTime(string password)
        {
            // Gives milliseconds since the Unix epoch: the epoch is moved to local time to match
            // DateTime.Now, and 100-ns ticks divided by 10000 give ms, so 15,000,000 ticks become
            // 1500.
            DateTime epochStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            long timestamp = (DateTime.Now.Ticks - epochStart.Ticks) / 10000;
            // The timestamp is placed inside quotes, so the device receives it as a JSON string
            // rather than a number.
            return PostData(string.Format("http://{0}:{1}/setTime ", _IP, _Port), "{\"pass\":\"" + password + "\",\"timestamp\":\"" + timestamp + "\"}");
        }

        /// <summary>
        /// 设置结果数据
        /// </summary>
        /// <returns></returns>
        public string MsetCallBack(string password, string callbackurl)
        {
            // isupcard and isupface are fixed to the string false; only pass and url vary between
            // calls.
            return PostData(string.Format("http://{0}:{1}/setRecordCallBack ", _IP, _Port), "{\"pass\":\"" + password + "\",\"url\":\"" + callbackurl + "\",\"isupcard\":\"false\",\"isupface\":\"false\"}");
        }

        /// <summary>
        /// 开启闸门
        /// </summary>
        /// <returns></returns>
        public string MopenDoorControl(string password)
        {
            return PostData(string.Format("http://{0}:{1}/device/openDoorControl", _IP, _Port), "{\"pass\":\"" + password + "\"}");
        }

        /// <summary>
        /// 删除1：N（识别）
        /// </summary>
        /// <returns></returns>
        public string Mdelete(string password, string personid)
        {
            // The person id is sent under the JSON key id.
            return PostData(string.Format("http://{0}:{1}/person/delete", _IP, _Port), "{\"pass\":\"" + password + "\",\"id\":\"" + personid + "\"}");
        }

        /// <summary>
        /// 批量增加白名单
        /// </summary>
        /// <returns></returns>
        public string MpermissionsCreate(PermissionsCreate model)
        {
            // The whole model is serialized, so its serialized property names become the JSON keys
            // the device reads.
            return PostData(string.Format("http://{0}:{1}/person/permissionsCreate", _IP, _Port), JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 注 册
        /// </summary>
        /// <returns></returns>
        public string Mcreate(UserInfo model)
        {
            return PostData(string.Format("http://{0}:{1}/person/create", _IP, _Port), JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 注 册
        /// </summary>
        /// <returns></returns>
        public string MFace_create(UserImg model)
        {
            return PostData(string.Format("http://{0}:{1}/face/create", _IP, _Port), JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 删除指定特征
        /// </summary>
        /// <returns></returns>
        public string MFace_delete(string password, string personid)
        {
            return PostData(string.Format("http://{0}:{1}/face/delete", _IP, _Port), "{\"pass\":\"" + password + "\",\"id\":\"" + personid + "\"}");
        }

        /// <summary>
        /// 清除全部通行记录
        /// </summary>
        /// <returns></returns>
        public string MClearAllRecord(string password)
        {
            return PostData(string.Format("http://{0}:{1}/device/delAllRecord", _IP, _Port), "{\"pass\":\"" + password + "\"}");
        }

        /// <summary>
        /// 调用Json格式请求
        /// </summary>
        /// <param name="posturl"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string PostData(string posturl, string data)
        {
            // The JSON text is sent as raw UTF-8 bytes under a form-urlencoded content type
            // header. UploadData throws WebException for a non-success status, which lands in the
            // catch below.
            try
            {
                WebClient webclient = new WebClient();
                webclient.Headers.Add("Content-Type", "application/x-www-form-urlencoded;");
                byte[] postdata = Encoding.UTF8.GetBytes(data);
                byte[] responsedata = webclient.UploadData(posturl, "POST", postdata);
                string responsestring = Encoding.UTF8.GetString(responsedata);
                return responsestring;
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error(ex);
                ResData res = new ResData();
                res.success = false;
                res.msg = ex.Message;
                return JsonHelper.GetJsonString(res);
            }
        }
    }
}
