/*
 * Hands data to the platform share sheet or clipboard. Each method is async void, so callers
 * continue without waiting for the request to finish.
 */
using System.IO;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Storage;

namespace Renlevel.Mobile.Maui.Helpers
{
    public static class SharingHelper
    {
        public static async void ShareFile(string fileName, byte[] info, string title = null)
        {
            // The file is written to the cache directory under the given name, replacing any
            // earlier file there.
            var fileUrl = Path.Combine(FileSystem.CacheDirectory, fileName);

            if (string.IsNullOrEmpty(title))
            {
                title = fileName;
            }

            if (File.Exists(fileUrl))
            {
                File.Delete(fileUrl);
            }

            // Disposing the stream before sharing ensures all bytes are written when the share
            // target opens the file.
            using (var fs = File.Create(fileUrl))
            {
                fs.Write(info, 0, info.Length);
            }

            await Share.RequestAsync(new ShareFileRequest
            {
                Title = title,
                File = new ShareFile(fileUrl)
            });
        }

        public static async void ShareText(string title, string text)
        {
            await Share.RequestAsync(new ShareTextRequest
            {
                Title = title,
                Text = text
            });
        }

        public static async void ClipboardText(string text)
        {
            await Clipboard.SetTextAsync(text);
        }
    }
}
