namespace Common.Entities
{
    /// <summary>
    /// 车位位置（值由界面下拉顺序决定）
    /// </summary>
    public enum CarBitLocation
    {
    }
}
