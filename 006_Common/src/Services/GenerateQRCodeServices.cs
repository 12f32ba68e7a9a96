using System;
using System.Drawing;
using QRCoder;

namespace Common.Services
{
    /// <summary>
    /// 二维码图片
    /// </summary>
    public static class GenerateQRCodeServices
    {
        /// <summary>A QR code of the text, about size pixels wide (whole pixels per module).</summary>
        public static Bitmap GenerateQRCode(string text, int size)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q))
            using (QRCode code = new QRCode(data))
            {
                return code.GetGraphic(Math.Max(1, size / data.ModuleMatrix.Count));
            }
        }
    }
}
