namespace Common.Entities.Parking
{
    /// <summary>
    /// 设备连接端口类型
    /// </summary>
    public enum PortType
    {
        COM = 0 // 串口
    }
}
