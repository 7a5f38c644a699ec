/*
 * Converts between WPF BitmapImage objects and raw bytes. It can decode from a URI or a stream at
 * an optional target size, encode an image to PNG bytes, and load an image back from a byte array.
 */
namespace MeldaRo.Tools
{
    using System;
    using System.IO;
    using System.Windows.Media.Imaging;

    public static class ImageTools
    {
        public static BitmapImage DecodeImage(Uri uri = null, Stream stream = null, int decodePixelHeight = 0, int decodePixelWidth = 0)
        {
            var img = new BitmapImage();
            img.BeginInit();
            img.UriSource = uri;
            img.StreamSource = stream;
            // Zero leaves that dimension unscaled. Setting only one dimension keeps the aspect
            // ratio.
            img.DecodePixelHeight = decodePixelHeight;
            img.DecodePixelWidth = decodePixelWidth;
            img.EndInit();
            return img;
        }
        public static byte[] GetBytes(this BitmapImage image)
        {
            byte[] buffer;
            using (var ms = new MemoryStream())
            {
                // Always re-encodes as PNG, whatever format the image was loaded from.
                var enc = new PngBitmapEncoder
                {
                    Frames = { BitmapFrame.Create(image) }
                };
                enc.Save(ms);
                buffer = ms.ToArray();
            }
            return buffer;
        }

        public static BitmapImage ToImage(this byte[] data)
        {
            // The MemoryStream is left open here because it becomes the image's StreamSource.
            var ms = new MemoryStream(data);
            var img = new BitmapImage();
            img.BeginInit();
            img.StreamSource = ms;
            img.EndInit();
            return img;
        }
    }
}
