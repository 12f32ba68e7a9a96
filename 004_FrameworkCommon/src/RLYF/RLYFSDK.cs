/*
 * Wraps a device's HTTP interface at _IP:_Port with one method per endpoint, each using one of two
 * senders. PostJsonData posts a serialized entity as raw JSON text. PostData posts a dictionary as
 * key=value pairs joined by &, writing each value with ToString and no escaping. Callers escape
 * beforehand where needed: Mcreate and Mupdate use WebUtility.UrlEncode, and the face image
 * methods replace + with %2b. Both senders return the response text, or a serialized PostResult
 * with result -1 and the exception message on failure.
 */
using Common.Entities.RLYF;
using Common.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Text;

namespace Framework.Common.RLYF
{
    /// <summary>
    /// 容联云通信接口
    /// </summary>
    public class RLYFSDK
    {
        public string _IP = "";
        /// <summary>
        /// 8090 is only the initial value; the constructor always replaces it with the Port
        /// argument.
        /// </summary>
        public int _Port = 8090;
        public string _Pwd = "";

        public RLYFSDK(string IP, int Port, string Pwd)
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
            // An empty dictionary makes PostData send a POST with an empty body and ContentLength
            // 0.
            Dictionary<string, object> body = new Dictionary<string, object>();
            return PostData(string.Format("http://{0}:{1}/getDeviceKey", _IP, _Port), body);
        }

        /// <summary>
        /// 修改配置信息
        /// </summary>
        /// <returns></returns>
        public string MSetConfig(SetConfig model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            // config carries the JSON text of model.data unescaped, with pass beside it as a
            // separate form field.
            body.Add("config", JsonHelper.GetJsonString(model.data));
            return PostData(string.Format("http://{0}:{1}/setConfig", _IP, _Port), body);
        }

        /// <summary>
        /// PC端修改设备界面Logo图片
        /// </summary>
        /// <returns></returns>
        public string MchangeLogo(ChangeLogo model)
        {
            // The whole model is serialized and sent as raw JSON, so its serialized property names
            // are the keys the device sees.
            return PostJsonData(string.Format("http://{0}:{1}/changeLogo", _IP, _Port), JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 设置设备的方向/角度
        /// </summary>
        /// <returns></returns>
        public string MsetScreenOrt(SetScreenOrt model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/setScreenOrt", _IP, _Port), JsonHelper.GetJsonString(model));            
        }

        /// <summary>
        /// 设置设备局域网系统时间
        /// </summary>
        /// <returns></returns>
        public string MsetTime(SetTime model)
        {
            // The JSON round trip makes each serialized property of model a separate form field,
            // written with its ToString text.
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(JsonHelper.GetJsonString(model));
            return PostData(string.Format("http://{0}:{1}/setTime ", _IP, _Port), body);
        }

        /// <summary>
        /// 重启设备
        /// </summary>
        /// <returns></returns>
        public string MrestartDevice(RestartDevice model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/restartDevice", _IP, _Port), JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 清除考勤打卡记录
        /// </summary>
        /// <returns></returns>
        public string Mreset(Reset model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/device/reset", _IP, _Port), JsonHelper.GetJsonString(model));            
        }

        /// <summary>
        /// 作为接收端，接收PC服务器发送的开闸指令
        /// </summary>
        /// <returns></returns>
        public string MopenDoorControl(OpenDoorControl model)
        {
            // The same JSON round trip as MsetTime flattens the model's serialized properties into
            // form fields.
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(JsonHelper.GetJsonString(model));
            return PostData(string.Format("http://{0}:{1}/device/openDoorControl", _IP, _Port), body);
        }

        /// <summary>
        /// 修改屏幕的显示模式
        /// </summary>
        /// <returns></returns>
        public string MsetScreenMode(SetScreenMode model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/device/setScreenMode ", _IP, _Port), JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 设置活动屏上的图片
        /// </summary>
        /// <returns></returns>
        public string MsetActScreenImg(SetActScreenImg model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/device/setActScreenImg ", _IP, _Port), JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 设置识别回调URL
        /// </summary>
        /// <returns></returns>
        public string MsetIdentifyCallBack(SetIdentifyCallBack model)
        {
            // Flattened through JSON like MsetTime, so the form field names match the entity's
            // serialized names.
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(JsonHelper.GetJsonString(model));
            return PostData(string.Format("http://{0}:{1}/setIdentifyCallBack ", _IP, _Port), body);
        }

        /// <summary>
        /// 设置待识别图片回调URL
        /// </summary>
        /// <returns></returns>
        public string MsetImgRegCallBack(SetImgRegCallBack model)
        {
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(JsonHelper.GetJsonString(model));
            return PostData(string.Format("http://{0}:{1}/setImgRegCallBack  ", _IP, _Port), body);
        }

        /// <summary>
        /// 设置设备上报心跳包URL，Period=0直接关闭；System.UInt32类型的正整数
        /// </summary>
        /// <returns></returns>
        public string MsetDeviceHeartBeat(SetDeviceHeartBeat model)
        {
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(JsonHelper.GetJsonString(model));
            // Same flattening; a numeric period is written by ToString, so 30 becomes period=30.
            return PostData(string.Format("http://{0}:{1}/setDeviceHeartBeat", _IP, _Port), body);
        }
        /// <summary>
        /// IC卡注册-100w机
        /// </summary>
        /// <returns></returns>
        public string MicCardRegist(IcCardRegist model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/face/icCardRegist", _IP, _Port), JsonHelper.GetJsonString(model)); 
        }

        /// <summary>
        /// 更新重注册状态Person信息
        /// </summary>
        /// <returns></returns>
        public string Mupdate(Create model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            // person is serialized to JSON and then URL-encoded, because PostData does no escaping
            // of its own. For example, {"a":1} is sent as %7B%22a%22%3A1%7D, so its quotes and
            // braces cannot break the form.
            body.Add("person", WebUtility.UrlEncode(JsonHelper.GetJsonString(model.person)));
            return PostData(string.Format("http://{0}:{1}/person/update", _IP, _Port), body);
        }

        /// <summary>
        /// 删除1：N（识别）
        /// </summary>
        /// <returns></returns>
        public string Mdelete(Delete model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            // id is written as the ToString text of model.id.
            body.Add("id", model.id);
            return PostData(string.Format("http://{0}:{1}/person/delete", _IP, _Port), body);
        }

        /// <summary>
        /// 查询分页的人员信息
        /// </summary>
        /// <returns></returns>
        public string MfindByPage(FindByPage model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/person/findByPage", _IP, _Port), JsonHelper.GetJsonString(model)); 
        }

        /// <summary>
        /// 创建时间限制组
        /// </summary>
        /// <returns></returns>
        public string McreatePasstime(CreatePasstime model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/person/createPasstime", _IP, _Port), JsonHelper.GetJsonString(model)); 
        }

        /// <summary>
        /// 删除时间
        /// </summary>
        /// <returns></returns>
        public string MdeletePasstime(DeletePasstime model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/person/deletePasstime", _IP, _Port), JsonHelper.GetJsonString(model)); 
        }

        /// <summary>
        /// 批量增加白名单，可在自由组中加入时间限制（配合刷脸开门）
        /// </summary>
        /// <returns></returns>
        public string MpermissionsCreate(PermissionsCreate model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            // personId and time are written as their ToString text, so any format the device
            // expects must already be in those values.
            body.Add("personId", model.personId);
            body.Add("time", model.time);
            return PostData(string.Format("http://{0}:{1}/person/permissionsCreate", _IP, _Port), body);
        }

        /// <summary>
        /// 批量删除白名单
        /// </summary>
        /// <returns></returns>
        public string MpermissionsDelete(PermissionsDelete model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            body.Add("personId", model.personId);
            return PostData(string.Format("http://{0}:{1}/person/permissionsDelete", _IP, _Port), body);
        }



        /// <summary>
        /// 注 册
        /// </summary>
        /// <returns></returns>
        public string Mcreate(Create model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            // Same encoding as Mupdate: the person JSON is URL-encoded before PostData joins it
            // into the body.
            body.Add("person", WebUtility.UrlEncode(JsonHelper.GetJsonString(model.person)));
            return PostData(string.Format("http://{0}:{1}/person/create", _IP, _Port), body);
        }

        /// <summary>
        /// 人脸显示模式下创建和更新人脸特征。只更新该人脸列表的第一个人脸特征。
        /// </summary>
        /// <returns></returns>
        public string MFace_create(Face_create model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            body.Add("personId", model.personId);
            body.Add("faceId", model.faceId);
            // Only + is replaced with %2b, since a urlencoded form decoder reads a bare + as a
            // space. Letters, digits, / and = are left as they are, so ab+c= becomes ab%2bc=. A
            // null imgBase64 throws here, before PostData's try block, so the caller gets an
            // exception rather than a result -1.
            body.Add("imgBase64", model.imgBase64.Replace("+", "%2b"));
            // isEasyWay is written by ToString, so a bool value arrives as True or False with a
            // capital letter.
            body.Add("isEasyWay", model.isEasyWay);
            return PostData(string.Format("http://{0}:{1}/face/create", _IP, _Port), body);
        }

        /// <summary>
        /// 抓拍人脸图片
        /// </summary>
        /// <returns></returns>
        public string MFace_takeImg(Face_takeImg model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            // Only pass and personId are sent for the capture request.
            body.Add("personId", model.personId);          
            return PostData(string.Format("http://{0}:{1}/face/takeImg", _IP, _Port), body);
        }

        /// <summary>
        /// 获取特征值
        /// </summary>
        /// <returns></returns>
        public string MFace_find(Face_find model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            // Only pass and personId are sent; the reply text is returned unparsed.
            body.Add("personId", model.personId);
            return PostData(string.Format("http://{0}:{1}/face/find", _IP, _Port), body);
        }

        /// <summary>
        /// 注 册
        /// </summary>
        /// <returns></returns>
        public string MFace_featureReg(Face_featureReg model)
        {
            // Sent whole as JSON through PostJsonData, unlike MFace_create, which builds a form.
            return PostJsonData(string.Format("http://{0}:{1}/face/featureReg", _IP, _Port), JsonHelper.GetJsonString(model)); 
        }

        /// <summary>
        /// 更新（单脸版本-NO）
        /// </summary>
        /// <returns></returns>
        public string MFace_update(Face_update model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            body.Add("personId", model.personId);
            body.Add("faceId", model.faceId);
            // The same + to %2b replacement as MFace_create, with the same null behaviour for
            // imgBase64.
            body.Add("imgBase64", model.imgBase64.Replace("+", "%2b"));
            return PostData(string.Format("http://{0}:{1}/face/update", _IP, _Port), body);
        }

        /// <summary>
        /// 删除指定特征
        /// </summary>
        /// <returns></returns>
        public string MFace_delete(Face_delete model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            // This endpoint deletes by faceId, whereas person deletion in Mdelete sends id.
            body.Add("faceId", model.faceId);
            return PostData(string.Format("http://{0}:{1}/face/delete", _IP, _Port), body);
        }

        /// <summary>
        /// 清除指定用户的面部特征 personIds为用户ID数组，primary代表是否为主页服务器
        /// </summary>
        /// <returns></returns>
        public string MFace_deletePerson(Face_deletePerson model)
        {
            // The model is serialized whole, so the personIds array and primary flag go as JSON
            // values, not form fields.
            return PostJsonData(string.Format("http://{0}:{1}/face/deletePerson", _IP, _Port), JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 1:1验证，比对图片
        /// </summary>
        /// <returns></returns>
        public string MphotoComparison(PhotoComparison model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/photoComparison ", _IP, _Port), JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 查询通行记录
        /// </summary>
        /// <returns></returns>
        public string MfindRecords(FindRecords model)
        {
            // Query parameters travel inside the serialized model; the method returns the device's
            // reply text unparsed.
            return PostJsonData(string.Format("http://{0}:{1}/findRecords ", _IP, _Port), JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 查询IC卡记录
        /// </summary>
        /// <returns></returns>
        public string MfindICRecords(FindICRecords model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/findICRecords ", _IP, _Port), JsonHelper.GetJsonString(model));
        }
        

        /// <summary>
        /// 清除全部通行记录
        /// </summary>
        /// <returns></returns>
        public string MdeleteRecords(DeleteRecords model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/deleteRecords ", _IP, _Port), JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 清除全部IC卡记录
        /// </summary>
        /// <returns></returns>
        public string MdeleteICRecords(DeleteICRecords model)
        {
            return PostJsonData(string.Format("http://{0}:{1}/deleteICRecords ", _IP, _Port), JsonHelper.GetJsonString(model));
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
                // Posts the JSON text as UTF-8 bytes under a form-urlencoded header. UploadData
                // throws WebException for a non-success status, which lands in the catch.
                WebClient webclient = new WebClient();
                webclient.Headers.Add("Content-Type", "application/x-www-form-urlencoded;");
                byte[] postdata = Encoding.UTF8.GetBytes(data);
                byte[] responsedata = webclient.UploadData(posturl, "POST", postdata);
                string responsestring = Encoding.UTF8.GetString(responsedata);
                return responsestring;
            }
            catch (Exception ex)
            {
                PostResult res = new PostResult();
                // result -1 together with the exception message is what callers see when the
                // request fails.
                res.result = -1;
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
                // Values are joined with & between pairs, for example pass x and personId 5 give
                // pass=x&personId=5.
                foreach (var item in body)
                {
                    if (i > 0)
                        builder.Append("&");
                    // ToString on a null value throws inside the try, so a null field comes back
                    // as a result -1 instead of an exception.
                    builder.AppendFormat("{0}={1}", item.Key, item.Value.ToString());
                    i++;
                }

                byte[] data = Encoding.UTF8.GetBytes(builder.ToString());
                // ContentLength must be the UTF-8 byte count, which differs from the character
                // count for non-ASCII text.
                request.ContentLength = data.Length;

                // The body must be written and the stream closed before GetResponse sends the
                // request.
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
                PostResult res = new PostResult();
                res.result = -1;
                res.msg = ex.Message;
                return JsonHelper.GetJsonString(res);
            }
        }
    }
}
