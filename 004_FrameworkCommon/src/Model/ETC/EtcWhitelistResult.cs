using System;

namespace Framework.Common.Model.ETC
{
    /// <summary>
    /// 白名单查询
    /// </summary>
    public class EtcWhitelistResult
    {
        public string data { get; set; }

        public string message { get; set; }

        public int status { get; set; }

    }

    /// <summary>
    /// 白名单解密
    /// </summary>
    public class EtcDecryptResult
    {
        public object data { get; set; }

        public string message { get; set; }

        public int status { get; set; }

    }

    /// <summary>
    /// One decrypted whitelist entry. The flags are strings: "0" means whitelist and "1" means
    /// blacklist.
    /// </summary>
    public class EtcDecryptModel
    {
        /// <summary>
        /// 0 白名单 1 黑名单
        /// </summary>
        public string is_black { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string plate_no { get; set; }

        /// <summary>
        /// OBU物理编码
        /// </summary>
        public string phy_id { get; set; }

        /// <summary>
        /// psam卡ID
        /// </summary>
        public string psam_id { get; set; }

        /// <summary>
        /// 0 绑定车牌优先 1 obu绑定优先
        /// </summary>
        public string owner_type { get; set; }

        /// <summary>
        /// 车型类别
        /// </summary>
        public string car_type { get; set; }

        /// <summary>
        /// 门架设备编号
        /// </summary>
        public string serial_number { get; set; } 
    }

    /// <summary>
    /// A toll tag read at a lane, with the time it passed.
    /// </summary>
    public class EtcTerminalsModel
    { 
         public string Obuid { get; set; }

        /// <summary>
        /// 门架编号
        /// </summary>
        public string serial_number { get; set; }


        /// <summary>
        /// 为车载单元物理编码（暂时用伪id代替）
        /// </summary>
        public string phy_id { get; set; }

        /// <summary>
        /// 为psam卡id号
        /// </summary>
        public string psam_id { get; set; }

        /// <summary>
        /// 通行时间
        /// </summary>
        public DateTime conTime { get; set; }

        /// <summary>
        /// 通行车型
        /// </summary>
        public string car_type { get; set; }

    }

    /// <summary>
    /// 扣费
    /// </summary>
    public class EtcGetMacModel
    {
        /// <summary>
        /// 终端设备编号
        /// </summary>
        public string phy_id { get; set; }

        /// <summary>
        /// psam卡id号
        /// </summary>
        public string psam_id { get; set; }


        /// <summary>
        /// saas系统中定义的门架设备编号
        /// </summary>
        public string serial_number { get; set; }

        /// <summary>
        /// 扣费确认报文
        /// </summary>
        public string consume_mac { get; set; }


        /// <summary>
        /// psam卡交易流水号
        /// </summary>
        public string consume_serial { get; set; }
        public DateTime consumeTime{get;set;}
    }

    /// <summary>
    /// 授权申请
    /// </summary>
    public class EtcAuthApplyResult
    {
        public object data { get; set; }

        public string message { get; set; }

        public int status { get; set; }
    }


    /// <summary>
    /// 授权申请解密
    /// </summary>
    public class EtcAuthApplyResultModel
    {
        /// <summary>
        /// psam分配授权MAC，由saas系统统一分配mac列
        /// </summary>
        public string list_no { get; set; }

        /// <summary>
        /// ac返回的mac授权列表的有效时间
        /// </summary>
        public string ret_time { get; set; }

        /// <summary>
        /// 授权文件
        /// </summary>
        public string  auth_instruction { get; set; }
    }
}
