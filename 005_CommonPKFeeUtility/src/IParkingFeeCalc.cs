/*
 * Contract for pricing one whole parking record under a car-type rule; FeeRulePlugin picks a
 * day-first or area-first implementation of it.
 */
using Common.PKFeeUtility.Model;

namespace Common.PKFeeUtility
{
    /// <summary>
    /// 停车计费实现(先天或先区域)
    /// </summary>
    public interface IParkingFeeCalc
    {
        ParkingFeeResult CalcFee(ParkingFeeRuleCarType rule, ParkingRecord record, bool firstDayFreeTimeDisabled, EnumParkingFeeDuringCalcMode firstDayCalcMode);
    }
}
