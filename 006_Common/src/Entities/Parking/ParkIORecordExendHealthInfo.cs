/*
 * Carries five health values, all kept as text, dates included, with lowercase names that match
 * the keys of that JSON.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 健康信息（NucleicAcidRemark 的 JSON 内容）
    /// </summary>
    public class ParkIORecordExendHealthInfo
    {
        public string nucleicAcidTime { get; set; }
        public string nucleicAcidOrgan { get; set; }
        public string vaccineStatus { get; set; }
        public string vaccineTime { get; set; }
        public string vaccineOrgan { get; set; }
    }
}
