/*
 * Holds the plate text, the camera's Ip and DeviceNo, and the TriggerTime of the read.
 */
using System;

namespace Common.Entities.Validation
{
    /// <summary>
    /// 车牌识别结果
    /// </summary>
    public class PlateResult
    {
        public string LicenseNum { get; set; }
        public string Ip { get; set; }
        public string DeviceNo { get; set; }
        public DateTime TriggerTime { get; set; }
    }
}
