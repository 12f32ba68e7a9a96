/*
 * Carries a camera's vehicle type recognition result; every field, confidence included, is a
 * string.
 */
namespace Framework.Common.Model
{
   public class CarTypeResult
    {
       public string IP { get; set; }
       public string PlateNumber { get; set; }
       public string VehicleType { get; set; }
       public string Confidence { get; set; }
       public string CarColor { get; set; }
    }
}
