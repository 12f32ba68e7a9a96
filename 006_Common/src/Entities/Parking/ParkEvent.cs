/*
 * Event record tied to an in/out record by IORecordID, carrying both the ids and the names of the
 * gate, car type and car model, plus the operator. EventName is list text and is not derived from
 * EventID here.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 车场事件；EventID 为 ResultCode 值
    /// </summary>
    public class ParkEvent : SyncEntity
    {
        public string RecordID { get; set; }
        public string IORecordID { get; set; }
        public string PlateNumber { get; set; }
        public string GateID { get; set; }
        public string GateName { get; set; }
        public string CarTypeID { get; set; }
        public string CarTypeName { get; set; }
        public string CarModelID { get; set; }
        public string CarModelName { get; set; }
        public string PictureName { get; set; }
        public string Operator { get; set; }
        public string OperatorID { get; set; }
        public int EventID { get; set; }
        public int DataStatus { get; set; }
        public DateTime RecTime { get; set; }

        // 列表显示文字
        public string EventName { get; set; }
    }
}
