using System.Threading.Tasks;

namespace BribeNo
{
    // Services of the phone the app runs on, registered by its platform head in the
    // DependencyService.

    /// <summary>
    /// Scans a QR code with the camera; null when the scan was cancelled.
    /// </summary>
    public interface IQrScanning
    {
        Task<string> ScanAsync();
    }

    public interface IOpenStorage
    {
        void OpenStorage();
    }

    public interface IExternalStoragePath
    {
        string GetExternalStoragePath();
    }
}
