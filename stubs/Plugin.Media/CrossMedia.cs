// Stand-in for the camera of Xam.Plugin.Media (not served). TakePhotoAsync "shoots" the pictures
// of the folder named by BRIBENO_CAMERA_DIR in name order, one a call, each copied into the
// pictures folder under options.Directory; after the last it answers null (the camera closed)
// and the next scan starts again at the first.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Camera Current { get; } = new Camera();
    }

    public class Camera
    {
        int next;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            string folder = Environment.GetEnvironmentVariable("BRIBENO_CAMERA_DIR");
            string[] pictures = string.IsNullOrEmpty(folder) ? new string[0] : Directory.GetFiles(folder).OrderBy(p => p, StringComparer.Ordinal).ToArray();
            if (next >= pictures.Length)
            {
                next = 0;
                return Task.FromResult<MediaFile>(null);
            }
            string album = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.Create), options.Directory);
            Directory.CreateDirectory(album);
            string photo = Path.Combine(album, Path.GetFileName(pictures[next]));
            File.Copy(pictures[next++], photo, true);
            return Task.FromResult(new MediaFile { Path = photo });
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum CameraDevice
    {
        Rear,
        Front
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public CameraDevice DefaultCamera { get; set; }
        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile
    {
        public string Path { get; set; }
    }
}
