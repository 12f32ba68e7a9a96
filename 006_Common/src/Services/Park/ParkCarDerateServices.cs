using Common.Entities;

namespace Common.Services.Park
{
    /// <summary>
    /// 商家优免券
    /// </summary>
    public static class ParkCarDerateServices
    {
        /// <summary>Stores the free time the fee calculation left on the coupon (by CarDerateID).</summary>
        public static bool UpadteFreeTime(ParkCarDerate derate)
        {
            return EntitySql.Update(derate, "CarDerateID", "FreeTime");
        }
    }
}
