/*
 * Bundles what an entry/exit check works on: the plate read, the gate, the CardInfo and
 * LastCardInfo grants, and the current and nested-area ParkIORecord.
 */
using Common.Entities.Parking;

namespace Common.Entities.Validation
{
    /// <summary>
    /// 进出场验证的输入
    /// </summary>
    public class InputAgs
    {
        public PlateResult Plateinfo { get; set; }
        public ParkGate GateInfo { get; set; }
        public ParkGrant CardInfo { get; set; }
        public ParkGrant LastCardInfo { get; set; }
        public ParkIORecord IORecord { get; set; }
        public ParkIORecord NestAreaIORecord { get; set; }
    }
}
