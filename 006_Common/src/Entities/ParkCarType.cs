/*
 * Car-type entity that bundles pricing (Amount, NoIORecordCharge), entry and exit rules and many
 * boolean switches into one synced row. Three enum fields pick the handling when spaces are full,
 * the card is overdue or gate permission is missing; each enum's zero value is the
 * temporary-parking option, so a freshly constructed instance defaults to that choice. The
 * Str-prefixed strings at the end are list text and are not computed from the enums.
 */
namespace Common.Entities
{
    /// <summary>
    /// 车辆类型（同步键 CarTypeID）
    /// </summary>
    public class ParkCarType : SyncEntity
    {
        public string CarTypeID { get; set; }
        public string CarTypeName { get; set; }
        public string PKID { get; set; }
        public string SellerID { get; set; }
        public string DerateID { get; set; }
        public string OverdueTurnCarModel { get; set; }
        /// <summary>
        /// AffirmBegin, AffirmEnd and AffirmSpanTime are strings, so any time or span they hold
        /// must be parsed by callers.
        /// </summary>
        public string AffirmBegin { get; set; }
        public string AffirmEnd { get; set; }
        public string AffirmSpanTime { get; set; }
        /// <summary>
        /// Named like an id but typed BaseCarType, so it holds that type's value rather than an id
        /// string.
        /// </summary>
        public BaseCarType BaseTypeID { get; set; }
        public decimal Amount { get; set; }
        public decimal NoIORecordCharge { get; set; }
        public int MaxMonth { get; set; }
        public int InOutTime { get; set; }
        public int OutEnterSeconds { get; set; }
        public int CarbitCalTime { get; set; }
        public int NormalCarbitMode { get; set; }
        public int MonthCardExpiredEnterDay { get; set; }
        public int TurnTempTimes { get; set; }
        public int TurnBlacklistTimes { get; set; }
        public int UseNearTimeEnterRecord { get; set; }
        public int DataStatus { get; set; }
        public YesOrNo RepeatIn { get; set; }
        public YesOrNo RepeatOut { get; set; }
        public YesOrNo AffirmIn { get; set; }
        public YesOrNo AffirmOut { get; set; }
        public YesOrNo AllowLose { get; set; }
        public YesOrNo CarNoLike { get; set; }
        public YesOrNo InOutEditCar { get; set; }
        /// <summary>
        /// Numeric values are 0 SwitchTemporary and 1 NoEntryOrExit; any other integer cast in
        /// falls outside the enum.
        /// </summary>
        public LotOccupy LotOccupy { get; set; }
        public OverdueToTemp OverdueToTemp { get; set; }
        public NoGatePurview NoGatePurview { get; set; }
        public bool IsBillingmonthlycard { get; set; }
        public bool CanDerate { get; set; }
        public bool ChangeAmount { get; set; }
        public bool DifAreaNoAllowout { get; set; }
        public bool EnterRegManageBook { get; set; }
        public bool InoutPrintInfo { get; set; }
        public bool IsDispatch { get; set; }
        public bool IsIgnoreHZ { get; set; }
        public bool IsNeedCapturePaper { get; set; }
        public bool IsReserveBit { get; set; }
        public bool MonthNeedFeeBantoNest { get; set; }
        public bool MonthNoRecordBantoNest { get; set; }
        public bool NestAreaReCheckCarLot { get; set; }
        public bool NoplateAutoOut { get; set; }
        public bool OnlyEtcCanEnter { get; set; }
        public bool OpenGuide { get; set; }
        public bool PrintAddRemark { get; set; }
        public bool RegbookType { get; set; }
        public bool TurnTempPostsettlement { get; set; }
        public bool UseLastPassCarmodel { get; set; }
        public bool UseSameSellerCharge { get; set; }
        public bool ValueCardNobalanceTurnTemp { get; set; }

        // 列表显示文字
        public string StrBaseType { get; set; }
        /// <summary>
        /// Display text held independently of LotOccupy; setting the enum does not update it.
        /// </summary>
        public string StrLotOccupy { get; set; }
        public string StrOverdueToTemp { get; set; }
    }
}
