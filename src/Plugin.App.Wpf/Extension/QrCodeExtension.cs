/*
 * Turns the text into a QR code at error-correction level Q and returns it as a WPF DrawingImage,
 * disposing the generator and code data once drawn.
 */
using System.Windows.Media;
using QRCoder;

namespace Plugin.App.Wpf.Extension
{
    public static class QrCodeExtension
    {
        public static DrawingImage GetQrCode(this string text, int pixelsPerModule)
        {
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q))
                return new XamlQRCode(data).GetGraphic(pixelsPerModule);
        }
    }
}
