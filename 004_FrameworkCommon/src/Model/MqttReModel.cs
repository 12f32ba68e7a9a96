/*
 * Plain property classes with no behaviour, used as shapes for MQTT message envelopes, plate
 * recognition results and the card, relief and monthly-charge requests carried inside them.
 * PlatformMqttReModel is the envelope: routing fields (uuid, serverTopic, type, method, ip), the
 * business content as a single string in biz_content, and two flags. The other classes are
 * independent of one another except where one holds another as a property, as TimeStamp holds a
 * Timeval.
 */
using System;
using Common.Entities;

namespace Framework.Common.Model
{
    /// <summary>
    /// Car_location and Location have the same shape: each wraps one HYRECT and nothing else.
    /// </summary>
    public class Car_location
    {
        public HYRECT RECT { get; set; }
    }
    public class Location
    {
        public HYRECT RECT { get; set; }
    }
    public class Plates
    {
        public int clipImgSize { get; set; }
        public int color { get; set; }
        public string license { get; set; }
        public Pos pos { get; set; }
        public int type { get; set; }
    }
    public class Timeval
    {
        public int sec { get; set; }
        public int usec { get; set; }
    }
    public class TimeStamp
    {
        public Timeval Timeval { get; set; }
    }
    /// <summary>
    /// The envelope keeps biz_content as a plain string, so the request classes below are not
    /// nested here and must be read from that string separately.
    /// </summary>
    public class PlatformMqttReModel
    {
        public string uuid { get; set; }
        public string serverTopic { get; set; }
        public string type { get; set; }
        public string biz_content { get; set; }
        public string method { get; set; } 

        public string ip { get; set; }
 
        //是否应答
        public bool needAnswer = false;

        //是否要广播
        public bool needbroadCast=false;  


    }

    public class ReliefModel
    {
        public string plateNo { get; set; }

        public string merchId { get; set; }

        public int derateType { get; set; }

        /// <summary>
        /// duration is a string, not a number, so it has to be parsed before any arithmetic.
        /// </summary>
        public string duration { get; set; }

        public string sign { get; set; }

        public string sellerType { get; set; }
    }

    /// <summary>
    /// code, msg and data are all strings, including code.
    /// </summary>
    public class ReliefModelRes
    {
        public string code { get; set; }

        public string msg { get; set; }

        public string data { get; set; }
    }

 

    public class MQDeleteCardModel
    {
        public string plateNumber { get; set; }
    }

    public class MQSearchCardModel
    {
        public string plateNumber { get; set; }
    }
    /// <summary>
    /// beginDate and endDate are non-nullable DateTime, so a value that is left out arrives as
    /// DateTime.MinValue, which is what "empty" means in their comments.
    /// </summary>
    public class MQCreateCardModel
    {
        /// <summary>
        /// 月租开始时间 beginDate为空的时候，写到记录开始时间
        /// </summary>        

        public DateTime beginDate { get; set; }
        /// <summary>
        /// 月租结束时间 endTime为空的时候，写到记录开始时间+1个月，1号车位出入记录才生效
        /// </summary>        

        public DateTime endDate { get; set; }
        /// <summary>
        /// 车辆类型 ,1565月缴小车(ParkEmployeeType表单中)
        /// </summary>
        public string carTypeID { get; set; }
        /// <summary>
        /// 车型1572 1569小汽车 carType 
        /// </summary>

        public string carModelID { get; set; }
        /// <summary>
        /// 拥有入场权限出口 
        /// </summary>

        public string gateID { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>

        public string mobile { get; set; }
        /// <summary>
        /// 车牌号 FC530
        /// </summary>
        public string plateNumber { get; set; }
        /// <summary>
        /// 车主姓名 
        /// </summary>         
        public string employeeName { get; set; }
        /// <summary>
        /// 出租部门 O43001
        /// </summary>        
        public string deptID { get; set; }

        /// <summary>
        /// 当月多个入口权限其他设备会清除
        /// </summary>
        public bool deleteGateID { get; set; }

    }

    /// <summary>
    /// amount is a string, unlike the int fields here, so it needs parsing before it can be summed
    /// or compared.
    /// </summary>
    public class MQChargeMonthModel
    {

        //缴费车牌

        public string plateNumber { get; set; }

        //缴费方式；3扫码缴费
        public int payWay { get; set; }

        //缴费金额 
        public string amount { get; set; }

        //缴费月数
        public int monthNum { get; set; }

        //缴费月租账单ID 只看不做业务需求
        public int onlineOrderID { get; set; }

        //续费有效月份时间，如2022年12月传入"202212"
        public int payDate{ get; set; }
    }
      
}
