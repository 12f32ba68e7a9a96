using Common.Entities.RLYF;
using Common.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;


namespace Framework.Common.RLDX
{
    /// <summary>
    /// Holds no connection or session state; every call opens its own HTTP request, so an instance
    /// is only a set of address settings plus endpoint helpers.
    /// </summary>
    public class RLDXSDK
    {

        /// <summary>
        /// Placed straight into each URL with no validation, so a null or malformed value shows up
        /// only as the -1 error string from the transport.
        /// </summary>
        public string _IP = "";
        /// <summary>
        /// The 8090 initializer is always overwritten, because the only constructor assigns every
        /// field.
        /// </summary>
        public int _Port = 8090;
        public string _Pwd = "";
        public RLDXSDK(string IP, int Port, string Pwd)
        {
            _IP = IP;
            _Port = Port;
            _Pwd = Pwd;
        }

        /// <summary>
        /// 获取设备唯一号用于初始化句柄。
        /// </summary>
        public string MSgetDeviceKey()
        {
            // An empty dictionary makes PostData write a zero-length form body, so this request
            // carries no fields at all.
            Dictionary<string, object> body = new Dictionary<string, object>();
            return PostData("http://" + _IP + ":" + _Port + "/getDeviceKey", body);
        }
        /// <summary>
        /// 设置设备参数:
        /// config （参数参考json样例格式），json转string之后放入config，如下
        ///{  
        ///"strangerVoice":"1",    //识别陌生人时是否启用语音播报，1启用0禁用
        ///"screenOff":"0",  //0不灭屏 0：不灭屏  1：15秒  2：30秒  3：60秒  4：120秒  5：180秒
        ///"passRule":"0",//0仅比对照片 1仅比对密码 2密码照片同时比对 3密码或照片均可
        ///"doorOpen":"0"//开门方式，0外网消息开门，1:韦根门开，2继电器门开
        ///}
        /// </summary>
        public string MSetConfig(SetConfig model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            // The config object is serialized to JSON and sent as the value of one form field,
            // which PostData then URL-encodes, so the device receives JSON text nested inside a
            // form body rather than a JSON body.
            body.Add("config", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model.data));
            return PostData("http://" + _IP + ":" + _Port + "/setConfig", body);
        }
        public string MchangeLogo(ChangeLogo model)
        {
            // Sends the whole model as its JSON text; the field names on the wire are whatever
            // JsonHelper emits for the model's properties.
            return PostJsonData("http://" + _IP + ":" + _Port + "/changeLogo", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }
        public string MsetScreenOrt(SetScreenOrt model)
        {
            return PostJsonData("http://" + _IP + ":" + _Port + "/setScreenOrt", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }
        /// <summary>
        ///         该参数的格式和含义为：时间格式为yyyy-MM-dd HH:mm:ss，如2016年12月24日18点58分59秒格式为2016-12-2418：58：59
        ///        使用时放入pass参数中，如下(Ip:127.0.0.1,端口为8090,pass:123456)，post方法：url:http://127.0.0.1:8090/setTime
        ///        body : curTime=2016-12-24 08:58:59&pass:123456
        /// </summary>
        public string MsetTime(SetTime model)
        {
            // Round-trips the model through JSON to get a name-to-value dictionary, so every
            // top-level property becomes a form field without listing them by hand; a nested value
            // is sent as the text its ToString returns, which depends on the type the JSON library
            // produces.
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
            return PostData("http://" + _IP + ":" + _Port + "/setTime ", body);
        }
        /// <summary>
        /// 用于远程重启设备，调接口时传递参数form={‘pass’:’密码’}  
        /// </summary>
        public string MrestartDevice(RestartDevice model)
        {
            // Posts the model's JSON as the request body itself, not as form fields, unlike the
            // dictionary-based calls such as MsetTime.
            return PostJsonData("http://" + _IP + ":" + _Port + "/restartDevice", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }
        /// <summary>
        /// 用于删除所有用户，不提供密码删除所有用户。跟删除单个用户逻辑上类似，参数与删除单个用户该参数的格式和含义为：json字符串，仅传递密码，如下{‘pass’:’123456’}  
        /// 调接口时传递参数form={‘pass’:’密码’}  
        /// </summary>
        public string Mreset(Reset model)
        {
            return PostJsonData("http://" + _IP + ":" + _Port + "/device/reset", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }
        /// <summary>
        /// 2017.01.18更新  如果使用韦根门和继电器门，该参数优先，没有权限不能开门，不但可以开韦根和继电器门，还可以开用磁力锁控制的门。
        /// </summary>
        public string MopenDoorControl(OpenDoorControl model)
        {
            // Uses the same serialize-then-deserialize step as MsetTime, so adding a property to
            // the model adds a form field automatically.
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
            return PostData("http://" + _IP + ":" + _Port + "/device/openDoorControl", body);
        }
        /// <summary>
        /// 设置屏幕模式
        /// 调接口时参数中添加{‘pass’:’密码’,’scrMode’:1,‘dormancy’:1}  
        /// 在待机状态中，要将显示模式切换为部分区域显示，则传递scrMode=0，要切换为全屏显示则传递scrMode=1  
        /// </summary>
        public string MsetScreenMode(SetScreenMode model)
        {
            return PostJsonData("http://" + _IP + ":" + _Port + "/device/setScreenMode ", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }
        /// <summary>
        /// 该参数的格式和含义为：
        /// mode （-1随机广告 -2部分全屏广告 >=0指定广告）
        /// </summary>
        public string MsetActScreenImg(SetActScreenImg model)
        {
            return PostJsonData("http://" + _IP + ":" + _Port + "/device/setActScreenImg ", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }
        /// <summary>
        ///         该参数的格式和含义为：IP为字符串为接收识别记录地址 
        /// </summary>
        public string MsetIdentifyCallBack(SetIdentifyCallBack model)
        {
            // Same dictionary round trip; the callback address travels as an ordinary URL-encoded
            // form field.
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
            return PostData("http://" + _IP + ":" + _Port + "/setIdentifyCallBack ", body);

        }
        /// <summary>
        /// Same dictionary round trip as MsetIdentifyCallBack, posted to the image registration
        /// callback path.
        /// </summary>
        public string MsetImgRegCallBack(SetImgRegCallBack model)
        {
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
            return PostData("http://" + _IP + ":" + _Port + "/setImgRegCallBack  ", body);
        }
        /// <summary>
        /// Every property of the heartbeat model becomes one form field through the JSON round
        /// trip.
        /// </summary>
        public string MsetDeviceHeartBeat(SetDeviceHeartBeat model)
        {
            Dictionary<string, object> body = JsonHelper.GetJson<Dictionary<string, object>>(global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
            return PostData("http://" + _IP + ":" + _Port + "/setDeviceHeartBeat", body);
        }
        /// <summary>
        /// IC卡登记
        ///{  
        ///"pass":"123456",  
        ///"personIds":["ic卡号1","ic卡号2"],//人员id   
        ///"startTime":yyyy-MM-dd hh:mm:ss,//有效时间  
        ///"endTime":yyyy-MM-dd hh:mm:ss,  
        ///"delayTime":0,//通行延时，单位秒  
        ///"direction":1//方向  
        ///}  
        /// </summary>
        public string MicCardRegist(IcCardRegist model)
        {
            // The card list and the time values travel inside the JSON body exactly as the
            // serializer formats them; no date format is imposed here.
            return PostJsonData("http://" + _IP + ":" + _Port + "/face/icCardRegist", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 人员登记基本信息修改
        ///{  
        /// "pass":"123456",//设备密码,8为  
        /// "person":json字符串,//人员参数，根据该参数对人员信息进行更新，格式为：{"id":"123456","name":"RLDX","sex":"0","cardno":"200"}  
        /// //需要修改的键值对添加到json中，需要更改的参数为id,name,sex,cardno,phone,age,photo,flag,  
        /// "personPrior":1,//人员优先级  
        /// "useHand":0,//手杖  
        /// "dormitoryNumber":123456,  
        /// "roomNumber":123,  
        /// "unitNumber":"3",  
        /// "studentNumber":"201284009",  
        /// "studentGrade":"",  
        /// "studentMajor":"",  
        /// "studentClass":"",  
        /// "weddingAnniversary":"0815",  
        /// "birthday":"0723",  
        /// "departmentName":"研发中心",  
        /// "post":"技术",  
        /// "idType":1,//0身份证、1学生证、2护照、3港澳通行证、4台湾通行证、5军人证、6其它  
        /// "idNo":123123123,  
        /// "idValidDate":"2019-08-15",  
        /// "temporaryStartTime":"2019-08-15 08:23:20",  
        /// "temporaryEndTime":"2019-08-15 08:23:20"  
        ///}  
        /// </summary>
        /// <returns>
        /// 成功返回 {"result":1}
        /// 失败返回 {"result":-1,"msg":错误信息}
        /// </returns>
        public string Mupdate(Create model)
        {
            // Shares the Create model and body layout with Mcreate; only the path differs, so the
            // same person JSON is posted for an update.
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            // The person object is serialized to a single JSON string field, so only properties
            // that serializer emits can be changed.
            body.Add("person", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model.person));
            return PostData("http://" + _IP + ":" + _Port + "/person/update", body);
        }

        /// <summary>
        /// 人员删除(根据人员ID）
        /// </summary>
        public string Mdelete(Delete model)
        {
            // Only pass and id are sent. A null id makes ToString throw inside PostData, and that
            // comes back as the -1 result.
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            body.Add("id", model.id);
            return PostData("http://" + _IP + ":" + _Port + "/person/delete", body);
        }

        /// <summary>
        /// 分页人员查询.返回值具体解释： 返回参数  列表内字段==> 类型 中文解释  "limit"==> Int,返回的记录上限 "offset"==> Int,从多少个记录后开始返回（用于分页）  
        ///"personCount"==> Int,总记录数  "retrunPersonCount"==> Int,当前查询返回的记录数  "personTotal"==> Int,查询条件下符合的记录总数  "persons"==> Array List<Object>,记录数组  
        ///"endTime"==> String,有效时间结束（或临时卡结束时间）  "startTime"==> String,有效时间开始（或临时卡开始时间）  "personPrior"==> Int,人员优先级  
        ///"useHand"==> int  "direction"==> String,通行方向  "delayTime"==> int,延时时间  "allowTime"==> String,允许通行时间段  record格式如下  {  
        ///"id": "456789",  <--人员ID  
        ///"personTransCode": "",  "name": "研发部",   "sex": "0",   "age": 2,   "cardno": 1001,  
        ///"flag": 1, "path": "/person/456789.jpg"  "permissions":["3[0,60，0,1,-1]"] <--（设备编号[允许起始小时，时间段内多少分钟，工作日0or节假日1，是否允许通行0or不允许1，属性优先等级-1or0or1])  }  
        /// </summary>
        public string MfindByPage(FindByPage model)
        {
            // Paging values travel as model properties in the JSON body; the reply is returned
            // raw, so the caller must parse the persons array and the totals itself.
            return PostJsonData("http://" + _IP + ":" + _Port + "/person/findByPage", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }



        /// <summary>
        /// 新增通行时间段
        /// {  
        ///"pass":"1234576",//设备密码  
        ///"short_time":"60",//时间间隔(单位：分钟)  
        ///"weekday": [ //如果为工作日则value添加0，为法定或周末节假日则添加1。如果工作日和节假日规则一致，则仅value添加0  
        ///            {"key":1,"value":[1]},         //key为1,代表周一 value值为1：工作日&节假日  
        ///            {"key":2,"value":[1]},  
        ///            {"key":3,"value":[1]},  
        ///            {"key":4,"value":[1]},  
        ///            {"key":5,"value":[1]},  
        ///            {"key":6,"value":[1]},  
        ///            {"key":7,"value":[1]}  
        ///          ]}  
        /// </summary>
        public string McreatePasstime(CreatePasstime model)
        {
            // The weekday rules are sent as nested JSON in the body, so their structure is
            // whatever the model's properties serialize to.
            return PostJsonData("http://" + _IP + ":" + _Port + "/person/createPasstime", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }
        /// <summary>
        /// 删除通行时间段
        /// 正常返回 ： {"result":1}   错误返回 : {"result":-1,"msg":"错误信息}  
        /// </summary>
        public string MdeletePasstime(DeletePasstime model)
        {
            // Posts the model as JSON and returns the raw result text; no check of the result
            // value happens here.
            return PostJsonData("http://" + _IP + ":" + _Port + "/person/deletePasstime", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }
        /// <summary>
        ///  考勤常规权限赋予
        ///{  
        ///"pass":"123456",  
        ///"personId":"telvaza_01",  
        ///"time":{ "day":[0,1],"time":[int,int]} "day":0表示工作日 1表示节假日 "time":表示该人员有哪些时间段可通行  
        ///}  
        /// </summary>
        public string MpermissionsCreate(PermissionsCreate model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            body.Add("personId", model.personId);
            // time is added as the object itself, so the form carries whatever its ToString
            // returns, not serialized JSON as with person in Mcreate.
            body.Add("time", model.time);
            return PostData("http://" + _IP + ":" + _Port + "/person/permissionsCreate", body);
        }
        /// <summary>
        /// 考勤常规权限删除
        /// {"result":1}//成功  {"result":-1,"msg":"错误信息"}//失败  
        ///{  
        ///"pass":"123456",  
        ///"personId":"telvaza_01",  
        ///}  
        /// </summary>
        public string MpermissionsDelete(PermissionsDelete model)
        {
            // Sends only pass and personId; no time value is needed to remove the permission.
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            body.Add("personId", model.personId);
            return PostData("http://" + _IP + ":" + _Port + "/person/permissionsDelete", body);
        }


        /// <summary>
        /// 人员登记.
        /// 示例： {"pass":"12345678","person":"{"id":"telvaza_zhangsan_m","name":"张三","sex":"0","teacher":0,"idType":"0","idNo":"123456","age":23,"address":"研发测试","user_from":"研发部","post":"技术员","cardno":"111111","path":"","flag":0,"user_level":"0","nation":"汉族","stuClass":"2017031402","department":"智能系统中心"}","workDaysTime":[], "personPass" : [{"deviceId" : 1234567890,"directionPass" : 0,"openTime" : 0}]}  
        ///其中，在张三person的值进行字符串化的过程中，必须使用json2解析包进行序列化。  
        ///json2 官网：https://github.com/douglascrockford/JSON-js/blob/master/json2.js  
        ///返回示例: {"result":1, "msg":""}   
        ///非function返回true 或 false为出错  
        /// </summary>
        public string Mcreate(Create model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            // The person record is serialized here to one JSON string and then URL-encoded by
            // PostData as a single field, giving a body of the form pass=...&person=<encoded
            // JSON>.
            body.Add("person", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model.person));
            return PostData("http://" + _IP + ":" + _Port + "/person/create", body);
        }

        /// <summary>
        /// 人脸登记
        ///{  
        ///"pass":"123456",  
        ///"personId":"测试人员ID", //Base64格式（照片大小限制在20-80KB，图片比例：1/2或者2/3）保证照片内人脸占整张照片比例不能太低，最小边的长度需大于200像素  
        ///"faceId":"脸部ID(可作为照片页索引)",  
        ///"imgBase64":"base64图片",  
        ///"isEasyWay":0,//是否采用简易扫脸方式，适用于图片背景为全白,光线均匀的情况  
        ///}  
        /// </summary>
        public string MFace_create(Face_create model)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            body.Add("personId", model.personId);
            body.Add("faceId", model.faceId);
            body.Add("imgBase64", model.imgBase64);
            // Five fields in fixed order; isEasyWay is sent as its ToString text, so 0 becomes
            // "0". The base64 image is URL-encoded by PostData, which matters because base64 text
            // can contain plus and slash characters and a raw plus would read as a space in form
            // data.
            body.Add("isEasyWay", model.isEasyWay);
            return PostData("http://" + _IP + ":" + _Port + "/face/create", body);
        }

        /// <summary>
        /// 当前人脸进行人脸截取并登记到imgBase64中用于照片登记的basae64图片码。
        /// </summary>
        /// <returns>
        /// {"result":1,"msg":"照片Base64码（fftest:5bedb703-61fb-40b7-a94a-2cbf2b527297）"}成功
        /// {"result":-1,"msg":错误信息} 失败
        /// </returns>
        public string MFace_takeImg(Face_takeImg model)
        {
            // The reply passes back untouched; pulling the image out of msg is left to the caller.
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            body.Add("personId", model.personId);
            return PostData("http://" + _IP + ":" + _Port + "/face/takeImg", body);
        }

        /// <summary>
        /// 查询人脸信息
        /// </summary>
        /// <returns>
        /// 查询正确返回：
        /// [{  
        ///"id":"098765",  
        ///"photo":"/opt/rlms/face/jpg/098765.jpg",  
        ///"name":"测试人员",  
        ///"faces":[{"faceId":"01","path":"/opt/rlms/face/jpg/098765_01.jpg"}]  
        ///},{},{}  
        ///]  
        /// 查询失败返回：  
        ///{  
        ///"result":0,  
        ///}  
        /// </returns>
        public string MFace_find(Face_find model)
        {
            // Returned raw; since the documented success reply is an array and the failure reply
            // an object, callers cannot assume one JSON shape.
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            body.Add("personId", model.personId);
            return PostData("http://" + _IP + ":" + _Port + "/face/find", body);
        }
        /// <summary>
        /// 将特征码注册上传到设备中
        ///{  
        ///"pass":"12345678",  
        ///"personId":"telvaza_zhangsan",  
        ///"featureCode":"特征码字符串(base64编码)"  
        ///}  
        /// </summary>
        public string MFace_featureReg(Face_featureReg model)
        {
            // The feature code string is placed inside the JSON body unchanged, with no decoding
            // or size check here.
            return PostJsonData("http://" + _IP + ":" + _Port + "/face/featureReg", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 人脸更新
        ///{  
        ///"pass":"12345678",  
        ///"personId":"telvaza_zhangsan",  
        ///"faceId":"123456",  
        ///"imgBase64":"base64图片",  
        ///}  
        /// </summary>
        /// <returns>
        ///{"result":1,"msg":""}  
        ///{"result":-1,"msg":错误信息}  
        /// </returns>
        public string MFace_update(Face_update model)
        {
            // Like MFace_create but without isEasyWay; faceId picks which stored face the new
            // image replaces.
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            body.Add("personId", model.personId);
            body.Add("faceId", model.faceId);
            body.Add("imgBase64", model.imgBase64);
            return PostData("http://" + _IP + ":" + _Port + "/face/update", body);
        }

        /// <summary>
        /// 人脸删除
        /////根据faceId删除  
        /// </summary>
        /// <returns>
        /// {"result":1,"msg":""}  
        /// {"result":-1,"msg":"错误信息"}  
        /// </returns>
        public string MFace_delete(Face_delete model)
        {
            // Deletes by faceId alone; no personId is sent, so the device must find the face from
            // that id.
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("pass", model.pass);
            body.Add("faceId", model.faceId);
            return PostData("http://" + _IP + ":" + _Port + "/face/delete", body);
        }

        /// <summary>
        /// 根据personId删除该人所有的脸部注册
        /// {  
        ///"pass":"123456",  
        ///"personId":"测试人员ID",  
        ///}  
        /// </summary>
        /// <returns>
        /// 成功返回：{"result":1,"msg":""}  
        /// 失败返回：{"result":-1,"msg":""}  
        /// </returns>
        public string MFace_deletePerson(Face_deletePerson model)
        {
            // Sends the whole model as JSON to a path that removes every face of one person,
            // unlike MFace_delete, which removes a single faceId.
            return PostJsonData("http://" + _IP + ":" + _Port + "/face/deletePerson", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// 比对比对比对(请注意，该功能并不生成识别记录,属于实时识别)设备会将其页数和比对结果结果通过识别回调接口返还···
        /// {"pass":密码："123456",  
        ///"photo":Base64码的照片, "facePage"(后台处理比对页数):"0,1" (如果是连续的页数则用'-'，如：“0-5”) } 返回 代表比对请求已受理，结果通过回调返回 
        /// 间接比对（比对装置人脸库）<仅适用离线设备>
        /// {"pass":密码："12345678","faceIndex":"人脸ID（字符串，全数组则为'-1'）" }
        ///返回{"result":1}代表比对请求已受理，结果通过回调返回
        /// </summary>
        public string MphotoComparison(PhotoComparison model)
        {
            // A reply here means only that the request was accepted; per the doc comment the match
            // result arrives later through the callback set with MsetIdentifyCallBack, so the
            // returned text is not the comparison result.
            return PostJsonData("http://" + _IP + ":" + _Port + "/photoComparison ", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }
        /// <summary>
        /// The record query and delete calls below all post their model as JSON and return the
        /// device's raw reply, with the same error shape on failure.
        /// </summary>
        public string MfindRecords(FindRecords model)
        {
            return PostJsonData("http://" + _IP + ":" + _Port + "/findRecords ", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }

        /// <summary>
        /// Same transport as MfindRecords, aimed at the card record path.
        /// </summary>
        public string MfindICRecords(FindICRecords model)
        {
            return PostJsonData("http://" + _IP + ":" + _Port + "/findICRecords ", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }
        /// <summary>
        /// Whatever filter the model carries decides which records go; nothing here limits or
        /// confirms the deletion.
        /// </summary>
        public string MdeleteRecords(DeleteRecords model)
        {
            return PostJsonData("http://" + _IP + ":" + _Port + "/deleteRecords ", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }
        /// <summary>
        /// Card-record counterpart of MdeleteRecords, posted as JSON.
        /// </summary>
        public string MdeleteICRecords(DeleteICRecords model)
        {
            return PostJsonData("http://" + _IP + ":" + _Port + "/deleteICRecords ", global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model));
        }



        /// <summary>
        /// Sends data as UTF-8 bytes in one POST and decodes the reply as UTF-8 text. Any failure,
        /// such as an invalid URL or a non-success HTTP status that WebClient reports as a
        /// WebException, is caught and turned into the -1 PostResult JSON, so callers get a string
        /// in every case.
        /// </summary>
        public string PostJsonData(string posturl, string data)
        {
            try
            {
                System.Net.WebClient webClient = new System.Net.WebClient();
                // The header declares a form-urlencoded body while the bytes are the caller's
                // string as-is; no field encoding is applied in this method.
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded;");
                byte[] postData = System.Text.Encoding.UTF8.GetBytes(data);
                // UploadData blocks until the whole reply is read, so the call takes as long as
                // the device does to answer.
                byte[] responseData = webClient.UploadData(posturl, "POST", postData);// 得到返回字符流  
                // Assumes the device replies in UTF-8; no charset from the response headers is
                // consulted.
                string srcString = System.Text.Encoding.UTF8.GetString(responseData);// 解码  
                return srcString; // 返回
            }
            catch (Exception ex)
            {
                // The error string matches the {result:-1,msg} failure shape described in the doc
                // comments, so callers can parse success and failure the same way.
                return global::Common.Utilities.Helpers.JsonHelper.GetJsonString(new PostResult() { result = -1, msg = ex.Message });
            }
        }

        /// <summary>
        /// Writes body as key=value pairs joined by '&amp;', sends them as the request body and
        /// reads the whole reply as UTF-8 text; for example {pass:"123456", id:"7"} becomes
        /// pass=123456&amp;id=7. Exceptions from building, sending or reading, including a null
        /// value or an HTTP error status, are caught and returned as the -1 PostResult JSON.
        /// </summary>
        public string PostData(string posturl, Dictionary<string, object> body)
        {
            try
            {
                string srcString = string.Empty;
                // 设置参数  
                System.Net.HttpWebRequest request = System.Net.WebRequest.Create(posturl) as System.Net.HttpWebRequest;
                // Fixed as POST; the method and content type must be set before the request stream
                // is opened.
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                StringBuilder builder = new StringBuilder();
                // Counts emitted pairs so that '&' goes only between pairs: the first pair gets no
                // prefix and each later one does.
                int i = 0;
                foreach (var item in body)
                {
                    if (i > 0)
                        builder.Append("&");
                    // Keys are written raw and only values pass through DecodeHelper.UrlEncode; a
                    // null value throws here on ToString and ends in the catch block.
                    builder.AppendFormat("{0}={1}", item.Key, DecodeHelper.UrlEncode(item.Value.ToString()));
                    i++;
                }
                // The form text is encoded to UTF-8 once so its full byte count is ready for the
                // single Write below.
                byte[] data = Encoding.UTF8.GetBytes(builder.ToString());
                // Writing and closing the request stream must come before GetResponse below; that
                // order sends the form body with the request.
                using (System.IO.Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                    reqStream.Close();
                }
                //发出请求  
                System.Net.HttpWebResponse webResponse = request.GetResponse() as System.Net.HttpWebResponse;
                // The response stream is read to its end by the StreamReader below, which decodes
                // it as UTF-8.
                Stream stream = webResponse.GetResponseStream();
                //获取响应内容  
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    // ReadToEnd returns an empty string when the device sends no body, and that
                    // empty string is what the caller receives.
                    srcString = reader.ReadToEnd();
                }
                return srcString; // 返回
            }
            catch (Exception ex)
            {
                // Same error shape as in PostJsonData, so both transports fail the same way.
                return global::Common.Utilities.Helpers.JsonHelper.GetJsonString(new PostResult() { result = -1, msg = ex.Message });
            }
        }
    }
}
