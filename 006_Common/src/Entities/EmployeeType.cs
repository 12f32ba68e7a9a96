namespace Common.Entities
{
    /// <summary>
    /// 人员类型
    /// </summary>
    public enum EmployeeType
    {
        Car = 0, // 车主
        Other = 1 // 其他
    }
}
