using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;

namespace BribeNo.Tests
{
    /// <summary>
    /// Each test gets the server stand-in on a free loopback port with a fresh copy of its data,
    /// and a phone (the host program, as users start it) with an empty home folder.
    /// </summary>
    [Collection("app")]
    public abstract class PhoneTest : IDisposable
    {
        protected readonly string Home = Directory.CreateTempSubdirectory("bribeno-test").FullName;
        protected readonly WebApplication Server;
        protected readonly string Link;
        /// <summary>
        /// Each request the server got, as "METHOD /path"; a path in Failing answers 500 with no body.
        /// </summary>
        protected readonly List<string> Requests = new List<string>();
        protected readonly HashSet<string> Failing = new HashSet<string>();
        protected string Camera = Path.Combine(AppContext.BaseDirectory, "samples");
        readonly HttpClient http = new HttpClient();
        string phoneHome;
        int phones;

        protected PhoneTest()
        {
            Server = Backend.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--WorkDir", Path.Combine(Home, "server") });
            Server.Use(async (context, next) =>
            {
                lock (Requests)
                {
                    Requests.Add(context.Request.Method + " " + context.Request.Path);
                }
                if (Failing.Contains(context.Request.Path))
                {
                    context.Response.StatusCode = 500;
                    return;
                }
                await next();
            });
            Server.StartAsync().Wait();
            Link = Server.Urls.First();
            AnotherPhone();
        }

        /// <summary>
        /// The next runs are on a phone that has not been used yet.
        /// </summary>
        protected void AnotherPhone() => phoneHome = Directory.CreateDirectory(Path.Combine(Home, "phone" + ++phones)).FullName;

        public void Dispose()
        {
            Server.StopAsync().Wait();
            Directory.Delete(Home, true);
        }

        /// <summary>
        /// Starts the phone, types the commands, quits; [0] is the first screen, [i] the screen
        /// after command i.
        /// </summary>
        protected string[] Run(string qrCode, params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            foreach (string variable in new[] { "XDG_DATA_HOME", "XDG_CONFIG_HOME", "BRIBENO_QR_FILE" })
            {
                start.Environment.Remove(variable);
            }
            start.Environment["HOME"] = phoneHome;
            start.Environment["BRIBENO_CAMERA_DIR"] = Camera;
            if (qrCode != null)
            {
                File.WriteAllText(Path.Combine(Home, "qr.txt"), qrCode);
                start.Environment["BRIBENO_QR_FILE"] = Path.Combine(Home, "qr.txt");
            }
            using Process phone = Process.Start(start);
            phone.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            phone.StandardInput.Close();
            Task<string> output = phone.StandardOutput.ReadToEndAsync();
            bool quit = phone.WaitForExit(60000);
            if (!quit)
            {
                phone.Kill();
            }
            Assert.True(quit, "the phone did not take all the commands");
            string[] screens = output.Result.Split("\n> ");
            Assert.Equal(commands.Length + 2, screens.Length);
            return screens;
        }

        /// <summary>
        /// Signs Max in by QR code, then runs the commands on his start page.
        /// </summary>
        protected string[] AsMax(params string[] commands) => Run(Qr("key-max-0001"), new[] { "tap weiterButton" }.Concat(commands).ToArray()).Skip(1).ToArray();

        protected string Qr(string appKey) => "{\"AppKey\": \"" + appKey + "\", \"AppLink\": \"" + Link + "\"}";

        protected string Post(string path, string json)
        {
            HttpResponseMessage answer = http.PostAsync(Link + path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            return Encoding.Latin1.GetString(answer.Content.ReadAsByteArrayAsync().Result);
        }

        protected static string Hash(string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password))).ToLowerInvariant();
    }
}
