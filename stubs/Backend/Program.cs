// Stand-in for the document archive server that the app talks to (the real one is not part of
// this repo). It answers the endpoints of shared/API.md from its data (data.json beside it, with
// the sample files in documents/) and the day's actions, in ISO-8859-1 as the real one does.
// What it writes, temp copies for download and archived uploads, goes to its working folder
// (setting WorkDir, by default bribeno-backend under the system's temp folder). State lives in
// memory: a restart begins again from data.json.
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Backend
{
    public class Program
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, PropertyNameCaseInsensitive = true };

        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// The server with its routes; settings: --urls, --Data (the data file), --WorkDir.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            WebApplication app = builder.Build();
            string dataFile = app.Configuration["Data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
            Archive archive = JsonSerializer.Deserialize<Archive>(File.ReadAllText(dataFile), Options);
            archive.Documents.ForEach(d => d.File = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "documents", d.File));
            string work = app.Configuration["WorkDir"] ?? Path.Combine(Path.GetTempPath(), "bribeno-backend");
            Directory.CreateDirectory(Path.Combine(work, "temp"));
            Directory.CreateDirectory(Path.Combine(work, "archiv"));

            app.MapPost("/app/user/get", (Body b) => Json(archive.GetUser(b)));
            app.MapPost("/app/user/login", (Body b) => Text(archive.Login(b)));
            app.MapPost("/app/user/logout", (Body b) => Text(archive.Logout(b.emuid)));
            app.MapPost("/app/user/summary", (Body b) => Json(archive.Summary(b.emuid)));
            app.MapPost("/app/doctypes", (Body b) => Json(archive.RightsOf(b)));
            app.MapPost("/app/classified/get", (Body b) => Json(archive.Rights.Where(r => r.iddocright == b.iddocright).Select(r => new { Amount = r.Fields.Count, Eingabefelder = r.Fields }).FirstOrDefault()));
            app.MapPost("/app/mappen/treeSearch", (Body b) => Json(Archive.Page(archive.TreeSearch(b.searchtext), b).Select(f => archive.FolderNode(f, true))));
            app.MapPost("/app/mappen/searchcount", (Body b) => Text(archive.TreeSearch(b.searchtext).Count()));
            app.MapPost("/app/mappen/children", (Body b) => Json(Archive.Page(archive.Children(b.idmappe), b)));
            app.MapPost("/app/mappen/childrencount", (Body b) => Text(archive.Children(b.idmappe).Count()));
            app.MapPost("/app/container/search", (Body b) => Json(archive.FindContainers(b.searchtext)));
            app.MapPost("/app/documents/searchcount", (Body b) => Text(archive.Find(b).Count));
            app.MapPost("/app/documents/search", (Body b) => Json(archive.DocumentRows(b)));
            app.MapPost("/app/documents/load", (Body b) => Text(archive.Load(b, work)));
            app.MapPost("/app/archiv", async (HttpRequest request) => Text(archive.Store(await request.ReadFormAsync(), work)));
            app.MapGet("/temp/{file}", (string file) => Results.File(Path.Combine(work, "temp", Path.GetFileName(file)), "application/octet-stream"));
            return app;
        }

        static IResult Json(object value) => Results.Bytes(Encoding.Latin1.GetBytes(JsonSerializer.Serialize(value, Options)), "application/json; charset=iso-8859-1");

        static IResult Text(object value) => Results.Text(value.ToString(), "text/plain; charset=iso-8859-1", Encoding.Latin1);
    }

    /// <summary>
    /// The fields of every request body the app sends; each call fills some of them.
    /// </summary>
    public class Body
    {
        public string emuid { get; set; }
        public string initialen { get; set; }
        public string appkey { get; set; }
        public string password { get; set; }
        public string macadress { get; set; }
        public string searchtext { get; set; }
        public string datefrom { get; set; }
        public string dateto { get; set; }
        public int idcontainer { get; set; }
        public int idmappe { get; set; }
        public int iddocright { get; set; }
        public int iddocument { get; set; }
        public int searchstart { get; set; }
        public int searchlimit { get; set; }
    }
}
