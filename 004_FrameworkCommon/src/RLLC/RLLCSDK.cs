/*
 * Wraps a device's HTTP interface at _IP:_Port, where every operation sends a form-urlencoded body
 * through PostData. Bodies are either built key by key or produced by serializing an entity to
 * JSON and deserializing it into a dictionary, which turns its properties into form fields.
 * PostData URL-encodes string values through DecodeHelper.UrlEncode, writes other values as their
 * formatted text, and returns the response text. On any exception it returns a serialized
 * LCRL_PostResult with status -1 and the exception message, without logging.
 */
using Common.Entities.Face.LCRL;
using Common.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Framework.Common.RLLC
{
    /// <summary>
    /// 容联云通信接口
    /// </summary>
    public class RLLCSDK
    {
        public string _IP = "";
        /// <summary>
        /// 8090 is only the initial value; the constructor always replaces it with the Port
        /// argument.
        /// </summary>
        public int _Port = 8090;
        public string _Pwd = "";

        public RLLCSDK(string IP, int Port, string Pwd)
        {
            _IP = IP;
            _Port = Port;
            _Pwd = Pwd;
        }

        /// <summary>
        /// 设置设备局域网系统时间
        /// </summary>
        /// <returns></returns>
        public string MsetTime(LCRL_SetTime settime)
        {
            // Serializing settime and reading it back as a dictionary turns each of its serialized
            // properties into a separate form field named as in the JSON.
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(JsonHelper.GetJsonString(settime));
            return PostData(string.Format("http://{0}:{1}/setTime ", _IP, _Port), body);
        }

        /// <summary>
        /// 开启闸门
        /// </summary>
        /// <returns></returns>
        public string MopenDoorControl(string password)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            // The password is sent under the form key key.
            body.Add("key", password);
            return PostData(string.Format("http://{0}:{1}/open", _IP, _Port), body);
        }

        /// <summary>
        /// 设置识别回调URL
        /// </summary>
        /// <returns></returns>
        public string MsetIdentifyCallBack(LCRL_CallBackUrl model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            // Only key and url are taken from the model here; MsetDeviceHeartBeat also sends
            // period.
            body.Add("key", model.key);
            body.Add("url", model.url);
            return PostData(string.Format("http://{0}:{1}/setRecordCallback ", _IP, _Port), body);
        }

        /// <summary>
        /// 设置设备上报心跳包URL，Period=0直接关闭；System.UInt32类型的正整数
        /// </summary>
        /// <returns></returns>
        public string MsetDeviceHeartBeat(LCRL_CallBackUrl model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("key", model.key);
            body.Add("url", model.url);
            // period is not a string, so PostData writes it as its formatted text without URL
            // encoding, for example period=30.
            body.Add("period", model.period);
            return PostData(string.Format("http://{0}:{1}/setHeartBeat", _IP, _Port), body);
        }
        /// <summary>
        /// 删除1：N（识别）
        /// </summary>
        /// <returns></returns>
        public string Mdelete(string password, string userid)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("key", password);
            // The id is wrapped in square brackets, so 42 is sent as [42]. Being a string, it is
            // then URL-encoded by PostData.
            body.Add("id", "[" + userid + "]");
            return PostData(string.Format("http://{0}:{1}/removePerson", _IP, _Port), body);
        }



        /// <summary>
        /// 注 册
        /// </summary>
        /// <returns></returns>
        public string Mcreate(LCRL_UserInfo userinfo)
        {
            // The same JSON round trip as MsetTime turns every serialized property of userinfo
            // into a form field.
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(JsonHelper.GetJsonString(userinfo));
            return PostData(string.Format("http://{0}:{1}/setPerson", _IP, _Port), body);
        }

        

        /// <summary>
        /// 调用Json格式请求
        /// </summary>
        /// <param name="posturl"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string PostJsonData(string posturl, string data)
        {
            try
            {
                // Sends the text as raw UTF-8 bytes with nothing encoded, unlike PostData, which
                // builds and encodes pairs.
                WebClient webclient = new WebClient();
                webclient.Headers.Add("Content-Type", "application/x-www-form-urlencoded;");
                byte[] postdata = Encoding.UTF8.GetBytes(data);
                byte[] responsedata = webclient.UploadData(posturl, "POST", postdata);
                string responsestring = Encoding.UTF8.GetString(responsedata);
                return responsestring;
            }
            catch (Exception ex)
            {
                // status -1 together with the exception message is what callers receive when the
                // request fails.
                LCRL_PostResult res = new LCRL_PostResult();
                res.status = -1;
                res.msg = ex.Message;
                return JsonHelper.GetJsonString(res);
            }
        }

        /// <summary>
        /// 调用表单格式请求
        /// </summary>
        /// <param name="posturl"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public string PostData(string posturl, Dictionary<string, object> body)
        {
            try
            {
                string messages = string.Empty;

                HttpWebRequest request = WebRequest.Create(posturl) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                StringBuilder builder = new StringBuilder();
                int i = 0;
                foreach (var item in body)
                {
                    if (i > 0)
                        builder.Append("&");
                    // Only string values are URL-encoded; numbers and other objects are written as
                    // their formatted text. For example, key abc and period 30 give
                    // key=abc&period=30.
                    builder.AppendFormat("{0}={1}", item.Key, (item.Value is string ? DecodeHelper.UrlEncode(item.Value.ToString()) : item.Value));
                    i++;
                }

                byte[] data = Encoding.UTF8.GetBytes(builder.ToString());
                // ContentLength is the UTF-8 byte count of the encoded body.
                request.ContentLength = data.Length;

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                }

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                Stream receive = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(receive, Encoding.UTF8))
                {
                    messages = reader.ReadToEnd();
                }

                return messages;
            }
            catch (Exception ex)
            {
                // This is the same failure shape as PostJsonData, so callers check status for -1
                // whichever sender ran.
                LCRL_PostResult res = new LCRL_PostResult();
                res.status = -1;
                res.msg = ex.Message;
                return JsonHelper.GetJsonString(res);
            }
        }
    }
}
