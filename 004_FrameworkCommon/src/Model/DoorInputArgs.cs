using System;
using Common.Entities;
using Common.Entities.WX;
using Framework.Common.Model.Door;

namespace Framework.Common.Model
{
   /// <summary>
   /// Input for a door-access decision. The face, ID card, device, employee and visitor fields are
   /// optional, and the object fields default to null.
   /// </summary>
   public class DoorInputArgs
    {

       public DateTime TargetTime;
       public byte[] FaceImageBuffer;
       /// <summary>
       /// 人脸图片名称字节
       /// </summary>
       public string FaceImageName { get; set; }

       /// <summary>
       /// 体温
       /// </summary>
       public decimal Temperature { get; set; }

       /// <summary>
       /// 身份证对象
       /// </summary>
       public CreitCard CreitCard { get; set; }

       /// <summary>
       /// 是否为考勤灯光方式
       /// </summary>
       public int PassType = 1;

       /// <summary>
       /// 相似度 0-1
       /// </summary>
       public float Confidencelevel = 1.0f;

       public DoorDevice Device = null;

       public DoorEmployee Employee = null;

       public bool IsVisitor = false;
       /// <summary>
       /// 访客IC卡
       /// </summary>
       public bool IsconfirmOpen=false;
       /// <summary>
       /// 访客扫码开门
       /// </summary>
       public VisitorInfo VisitorInfo = null;

    }
}
