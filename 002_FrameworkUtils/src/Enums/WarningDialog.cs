namespace Framework.Utils.Enums
{
    /// <summary>
    /// 以对话框方式提示：窗口不自动关闭，须用户确认
    /// </summary>
    public enum WarningDialog
    {
        Warning
    }
}
