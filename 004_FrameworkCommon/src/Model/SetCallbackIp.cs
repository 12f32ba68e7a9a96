using System;

namespace Framework.Common.Model
{
    public class SetCallbackIp
    {
        /// <summary>
        /// Heartbeat interval; its unit is not fixed by these fields.
        /// </summary>
        public int heartDly { get; set; }

        public string CpyName { get; set; }

        public string httpurl { get; set; }

        public string talkbackurl { get; set; }
    }

    public  class Postinfo
    {
        public int FramIndex { get; set; }
        public string DevID { get; set; }


        public int Cmd { get; set; }

        public int Send { get; set; }

        /// <summary>
        /// Named DateTime, so inside this class the name stands for the property and the System
        /// type has to be written in full.
        /// </summary>
        public string DateTime { get; set; }

        /// <summary>
        /// Typed object so one envelope can carry any display payload such as Paydata or
        /// EndPaydata.
        /// </summary>
        public object info { get; set; }
    } 


    /// <summary>
    /// 显示屏发送实体
    /// 缴费中
    /// </summary>
    public  class   Paydata
    {
        public string plateno { get; set; } 

        public string entrytime { get; set; }

        public string orderno { get; set; }

        /// <summary>
        /// Whole minutes, so 90 minutes of parking is sent as 90.
        /// </summary>
        public int parkminute { get; set; }

        /// <summary>
        /// Money is sent as an integer, so the unit must agree with the receiving screen.
        /// </summary>
        public int ordermoney { get; set; }

        public string qrcode { get; set; }

        public string audio { get; set; } 
        public string enterimage { get; set; }
    }
    /// <summary>
    /// 显示屏发送实体
    /// 核酸
    /// </summary>
    public class SelfPaymentDisplayNucleaicdInfo
    {
        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 身份证号
        /// </summary>
        public string certNo { get; set; }
        /// <summary>
        /// 核酸检测时间
        /// </summary>
        public string hsjcsj { get; set; }
        /// <summary>
        /// 核酸时效小时
        /// </summary>
        public int hsjsxs { get; set; }
        /// <summary>
        /// 疫苗接种
        /// </summary>
        public string vaccine { get; set; }
        /// <summary>
        /// 0灰思1红色2蓝色
        /// </summary>
        public int color { get; set; }
    }

    /// <summary>
    /// 显示屏发送实体
    /// 播放语音
    /// </summary>
    public class SelfPaymentPlaySound
    {
        /// <summary>
        /// 车牌
        /// </summary>

        public string plateno { get; set; }
        /// <summary>
        /// 收款金额
        /// </summary>

        public int getmoney { get; set; }
        /// <summary>
        /// 停车时长
        /// </summary>
        public int parktime { get; set; }
        /// <summary>
        /// 播报有效期长度
        /// </summary>

        public int validay { get; set; }
        /// <summary>
        /// 二维码
        /// </summary>
        public string qrcode { get; set; }
        /// <summary>
        /// 交费类型；0：code1每月交费；1：code2滞留交费；2：code3收费异常；3：code4请稍后；4：code5闸机故障
        /// </summary>
        public int type { get; set; }
    }

      

    /// <summary>
    /// 显示屏发送实体
    /// 缴费结束
    /// </summary>

    public class EndPaydata
    {
        public string plateno { get; set; }

        public string entrytime { get; set; }
         
        public  int parkminute { get; set; }

        public string parkname { get; set; }
         
        public string orderno { get; set; }
        public int money { get; set; }
        /// <summary>
        /// money is kept apart from ordermoney so the screen can show the amount paid next to the
        /// amount due.
        /// </summary>
        public int ordermoney { get; set; }

        public string qrcode { get; set; }
    } 
     

    /// <summary>
    /// 二维码上传实体
    /// </summary>
    public class UploadQRCode
    {
        public string Qrcode { get; set; }
    }

    /// <summary>
    /// 多位电瓶车专用
    /// </summary>

    public class Uploadhelpbutton
    {
        public string helpbutton { get; set; }
    }

    /// <summary>
    /// 上报配置信息
    /// </summary>

    public class UploadOther
    {
        /// <summary>
        /// Reported as an int flag rather than a bool.
        /// </summary>
        public int Printer { get; set; }
        /// <summary>
        /// 上报是否有客户端正在计费
        /// </summary>

        public int Casher { get; set; }
    }



    /// <summary>
    /// 上报缴费实体
    /// </summary>

    public class UploadChargeInfo
    {

        /// <summary>
        /// 缴费车牌
        /// </summary>
        public string plateno { get; set;}

        /// <summary>
        /// 入场时间
        /// </summary>
        public string entrytime { get; set; }
        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderno { get; set; }

        /// <summary>
        /// 停车时长
        /// </summary>
        public int parkminute { get; set; }

        /// <summary>
        /// 应收金额
        /// </summary>
        public int ordermoney { get; set; }


        /// <summary>
        /// 当前订单实收
        /// </summary>
        public int CurMoney { get; set; }


        /// <summary>
        /// 累计实收
        /// </summary>
        public int SumMoney { get; set; }
    }

     
     
}
