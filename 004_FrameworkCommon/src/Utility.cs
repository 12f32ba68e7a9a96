/*
 * Declares a frame-ready callback carrying a Bitmap plus position and duration values.
 */
#region code using
using System.Drawing;

#endregion

namespace Framework.Common
{
    #region 通用

    public delegate void FrameReadyEventHandler(object sender, Bitmap image, double position, double duration);
    #endregion
}
