/*
 * Both properties start null; no list is created here.
 */
using System.Collections.Generic;

namespace Common.Entities.Validation
{
    /// <summary>
    /// 计费验证结果：Rate 为计费结果，Carderates 为使用的优免券
    /// </summary>
    public class ResultAgs
    {
        public RateInfo Rate { get; set; }
        public List<ParkCarDerate> Carderates { get; set; }
    }
}
