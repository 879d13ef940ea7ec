// Part of the archive server's stand-in (stubs/Backend): its data and what it computes from it.
using System.Globalization;
using System.Text.RegularExpressions;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Backend
{
    /// <summary>
    /// The archive as data.json holds it, plus the users signed in and the day's actions.
    /// </summary>
    public class Archive
    {
        readonly HashSet<string> signedIn = new HashSet<string>();

        public int Licenses { get; set; }
        public List<UserRecord> Users { get; set; }
        public List<RightRecord> Rights { get; set; }
        public List<ContainerRecord> Containers { get; set; }
        public List<Folder> Folders { get; set; }
        public List<Document> Documents { get; set; }
        public List<Workflow> Workflows { get; set; }
        public List<Dated> Dates { get; set; }
        public List<Dated> Actions { get; set; }

        /// <summary>
        /// SQL LIKE of "%text%", case-insensitive; a text under three characters matches nothing.
        /// </summary>
        static bool Like(string value, string text) =>
            text?.Length >= 3 && Regex.IsMatch(value, "^" + Regex.Escape("%" + text + "%").Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// The page of a list that searchstart and searchlimit ask for.
        /// </summary>
        public static IEnumerable<T> Page<T>(IEnumerable<T> items, Body b) => items.Skip(b.searchstart).Take(b.searchlimit);

        static DateTime Day(string yyyyMMdd) => DateTime.ParseExact(yyyyMMdd, "yyyyMMdd", CultureInfo.InvariantCulture);

        public UserRecord User(string emuid) => Users.FirstOrDefault(u => u.Emuid == emuid);

        ContainerRecord Container(int id) => Containers.FirstOrDefault(c => c.ID == id);

        /// <summary>
        /// By initials, or with none by app key; an unknown user is {}.
        /// </summary>
        public object GetUser(Body b)
        {
            UserRecord u = Users.FirstOrDefault(x => b.initialen?.Length > 0 ? x.Initialen.Equals(b.initialen, StringComparison.OrdinalIgnoreCase) : b.appkey?.Length > 0 && x.AppKey == b.appkey);
            return u == null ? new { } : new { u.Emuid, u.Initialen, u.UserFirstname, u.Username, u.WebClassified };
        }

        /// <summary>
        /// "1" for the user's password hash or own app key while a licensed place is free (or
        /// the user holds one), "-2" when all places are taken by others, else "-1".
        /// </summary>
        public string Login(Body b)
        {
            lock (this)
            {
                UserRecord u = User(b.emuid);
                bool match = u != null && (b.password == u.Password || b.appkey == u.AppKey);
                bool place = signedIn.Contains(b.emuid) || signedIn.Count < Licenses;
                if (match && place)
                {
                    signedIn.Add(b.emuid);
                    return "1";
                }
                return place ? "-1" : "-2";
            }
        }

        public string Logout(string emuid)
        {
            lock (this)
            {
                signedIn.Remove(emuid);
                return "1";
            }
        }

        public object Summary(string emuid)
        {
            lock (this)
            {
                DateTime today = DateTime.Today;
                int Count(List<Dated> list, string kind) => list.Count(d => d.User == emuid && d.Kind == kind && d.Date == today);
                List<Workflow> mine = Workflows.Where(w => w.User == emuid).ToList();
                return new
                {
                    AnzahLWFL = mine.Count(w => w.Finished == null),
                    AnzahlTermine = Count(Dates, "Termin"),
                    AnzahlWiedervorlagen = Count(Dates, "Wiedervorlage"),
                    AnzahlArchiviert = Count(Actions, "archiviert"),
                    AnzahlGesehen = Count(Actions, "gesehen"),
                    AnzahlWFLBearbeitet = mine.Count(w => w.Edited == today),
                    AnzahlWFLBeendet = mine.Count(w => w.Finished == today)
                };
            }
        }

        public object RightsOf(Body b) => Rights.Where(r => User(b.emuid)?.Rights.Contains(r.iddocright) == true).Select(r => new { r.iddocright, r.bezeichnung });

        /// <summary>
        /// The matching folders whose parent does not match too ("%%%": the top level).
        /// </summary>
        public IEnumerable<Folder> TreeSearch(string text) =>
            Folders.Where(f => Like(f.Text, text) && !Folders.Any(p => p.ID == f.Parent && Like(p.Text, text))).OrderBy(f => f.Text);

        public MapNode FolderNode(Folder f, bool deep)
        {
            ContainerRecord c = Container(f.Container);
            return new MapNode
            {
                ID = f.ID,
                text = f.Text,
                fullText = c == null ? f.Text : f.Text + " (" + c.text + ")",
                extension = "",
                ContainerID = f.Container,
                ContainerText = c?.text,
                nodes = deep ? Children(f.ID, true).ToList() : null
            };
        }

        /// <summary>
        /// A folder's sub-folders (Type 0), then its documents (Type 1); deep: with all below.
        /// </summary>
        public IEnumerable<MapNode> Children(int id, bool deep = false) =>
            Folders.Where(f => f.Parent == id).OrderBy(f => f.Text).Select(f => FolderNode(f, deep))
                .Concat(Documents.Where(d => d.Folders.Contains(id)).OrderBy(d => d.Topic)
                    .Select(d => new MapNode { ID = d.ID, text = d.Topic, fullText = d.Topic + " (" + d.Date.ToString("dd.MM.yyyy") + ")", Type = 1, extension = d.Ext }));

        public List<object> FindContainers(string text)
        {
            List<object> found = Containers.Where(c => Like(c.text, text)).OrderBy(c => c.text).Cast<object>().ToList();
            return found.Count > 0 ? found : new List<object> { new { ID = 0, text = "Kein Container gefunden", DisplayText = "Kein Container gefunden" } };
        }

        /// <summary>
        /// Documents whose topic matches, within the dates (yyyyMMdd, empty: no bound) and the
        /// container (0: any), newest first; the user's rights do not matter here.
        /// </summary>
        public List<Document> Find(Body b)
        {
            lock (this)
            {
                return Documents.Where(d => Like(d.Topic, b.searchtext) && (b.idcontainer == 0 || d.Container == b.idcontainer)
                        && (string.IsNullOrEmpty(b.datefrom) || d.Date >= Day(b.datefrom)) && (string.IsNullOrEmpty(b.dateto) || d.Date <= Day(b.dateto)))
                    .OrderByDescending(d => d.Date).ThenByDescending(d => d.ID).ToList();
            }
        }

        public IEnumerable<object> DocumentRows(Body b)
        {
            List<Document> found = Find(b);
            if (found.Count == 0)
            {
                return new[] { new { ID = 0, amount = "0", DisplayText = "Keine Suchergebnisse" } };
            }
            return Page(found, b).Select(d => new
            {
                d.ID,
                topic = d.Topic,
                fullName = d.Topic + "." + d.Ext,
                fileExt = d.Ext,
                DisplayText = d.Topic,
                DisplayContainer = string.Join(" | ", new[] { d.Topic, Container(d.Container)?.text, d.Date.ToString("dd.MM.yyyy") }.Where(part => part != null)),
                amount = found.Count.ToString()
            });
        }

        /// <summary>
        /// "NORIGHT" where the user lacks the document's right; else a copy in the temp folder,
        /// counted as seen today.
        /// </summary>
        public string Load(Body b, string work)
        {
            lock (this)
            {
                Document d = Documents.FirstOrDefault(x => x.ID == b.iddocument);
                UserRecord u = User(b.emuid);
                if (d == null || u == null)
                {
                    return "";
                }
                if (!u.Rights.Contains(d.Right))
                {
                    return "NORIGHT";
                }
                string name = Guid.NewGuid().ToString("N") + "." + d.Ext;
                File.Copy(d.File, Path.Combine(work, "temp", name));
                Actions.Add(new Dated { User = u.Emuid, Kind = "gesehen", Date = DateTime.Today });
                return "./temp/" + name;
            }
        }

        /// <summary>
        /// Stores the uploaded photos as image documents, or with topdf as one PDF of a page
        /// each, dated today, and counts the upload as archived today. "1" stored, "0" not.
        /// </summary>
        public string Store(IFormCollection form, string work)
        {
            lock (this)
            {
                UserRecord u = User(form["emuid"]);
                if (u == null || form.Files.Count == 0)
                {
                    return "0";
                }
                List<string> files = new List<string>();
                if (bool.TryParse(form["topdf"], out bool toPdf) && toPdf)
                {
                    files.Add(Path.Combine(work, "archiv", Guid.NewGuid().ToString("N") + ".pdf"));
                    using PdfDocument pdf = new PdfDocument();
                    foreach (IFormFile photo in form.Files)
                    {
                        using MemoryStream bytes = new MemoryStream();
                        photo.CopyTo(bytes);
                        bytes.Position = 0;
                        using XImage image = XImage.FromStream(bytes);
                        PdfPage page = pdf.AddPage();
                        page.Width = XUnit.FromPoint(image.PointWidth);
                        page.Height = XUnit.FromPoint(image.PointHeight);
                        using XGraphics graphics = XGraphics.FromPdfPage(page);
                        graphics.DrawImage(image, 0, 0, image.PointWidth, image.PointHeight);
                    }
                    pdf.Save(files[0]);
                }
                else
                {
                    foreach (IFormFile photo in form.Files)
                    {
                        files.Add(Path.Combine(work, "archiv", Guid.NewGuid().ToString("N") + Path.GetExtension(photo.FileName)));
                        using FileStream stored = File.Create(files[^1]);
                        photo.CopyTo(stored);
                    }
                }
                string topic = string.Join(" ", new[] { form["topic1"], form["topic2"], form["topic3"] }.Select(t => t.ToString()).Where(t => t.Length > 0));
                foreach (string file in files)
                {
                    Documents.Add(new Document
                    {
                        ID = Documents.Max(d => d.ID) + 1,
                        Topic = topic,
                        File = file,
                        Right = int.Parse(form["iddocright"]),
                        Container = int.Parse(form["idcontainer"]),
                        Folders = form["idmappen"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).Where(id => id != 0).ToList(),
                        Date = DateTime.Today,
                        User = u.Emuid
                    });
                }
                Actions.Add(new Dated { User = u.Emuid, Kind = "archiviert", Date = DateTime.Today });
                return "1";
            }
        }
    }

    public class UserRecord
    {
        public string Emuid { get; set; }
        public string Initialen { get; set; }
        public string UserFirstname { get; set; }
        public string Username { get; set; }
        public bool WebClassified { get; set; }
        public string Password { get; set; }
        public string AppKey { get; set; }
        public List<int> Rights { get; set; }
    }

    public class RightRecord
    {
        public int iddocright { get; set; }
        public string bezeichnung { get; set; }
        public List<Field> Fields { get; set; }
    }

    public class Field
    {
        public string Header { get; set; }
        public List<string> Zeilen { get; set; }
    }

    public class ContainerRecord
    {
        public int ID { get; set; }
        public string text { get; set; }
        public string street { get; set; }
        public string plz { get; set; }
        public string city { get; set; }
        public string phonenumber { get; set; }
        public string email { get; set; }
    }

    public class Folder
    {
        public int ID { get; set; }
        public string Text { get; set; }
        public int Parent { get; set; }
        public int Container { get; set; }
    }

    /// <summary>
    /// Dates in data.json are days from today (Day), so the sample data is as new on any day.
    /// </summary>
    public class Dated
    {
        public string User { get; set; }
        public string Kind { get; set; }
        public DateTime Date { get; set; }
        public int Day { get => (Date - DateTime.Today).Days; set => Date = DateTime.Today.AddDays(value); }
    }

    public class Document : Dated
    {
        public int ID { get; set; }
        public string Topic { get; set; }
        public string File { get; set; }
        public int Right { get; set; }
        public int Container { get; set; }
        public List<int> Folders { get; set; }
        public string Ext => Path.GetExtension(File).TrimStart('.');
    }

    public class Workflow
    {
        public string User { get; set; }
        public DateTime? Edited { get; set; }
        public DateTime? Finished { get; set; }
        public int? EditedDay { get => null; set => Edited = DateTime.Today.AddDays(value.Value); }
        public int? FinishedDay { get => null; set => Finished = DateTime.Today.AddDays(value.Value); }
    }

    public class MapNode
    {
        public int ID { get; set; }
        public string text { get; set; }
        public string fullText { get; set; }
        public int Type { get; set; }
        public string extension { get; set; }
        public int ContainerID { get; set; }
        public string ContainerText { get; set; }
        public List<MapNode> nodes { get; set; }
    }
}
