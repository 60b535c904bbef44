/*
 * Re-encodes image bytes as JPEG with SkiaSharp to shrink them: the bytes are decoded into a
 * bitmap, wrapped as an image and encoded at the given quality.
 */
using System.IO;
using SkiaSharp;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;


namespace Renlevel.Mobile.Maui.Helpers
{
	public static class Compress
	{
		/// <summary>
		/// Quality runs from 0 to 100; lower values give smaller, lossier output.
		/// </summary>
		public static byte[] CompressImage(byte[] originalBytes, int quality = 60)
		{
            using (var originalStream = new MemoryStream(originalBytes))
            using (var bitmap = SKBitmap.Decode(originalStream))
            using (var image = SKImage.FromBitmap(bitmap))
            using (var data = image.Encode(SKEncodedImageFormat.Jpeg, quality))
            {
                // The using blocks dispose the encoded data, image, bitmap and stream in reverse
                // order after the bytes are copied out.
                return data.ToArray();
            }
        }
	}
}
