namespace Framework.Common.Model
{
    /// <summary>
    /// Notification of a car entering. Weights are in kilograms, and the codes are kept as strings
    /// exactly as received.
    /// </summary>
    public class CarEnterNotify
    {
        /// <summary>
        /// 车牌 默认为--
        /// </summary>
        public string carid { get; set; }

        /// <summary>
        /// 车辆类型 0:小客车 1：大客车 2：小货车 3：大货车
        /// </summary>
        public string systype { get; set; }

        /// <summary>
        /// 总重 总重单位kg
        /// </summary>
        public decimal g_weight { get; set; }

        /// <summary>
        /// 总重 整车限重单位kg
        /// </summary>
        public decimal car_weight { get; set; }

        /// <summary>
        /// 入口站
        /// </summary>
        public string bunk { get; set; }

        /// <summary>
        /// 简繁卡号与车牌该项为持卡人
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 卡状态：成功、无此卡、未知错误、连接失败、已发布
        /// </summary>
        public string account { get; set; }

        /// <summary>
        /// 入口站时间
        /// </summary>
        public string time { get; set; }

        /// <summary>
        /// 类型（ 1- 一次性通卡、97- 未知卡）普通车（0000-免费车、1101-工本费一次性卡车、1201-储值卡车、—）
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 超载车特性状态 HEX:4字节大端码 高两字节为特性状态中低两字节 为类型
        /// </summary>
        public string totalc { get; set; }

    }
}
