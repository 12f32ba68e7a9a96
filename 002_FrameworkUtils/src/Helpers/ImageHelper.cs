/*
 * Loads an image file into a frozen bitmap for display, optionally decoded at a smaller width.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace Framework.Utils.Helpers
{
    /// <summary>
    /// 图片读取
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// 读取图片文件。文件内容一次读入内存，读完即关闭文件，所以文件不被占用（可随后删除或覆盖）。
        /// decodeWidth 大于 0 时按该宽度解码（缩略图），0 为原图。文件不存在或不是图片时抛出异常。
        /// </summary>
        public static BitmapSource LoadBitmapByFileName(string path, int decodeWidth = 0)
        {
            var bitmap = new BitmapImage();
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            {
                bitmap.BeginInit();
                // OnLoad makes EndInit decode the whole stream, so the MemoryStream can be
                // disposed right after.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                if (decodeWidth > 0)
                {
                    // Setting only the width keeps the aspect ratio: WPF scales the height to
                    // match.
                    bitmap.DecodePixelWidth = decodeWidth;
                }
                bitmap.StreamSource = stream;
                bitmap.EndInit();
            }
            // 冻结后可跨线程使用
            bitmap.Freeze();
            return bitmap;
        }
    }
}
