/*
 * Wraps the HTTP interface of a face-recognition device at the address in _IP. Each public
 * operation fills a key/value dictionary and hands it to one of two shared senders. PostData
 * encodes the dictionary as an application/x-www-form-urlencoded body. PostFormData, which only
 * AddUser calls here, builds a multipart/form-data body so byte arrays can travel as file parts.
 * Both senders return the device's raw response text. If the request throws, they log the
 * exception and return a serialized HXRL_Result with success false and the exception message, so
 * callers parse a string in either case.
 */
using Common.Entities.Face.HXRL;
using Common.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Framework.Common.HX_FaceSDK
{
    /// <summary>
    /// 华兴服务器高拍仪外挂识别面板SDK
    /// </summary>
    public class HX_FaceSDK
    {
        public string _IP = "";
        public string _Pwd = "";
        public string _User = "";

        /// <summary>
        /// Only stores values and sends nothing, so an unreachable address first shows up as a
        /// failure result from the first operation called.
        /// </summary>
        public HX_FaceSDK(string IP, int Port, string user,string Pwd)
        {
            _IP = IP;
            _Pwd = Pwd;
            _User = user;
        }

        /// <summary>
        ///  删除用户
        /// </summary>
        public string RemoveUser(string personid)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            // The caller's person id is sent under the form key faceId.
            body.Add("faceId", personid);
            return PostData(string.Format("http://{0}/person/delete", _IP), body);
        }


        /// <summary>
        /// 增加用户
        /// </summary>
        /// <param name="model"></param>
        public string AddUser(HXRL_UserInfo model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            // person and facepos are serialized to JSON text and sent as plain text parts. image
            // becomes a binary file part only when model.image is a byte array; otherwise
            // PostFormData writes its formatted text.
            body.Add("person", JsonHelper.GetJsonString(model.person));
            body.Add("image", model.image);
            body.Add("facepos", JsonHelper.GetJsonString(model.facepos));

            return PostFormData(string.Format("http://{0}/person/add", _IP), body);
        }

        /// <summary>
        /// 修改用户信息
        /// </summary>
        /// <returns></returns>
        public string ModifyUser(HXRL_UserInfo model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            // person is added as the object itself, not as JSON. PostData writes it with string
            // formatting, so the field carries whatever that object's ToString returns.
            body.Add("person", model.person);
            return PostData(string.Format("http://{0}/person/update", _IP), body);
        }

        /// <summary>
        /// 开启闸门
        /// </summary>
        /// <returns></returns>
        public string MopenDoorControl()
        {

            Dictionary<string, object> body = new Dictionary<string, object>();
            // PostData writes values as given, so both flags arrive as the literal text true.
            body.Add("open", "true");
            body.Add("reverse", "true");

            return PostData(string.Format("http://{0}/device/opendoor", _IP), body);
        }

        /// <summary>
        /// 设置时间
        /// </summary>
        /// <returns></returns>
        public string MSetTime()
        {

            // ToLocalTime treats the unspecified-kind epoch as UTC and converts it to local time,
            // so subtracting it from the local DateTime.Now gives the time elapsed since the Unix
            // epoch. Ticks are 100 ns, so dividing by 10000 gives milliseconds: 25,000,000 ticks
            // become 2500.
            DateTime epochStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            long timestamp = (DateTime.Now.Ticks - epochStart.Ticks) / 10000;

            Dictionary<string, object> body = new Dictionary<string, object>();
            // The long is written into the form body as its decimal digits.
            body.Add("dateTime",timestamp );

            return PostData(string.Format("http://{0}/device/time/config", _IP), body);
        }


        /// <summary>
        /// SDK 接口介绍
        /// heart_beat    0x02604E00   设置设备数据上传URI
        /// </summary>
        public string SetheartBeatCallbackUrl(string url )
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("url", url);

            return PostData(string.Format("http://{0}/device/heartBeat", _IP), body);
        }

        /// <summary>
        /// SDK 接口介绍
        /// 
        /// recg_result  0x02604D00  设备识别结果寄存器
        /// </summary>
        /// <param name="url"></param>
        public string SetRecognitionCallbackUrl(string url)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("url", url);

            // The recognition callback url goes to a different path from the heartbeat url, though
            // both bodies hold just one url field.
            return PostData(string.Format("http://{0}/linmu/server/url", _IP), body);
        }

        /// <summary>
        /// 获取设备mac地址
        /// </summary>
        /// <returns></returns>
        public string Getdeviceinfomac()
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            // An empty dictionary gives an empty body with ContentLength 0, and the request is
            // still sent as POST.
            return PostData(string.Format("http://{0}/device/info/mac", _IP), body);
        }

        /// <summary>
        /// 清空本地特征库
        /// </summary>
        /// <returns></returns>
        public string CleanALL()
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            return PostData(string.Format("http://{0}/person/clean/all", _IP), body);
        }

        #region ---公用接口---
        /// <summary>
        /// 调用表单格式请求
        /// </summary>
        /// <param name="posturl"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public string PostData(string posturl, Dictionary<string, object> body)
        {
            // Any exception is caught below and turned into a failure result. This includes the
            // WebException that GetResponse throws for a non-success HTTP status.
            try
            {
                string messages = string.Empty;

                HttpWebRequest request = WebRequest.Create(posturl) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                StringBuilder builder = new StringBuilder();
                // i tells whether a pair has already been written, so & appears only between
                // pairs: open and reverse set to true give open=true&reverse=true.
                int i = 0;
                foreach (var item in body)
                {
                    if (i > 0)
                        builder.Append("&");
                    // Keys and values are written as their formatted text with no escaping, so
                    // values must already be in a form the device accepts inside a urlencoded
                    // body.
                    builder.AppendFormat("{0}={1}", item.Key, item.Value);
                    i++;
                }

                // ContentLength must be the UTF-8 byte count, which exceeds the character count
                // whenever the text has non-ASCII characters.
                byte[] data = Encoding.UTF8.GetBytes(builder.ToString());
                request.ContentLength = data.Length;

                // The body has to be written and its stream closed before GetResponse is called,
                // because HttpWebRequest sends the request from this stream.
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                }

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                Stream receive = response.GetResponseStream();
                // The reply is decoded as UTF-8 whatever charset the device declares.
                using (StreamReader reader = new StreamReader(receive, Encoding.UTF8))
                {
                    messages = reader.ReadToEnd();
                }
                return messages;
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error(ex);
                HXRL_Result res = new HXRL_Result();
                res.success = false;
                res.msg = ex.Message;
                return JsonHelper.GetJsonString(res);
            }
        }

        /// <summary>
        /// 上传表单格式请求
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public string PostFormData(string strUrl, Dictionary<string, object> body)
        {
            // The whole multipart body is assembled in a MemoryStream first, so ContentLength can
            // be set to its exact size before the request stream opens.
            try
            {
                #region 请求数据

                string sb = "";
                MemoryStream ms = new MemoryStream();
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(strUrl);
                // The boundary is dashes plus the current tick count in hex. Each part is preceded
                // by -- and the boundary, and the last part is followed by -- boundary -- and a
                // CRLF.
                string strBoundary = "---------------" + DateTime.Now.Ticks.ToString("x");
                byte[] beginBoundary = Encoding.ASCII.GetBytes("--" + strBoundary + "\r\n");
                byte[] endBoundary = Encoding.ASCII.GetBytes("--" + strBoundary + "--\r\n");


                // The opening boundary goes out before the loop. Each part then writes the
                // delimiter that follows it, so no part writes one in front of itself.
                ms.Write(beginBoundary, 0, beginBoundary.Length);
                req.Method = "POST";
                // 10000 ms means the request gives up after 10 seconds; PostData sets no timeout
                // and keeps the default.
                req.Timeout = 10000;
                req.ContentType = "multipart/form-data; boundary=" + strBoundary;

                // i counts parts written so the last one gets the closing boundary. With three
                // fields, parts one and two are followed by beginBoundary and part three by
                // endBoundary.
                int i = 0;
                foreach (KeyValuePair<string, object> item in body)
                {
                    i++;
                    // Byte arrays become file parts whose filename is the key and whose type is
                    // application/octet-stream. Every other value becomes a text part holding its
                    // formatted text.
                    if (item.Value is byte[])
                    {
                        //要上传的图片
                        string varHeaderFormat = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n";
                        string varHeader = string.Format(varHeaderFormat, item.Key, item.Key);
                        byte[] varHeaderBytes = System.Text.Encoding.UTF8.GetBytes(varHeader);
                        ms.Write(varHeaderBytes, 0, varHeaderBytes.Length);
                        byte[] fileContents = item.Value as byte[];
                        ms.Write(fileContents, 0, fileContents.Length);
                        // The CRLF after the raw bytes ends the part's content before the next
                        // boundary line.
                        string strNewLine = "\r\n";
                        varHeaderBytes = System.Text.Encoding.UTF8.GetBytes(strNewLine);
                        ms.Write(varHeaderBytes, 0, varHeaderBytes.Length);
                    }
                    else
                    {
                        //要上传的参数
                        string strDisFmt = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n";
                        string strDis = string.Format(strDisFmt, item.Key, item.Value);
                        byte[] disByte = Encoding.UTF8.GetBytes(strDis);
                        ms.Write(disByte, 0, disByte.Length);
                    }
                    // With an empty dictionary the loop never runs, so the body holds only the
                    // opening boundary.
                    if (i != body.Count)
                        ms.Write(beginBoundary, 0, beginBoundary.Length);
                    else
                        ms.Write(endBoundary, 0, endBoundary.Length);
                }

                req.ContentLength = ms.Length;
                Stream rs = req.GetRequestStream();
                // Writing left the position at the end; without resetting it to 0, the Read below
                // would copy nothing.
                ms.Position = 0;
                byte[] tempBuffer = new byte[ms.Length];
                ms.Read(tempBuffer, 0, tempBuffer.Length);
                ms.Close();
                rs.Write(tempBuffer, 0, tempBuffer.Length);
                rs.Close();

                #endregion

                #region 获取响应
                using (HttpWebResponse wr = (HttpWebResponse)req.GetResponse())
                {
                    using (Stream stream = wr.GetResponseStream())
                    {
                        byte[] by = new byte[1024];
                        int osize = 0;
                        // Reads until Read returns 0, decoding each chunk of up to 1024 bytes as
                        // UTF-8 and appending it to sb.
                        while ((osize = stream.Read(by, 0, by.Length)) > 0)
                        {
                            sb += Encoding.UTF8.GetString(by, 0, osize);
                        }
                    }
                    wr.Close();
                }
                #endregion

                return sb;
            }
            catch (Exception ex)
            {
                // This is the same failure result as in PostData, so callers of either sender see
                // one format.
                LogerHelper.Loger.Error(ex);
                HXRL_Result res = new HXRL_Result();
                res.success = false;
                res.msg = ex.Message;
                return JsonHelper.GetJsonString(res);
            }
        }
        #endregion
    }
}
