using Common.Entities;

namespace Common.Services
{
    /// <summary>
    /// 小区
    /// </summary>
    public static class VillageServices
    {
        /// <summary>Saves the village's name and coordinates.</summary>
        public static bool Update(BaseVillage model)
        {
            return EntitySql.Update(model, "VID", "VName,Coordinate");
        }
    }
}
