/*
 * Holds message and payload shapes for an offline parking controller: a command envelope in each
 * direction, plus parameter, charge, user, record, display, playback, open and version contents.
 * None of the classes hold logic; fields and properties are stored as given.
 */
namespace Framework.Common.Model
{
    /// <summary>
    /// Uses public fields rather than properties, unlike the other classes here.
    /// </summary>
    public class DisplayModel
    {
        public int Line;
        public int Mode;
        public int ShowColor;
        public string text;
    }
    /// <summary>
    /// Charge amounts and unit minutes are plain ints; this class fixes no currency unit.
    /// </summary>
    public class DownloadChargeModel
    {
        public int CardType { get; set; }
        public int FreeMoney { get; set; }
        public int DayMaxMoney { get; set; }
        public int UnitMinutes { get; set; }
        public int UnitMoney { get; set; }
    }
    public class DownloadParaModel
    {

        public int VipMode { get; set; }
        public int TempMode { get; set; }
        public int NetOffMode { get; set; }
        public int VipDevMultIn { get; set; }
        public int PloicFree { get; set; }
        public int VipDutyDay { get; set; }
        public int OverDutyYorN { get; set; }
        public int OverDutyDay { get; set; }
        public int SysID { get; set; }
        public int DevID { get; set; }
        public int SysInDev { get; set; }
        public int SysOutDev { get; set; }
        public int SysParkNumber { get; set; }
        public int DevInorOut { get; set; }
        public int SwipeInterval { get; set; }
        public int UnKonwCardType { get; set; }
        public int LEDNumber { get; set; }
    }
    public class DownloadRecordModel
    {
        public int EventType { get; set; }
        public int CardType { get; set; }
        public int CardMode { get; set; }
        /// <summary>
        /// CardNo is an int here, while DelUserInfoCardModel keeps it as a string.
        /// </summary>
        public int CardNo { get; set; }
        public string PlateNo { get; set; }
        public int Platecolor { get; set; }
        public int PlateType { get; set; }
        public int CarColor { get; set; }
        /// <summary>
        /// Park times are strings; this class enforces no format.
        /// </summary>
        public string InParkTime { get; set; }
        public string OutParkTime { get; set; }
        public int RecordNo { get; set; }
        public int PayMoney { get; set; }

    }
    public class DownloadUserModel
    {
        public int CardNo { get; set; }
        public int CardMode { get; set; }
        public int CardType { get; set; }
        public string PlateNo { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public int PlateColor { get; set; }
        public int CarColor { get; set; }
        public int Status { get; set; }
        public int PlateType { get; set; }
    }
    /// <summary>
    /// Inbound envelope: content is typed object so any payload model fits, and result is an int
    /// here.
    /// </summary>
    public class GetMessageModel
    {
        public int cmd { get; set; }
        public int encrymod { get; set; }
        public int index { get; set; }
        public int deviceid { get; set; }
        /// <summary>
        /// Holds whatever the caller or deserializer puts there; consumers must cast or convert it
        /// to the expected model.
        /// </summary>
        public object content { get; set; }
        public int result { get; set; }

    }
    /// <summary>
    /// Mirrors GetMessageModel, but its result is a string, so code copying between the two cannot
    /// assign result directly.
    /// </summary>
    public class SendMessageModel
    {
        public int cmd { get; set; }
        public int index { get; set; }
        public int deviceid { get; set; }
        public object content { get; set; }
        public int encrymod { get; set; }
        public string result { get; set; }
    }
    public class ServerCleanInParkModel
    {
        /// <summary>
        /// Start and end are strings; no format or order is checked here.
        /// </summary>
        public string starttime { get; set; }
        public string endtime { get; set; }
    }
    public class ServerReadRecordModel
    {
        public int EventType { get; set; }
        public int CardType { get; set; }
        public int CardMode { get; set; }
        public int CardNo { get; set; }
        public string PlateNo { get; set; }
        public string InParkTime { get; set; }
        public string OutParkTime { get; set; }
        public int PayMoney { get; set; }
        public string Operator { get; set; }
        public int ImageID { get; set; }
        public int RecordNo { get; set; }
    }
    public class SeverOpenModel
    {
        /// <summary>
        /// Operator is an int here but a string in ServerReadRecordModel.
        /// </summary>
        public int Operator { get; set; }
    }
    public class SeverPlayModel
    {
        public string text { get; set; }
    }
    public class VerModel
    {
        public int AckStaus { get; set; }
        public string Ver { get; set; }
    }
}
