/*
 * Contract for the lower pricing levels: one time-period rule over a time range, and one area rule
 * over a range, where the area calculation is handed the IParkingFeeDayCalc to use for its
 * periods.
 */
using Common.PKFeeUtility.Model;

namespace Common.PKFeeUtility
{
    /// <summary>
    /// 时段、区域计费
    /// </summary>
    public interface IParkingFeeDayCalc
    {
        ParkingFeeResultDuring DuringCalc(ParkingFeeRuleDuring rule, DateTimeRange calcDatetimeRange, bool freeTimeDisabled, EnumParkingFeeDuringCalcMode calcMode);
        ParkingFeeResultArea AreaCalcFee(IParkingFeeDayCalc calc, ParkingFeeRuleArea rule, DateTimeRange calcDatetimeRange, bool firstDuringFreeTimeDisabled, EnumParkingFeeDuringCalcMode firstDuringCalcMode);
    }
}
