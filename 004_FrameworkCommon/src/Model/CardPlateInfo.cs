/*
 * Wraps the single IsCardAndPlate flag in an object.
 */
namespace Framework.Common.Model
{
   public class CardPlateInfo
    {
        public bool IsCardAndPlate { get; set; }
    }
}
