/*
 * Car-model entity keyed by CarModelID that holds day and night windows as DateTime values with
 * matching caps DayMaxMoney and NightMaxMoney, plus a DayLimitType from Common.Entities.Enum.
 * IsDefault uses YesOrNo rather than bool.
 */
using System;
using Common.Entities.Enum;

namespace Common.Entities
{
    /// <summary>
    /// 车型（同步键 CarModelID）
    /// </summary>
    public class ParkCarModel : SyncEntity
    {
        public string CarModelID { get; set; }
        public string CarModelName { get; set; }
        public string PKID { get; set; }
        public string CarLimitEnter { get; set; }
        public string PlateColor { get; set; }
        /// <summary>
        /// A string, unlike the decimal money fields, so it must be parsed before any arithmetic.
        /// </summary>
        public string NaturalDayAddFee { get; set; }
        /// <summary>
        /// Holds an id string for another car model, so one ParkCarModel row can refer to a second.
        /// </summary>
        public string EnterNestAreaTurnCarModelId { get; set; }
        public DateTime DayStartTime { get; set; }
        public DateTime DayEndTime { get; set; }
        public DateTime NightStartTime { get; set; }
        public DateTime NightEndTime { get; set; }
        public decimal DayMaxMoney { get; set; }
        public decimal NightMaxMoney { get; set; }
        public decimal MaxUseMoney { get; set; }
        public int CarbitNum { get; set; }
        public int NaturalTime { get; set; }
        public int FeeTimeSumAmountType { get; set; }
        public int DataStatus { get; set; }
        /// <summary>
        /// A bool kept apart from the int FeeTimeSumAmountType.
        /// </summary>
        public bool FeeTimeSumAmount { get; set; }
        public bool HasOrderNoFee { get; set; }
        public bool JustOneFreeTime { get; set; }
        public DayLimitType DayLimitType { get; set; }
        public YesOrNo IsDefault { get; set; }
    }
}
