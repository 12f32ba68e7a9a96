/*
 * Paged result with a total count and two typed lists; neither list has an initializer, so both
 * start null until assigned.
 */
using System.Collections.Generic;
using Common.Entities.Parking;

namespace Common.Entities.Other
{
    /// <summary>
    /// 分页查询结果：Total 为总条数
    /// </summary>
    public class Pagination
    {
        public int Total { get; set; }
        public List<ParkCarDerate> CarDerateList { get; set; }
        public List<ParkOrder> OrderList { get; set; }
    }
}
