// Part of the phone's stand-in (stubs/Host): the platform services that a phone's Xamarin.Forms
// platform head gives the app, its main thread, and the phone's QR scanner.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BribeNo;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>
    /// One thread does all the work, as a phone's main thread would; nothing is measured or drawn.
    /// </summary>
    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => action();
        public Ticker CreateTicker() => new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public Color GetNamedColor(string name) => Color.Default;
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) { }
        public void QuitApplication() { }
        public void StartTimer(TimeSpan interval, Func<bool> callback) { }

        class HostTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }
    }

    /// <summary>
    /// The phone's main thread: the rest of an async handler, once what it awaits is done, runs
    /// here. Settle runs that work until no handler is busy any more or one waits for an answer.
    /// </summary>
    class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        int busy;

        public override void Post(SendOrPostCallback callback, object state) => work.Add(() => callback(state));
        public override void OperationStarted() => Interlocked.Increment(ref busy);
        public override void OperationCompleted()
        {
            // May come from another thread after the last posted work (WebClient's download): the
            // waiting main thread is woken to look again.
            Interlocked.Decrement(ref busy);
            work.Add(() => { });
        }

        public void Settle(Func<bool> answerAwaited)
        {
            while (work.TryTake(out Action next, busy > 0 && !answerAwaited() ? Timeout.Infinite : 0))
            {
                next();
            }
        }
    }

    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// The scanner "reads" the text of the file named by BRIBENO_QR_FILE; without it the scan is
    /// cancelled (null).
    /// </summary>
    public class QrScanner : IQrScanning
    {
        public Task<string> ScanAsync()
        {
            string file = Environment.GetEnvironmentVariable("BRIBENO_QR_FILE");
            return Task.FromResult(string.IsNullOrEmpty(file) ? null : File.ReadAllText(file));
        }
    }
}
