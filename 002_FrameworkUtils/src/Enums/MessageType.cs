/*
 * Chooses the caption and text colour of MessageHelper windows; values not listed there get 提示 and
 * black.
 */
namespace Framework.Utils.Enums
{
    /// <summary>
    /// 消息类型：决定 MessageHelper.Show 弹出窗口的标题和文字颜色
    /// </summary>
    public enum MessageType
    {
        Warning,
        Error,
        Info,
        Tip,
        Hint,
        BuleTipMessage,
        Success,
        Correct,
        Question,
        Custom1,
        Attention
    }
}
