// Stand-in for Xam.Plugin.Media, the phone's camera and photo gallery, which no registry reachable
// here serves. Both give back the picture file that the person chose on the phone, once; with none
// chosen they give nothing, as when the person cancels.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }

    public class Media
    {
        /// <summary>The picture the camera or the gallery gives next.</summary>
        public string NextPhoto { get; set; }

        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(TakeNextPhoto());

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(TakeNextPhoto());

        MediaFile TakeNextPhoto()
        {
            var path = NextPhoto;
            NextPhoto = null;
            return path == null ? null : new MediaFile(path);
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small
    }

    public class PickMediaOptions
    {
        public int? MaxWidthHeight { get; set; }
        public int CompressionQuality { get; set; } = 100;
        public PhotoSize PhotoSize { get; set; }
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile : System.IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStreamWithImageRotatedForExternalStorage() => File.OpenRead(Path);

        /// <summary>Each stream is opened for its caller, who closes it, so the file holds nothing open.</summary>
        public void Dispose()
        {
        }
    }
}
