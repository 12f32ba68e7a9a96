namespace Common.Entities
{
    /// <summary>
    /// 分组统计结果：KeyName 为分组值，Key_Value 为数量
    /// </summary>
    public class KeyValue
    {
        public string KeyName { get; set; }
        public int Key_Value { get; set; }
    }
}
