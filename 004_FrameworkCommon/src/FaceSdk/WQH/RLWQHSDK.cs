/*
 * Sends commands to one face device over HTTP at the host and port given to the constructor, and
 * returns the device's reply body as a string. SetCallBackUrl and OpenDoorControl issue GET
 * requests through HttpHelper.Get. The user and notification methods serialize an entity with
 * JsonHelper and pass it to PostJsonData, which POSTs it as UTF-8 JSON. No method throws to the
 * caller: any failure comes back as an empty string, so callers cannot tell it apart from an empty
 * reply.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using Common.Utilities.Helpers;

namespace Framework.Common.FaceSdk.WQH
{
    public class RLWQHSDK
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
        /// Stores the endpoint values as given, with no checks; every URL below is built from them
        /// at call time, so changing the public fields later redirects the calls.
        /// </summary>
        public RLWQHSDK(string IP, int Port, string Pwd)
        {
            _IP = IP;
            _Port = Port;
            _Pwd = Pwd;
        }

        /// <summary>
        /// 人脸通知SDK
        /// </summary>
        /// <returns></returns>
        public string SetCallBackUrl()
        {
            string url = @"http://" + _IP + ":" + _Port.ToString() + @"/api/faceipAdd";
            // The 30000 and "" arguments go to HttpHelper.Get unchanged; any exception is
            // swallowed and turned into "" without logging.
            try { return HttpHelper.Get(url, 30000, ""); } catch (Exception) { return ""; }
        }

        public string OpenDoorControl()
        {
            string url = @"http://" + _IP + ":" + _Port.ToString() + @"/api/openwe";
            try { return HttpHelper.Get(url, 30000, ""); } catch (Exception) { return ""; }
        }

        /// <summary>
        /// 添加用户到底层
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string BeginAddUser(global::Common.Entities.Face.WQHRL.WQHSendjuris model)
        {
            // The entity is serialized to JSON here, so the device receives whatever property
            // names JsonHelper produces for it.
            return PostJsonData(@"http://" + _IP + ":" + _Port.ToString() + @"/api/sendjuris", JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 删除单人
        /// </summary>
        /// <param name="facedata"></param>
        /// <returns></returns>
        public string RemoveUser(global::Common.Entities.Face.WQHRL.WQHFaceRemove facedata)
        {
            return PostJsonData(@"http://" + _IP + ":" + _Port.ToString() + @"/api/delectFace", JsonHelper.GetJsonString(facedata));
        }

        /// <summary>
        /// 同步通知IP
        /// </summary>
        /// <param name="facedata"></param>
        /// <returns></returns>
        public string FaceipAdd(global::Common.Entities.Face.WQHRL.WQHFaceipAdd facedata)
        {
            return PostJsonData(@"http://" + _IP + ":" + _Port.ToString() + @"/api/faceipAdd", JsonHelper.GetJsonString(facedata));
        }

        /// <summary>
        /// Encodes the JSON as UTF-8, POSTs it with JSON content and accept headers, and returns
        /// the whole response body decoded as UTF-8.
        /// </summary>
        public string PostJsonData(string url, string json)
        {
            try
            {
                string str = "";
                try
                {
                    Encoding encoding = Encoding.UTF8;
                    byte[] bytes = encoding.GetBytes(json);
                    Uri urls = new Uri(url);
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(urls);
                    request.ContentType = "application/json";
                    request.Accept = "application/json";
                    request.Method = "POST";
                    // The body must be written and the request stream closed before GetResponse,
                    // which is where the request actually completes.
                    Stream newStream = request.GetRequestStream();
                    newStream.Write(bytes, 0, bytes.Length);
                    newStream.Close();

                    // A non-success HTTP status makes GetResponse throw a WebException, which the
                    // inner catch turns into "".
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    Stream stream = response.GetResponseStream();
                    StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.UTF8);
                    // Reads the reply in chunks of up to 256 characters until Read returns 0; a
                    // 600-character body is read as 256, 256 and 88.
                    char[] buffer = new char[256];
                    int n = streamReader.Read(buffer, 0, 256);
                    while (n > 0)
                    {
                        string s = new string(buffer, 0, n);
                        str += s;
                        n = streamReader.Read(buffer, 0, 256);
                    }
                    response.Close();
                }
                catch (Exception)
                {
                    // Exceptions raised while sending or reading end here without logging, so the
                    // outer catch and its log call are reached only by failures outside this inner
                    // block.
                    return "";
                }
                return str;
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error(ex);
                return "";
            }
        }
    }
}
