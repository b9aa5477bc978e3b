/*
 * Downloads a URL's content synchronously with WebClient and returns it either as a memory stream
 * or as the raw byte array.
 */
using System.IO;
using System.Net;

namespace Dortanex.Helpers
{
    public class ImageHelper
    {
        public ImageHelper()
        {
        }

        public static Stream GetImageStreamFromUrl(string url)
        {
            using (var webClient = new WebClient())
            {
                // Errors thrown by DownloadData are not caught here and reach the caller.
                var imageBytes = webClient.DownloadData(url);

                // An empty download is reported as null rather than as an empty stream, so callers
                // must check for null.
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    return new MemoryStream(imageBytes);
                }
            }
            return null;
        }

        public static byte[] GetImageByteFromUrl(string url)
        {
            using (var webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(url);

                if (imageBytes != null && imageBytes.Length > 0)
                {
                    return imageBytes;
                }
            }
            return null;
        }
    }
}
