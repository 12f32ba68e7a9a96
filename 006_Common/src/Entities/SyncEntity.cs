using System;

namespace Common.Entities
{
    /// <summary>
    /// 与平台同步的实体：表名即类名，属性名即列名与平台字段名。
    /// </summary>
    public abstract class SyncEntity
    {
        /// <summary>
        /// 本地自增主键，上传后按它回写同步状态
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 同步状态：0 已同步，1 本地已修改待上传，2 上传中
        /// </summary>
        public int HaveUpdate { get; set; }

        public DateTime LastUpdateTime { get; set; }
    }
}
