/*
 * Charges an amount to an employee through a third-party HTTP consumption service that is
 * configured in the parking settings. SendPay loads that setting, posts an original consume
 * request, then posts the returned record back with its id copied into OriRecordID. PostData
 * performs each JSON POST synchronously. YCPostConsumeData and YCPostResultData are the request
 * and response shapes, and one shared instance comes from GetInstance.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Common.Core;
using Common.Entities;
using Common.Entities.Enum;
using Common.Services;
using Common.Utilities.Helpers;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Task
{
    public class YCHandChargeFeeTask
    {
        Logger logger = LogManager.GetLogger("宇川扣费接口");
        #region 属性
        private static YCHandChargeFeeTask _Task;
        public static YCHandChargeFeeTask GetInstance()
        {
            if (_Task == null)
            {
                _Task = new YCHandChargeFeeTask();
            }
            return _Task;
        }

        #endregion
        #region 方法

        /// <summary>
        /// 宇川扣费
        /// </summary>
        /// <param name="empid">工号</param>
        /// <param name="aumout">扣费金额</param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool SendPay(string empid, decimal aumout, out string errorMsg)
        {
            errorMsg = "";
            //扣费
            var setting = ParkingServices.QueryThirdpartyDockSettingByDockType(ThirdpartyDockType.YCHandChargeFee);
            // Without a configured setting this returns false with errorMsg left empty.
            if (setting == null)
            {
                return false;
            }
            YCPostConsumeData data = new YCPostConsumeData();
            data.consumeValue = aumout;
            data.employeeStrID = empid;
            // Param1 of the setting holds the terminal id.
            data.termID = setting.Param1.ToInt();
            try
            {
                // Two-step charge: the first call's response is deserialized, and its id becomes
                // OriRecordID for the second call.
                string result = PostData(setting.URL + "/api/up/v6/Consumes/ConsumeOriginal", JsonHelper.GetJsonString(data));
                YCPostResultData result1 = JsonHelper.GetJson<YCPostResultData>(result);
                result1.OriRecordID = result1.id;
                result = PostData(setting.URL + "/api/up/v6/Consumes/Consume", JsonHelper.GetJsonString(result1));
                // True means both requests completed without throwing.
                return true;

            }
            catch (Exception ex)
            {
                // Any failure ends here, including non-success HTTP statuses, which GetResponse
                // raises as a WebException. The message is returned through errorMsg and logged.
                errorMsg = ex.Message;
                logger.Error("SendPay异常:",ex);
                return false;
            }

        }

        /// <summary>
        /// Sends data as a UTF-8 JSON body and returns the response body read as UTF-8. The 5000 ms
        /// timeout applies both to getting the request stream and to getting the response.
        /// </summary>
        private string PostData(string url,string data)
        {
            logger.Debug("地址:"+url+",数据:"+data);
            byte[] buffer = Encoding.UTF8.GetBytes(data);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));
            //设置连接超时时间
            request.Timeout = 5000;
            request.Method = "POST";
            request.Accept = "application/json";
            request.ContentType = "application/json; charset=UTF-8";
            // The length comes from the encoded bytes rather than from the string, so multi-byte
            // characters are counted correctly.
            request.ContentLength = buffer.Length;
            Stream newStream = request.GetRequestStream();
            newStream.Write(buffer, 0, buffer.Length);
            newStream.Close();

            HttpWebResponse respone = (HttpWebResponse)request.GetResponse();
            //将文字进行指定格式的编码，解决乱码问题
            return new StreamReader(respone.GetResponseStream(), Encoding.GetEncoding("utf-8")).ReadToEnd();
        }
        #endregion
    }

    /// <summary>
    /// Request body of the original consume call.
    /// </summary>
    public class YCPostConsumeData
    {
        public string employeeStrID { get; set; }
        public long termID { get; set; }
        public decimal consumeValue { get; set; }
    }

    /// <summary>
    /// Response of the original consume call, which is also sent back as the body of the second
    /// call. OriRecordID is filled locally from id.
    /// </summary>
    public class YCPostResultData
    {
        public long OriRecordID{ get;set;} 
        public long id { get; set; }
        public long cardID { get; set; }
        public long employeeID { get; set; }
        public decimal consumeValue { get; set; }
        public decimal cardValue { get; set; }
        public string consumeDate { get; set; }
        public long mathineTermID { get; set; }
        public long termID { get; set; }
        public string createDate { get; set; }
        public long termRecordID { get; set; }
        public int dataFlag { get; set; }
        public long bagCount { get; set; }
        public string bagInfo { get; set; }
        public int statusFlag { get; set; }
        public string oriRecord { get; set; }
        public long cardTimes { get; set; }
        public string digitalSign { get; set; }
        public long anlysFlag { get; set; }
        public long operatorID { get; set; }
        public decimal jsCardValueOld { get; set; }
        public long jsIntradaySum { get; set; }
        public decimal jsErrCardValue { get; set; }
        public decimal jsErrConsumeMoney { get; set; }
        public long cardSerNo { get; set; }
        public double cardValueXY { get; set; }
        public string sequenceId { get; set; }
    }
}
