/*
 * Plain data pair: a payment type name and its decimal amount.
 */
namespace ParkSettingManage.Controls
{
    public class PayAmountRank
    {
        public string PayTypeName { get; set; }

        public decimal Amount { get; set; }
    }
}
