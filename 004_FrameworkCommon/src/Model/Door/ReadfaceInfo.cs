using System;
using Common.Entities;
using Framework.Common.Interface;

namespace Framework.Common.Model.Door
{
    /// <summary>
    /// One face or ID-card read from a door device. Type defaults to 1, meaning a face read.
    /// </summary>
    public class ReadfaceInfo
    {
        public int Type =1;//1人脸 2身份证
        public DateTime TriggerTime { get; set; }
        public string Ip { get; set; }
        public int Port { get; set; }
        public string UserNo { get; set; }
        public string CardNo { get; set; }

        public string FaceImageName{get;set;}
        public byte[] PicBuffer { get; set; }

        public CreitCard CreitCard { get; set; }

        /// <summary>
        /// 备注  1：陌 2：访 3: 未带口罩
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 体温
        /// </summary>
        public decimal Temperature { get; set; }
        /// <summary>
        ///  体温是异常报警
        /// </summary>
        public int TemperatureAlarm { get; set; }


        /// <summary>
        /// 核酸时间
        /// </summary>
        public int NucleicAcidTime { get; set; }

        /// <summary>
        /// 核酸备注
        /// </summary>
        public string NucleicAcidRemark { get; set; }

        /// <summary>
        /// 核酸的二维码类型 1红色 2绿色 3黄色
        /// </summary>
        public int NucleicAcidQRCodeType { get; set; }
        /// <summary>
        /// 疫苗接种情况 1未接种 2是未完成 3已完成全程
        /// </summary>
        public string VaccineStatus { get; set; }

        /// <summary>
        /// Defaults to -1 when no child ID is set.
        /// </summary>
        public int ChildID = -1;
    }

    /// <summary>
    /// The fields of an ID card as read from the device, all kept as strings. ValidEnd may hold the
    /// word for permanent instead of a date.
    /// </summary>
    public class CreitCard
    {

        /// <summary>
        /// 住址
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 生日
        /// </summary>
        public string birthday { get; set; }
        /// <summary>
        /// 人脸认证的结果
        /// </summary>
        public bool compareResult { get; set; }
        /// <summary>
        /// createTime
        /// </summary>
        public string createTime { get; set; }
        public string deviceKey { get; set; }
        public string id { get; set; }
        /// <summary>
        /// 身份证号
        /// </summary>
        public string idNum { get; set; }
        /// <summary>
        /// 签发地
        /// </summary>
        public string issuingOrgan { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 民族
        /// </summary>
        public string nation { get; set; }
        public string photoPath { get; set; }
        /// <summary>
        /// 性别：男，女
        /// </summary>
        public string sex { get; set; }
        public string usefulLife { get; set; }
        /// <summary>
        /// 有效期开始
        /// </summary>
      public string  ValidBegin { get; set; }
      /// <summary>
      /// 有效期结束：“永久” 表示
      /// </summary>
        public string ValidEnd { get; set; }
    }
}
