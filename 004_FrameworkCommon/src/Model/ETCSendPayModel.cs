using System;
using Common.Entities;
using Common.Entities.Validation;

namespace Framework.Common.Model
{
    /// <summary>
    /// 发送缴费实体
    /// </summary>
    public  class ETCSendPayModel
    {

        public ResultAgs ResArgs { get; set; }

        /// <summary>
        /// Input and result arguments travel with the payment so one object carries both the
        /// request and its outcome.
        /// </summary>
        public InputAgs InArgs { get; set; }
        /// <summary>
        /// 车牌
        /// </summary>

        public String Platenumber { get; set; }
        /// <summary>
        /// 缴费金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 是否为黑名单车辆,true 黑名单，false 白名单，null 其他
        /// </summary>
        public bool? isBlackList = null;
        /// <summary>
        /// 入场时间
        /// </summary>
        public DateTime EnterTime { get; set; }
        /// <summary>
        /// 入场通道配置信息，用于语音配置等信息，为null时 程序自行读取
        /// </summary>
        public ParkGate EnterGate = null;
    }
}
