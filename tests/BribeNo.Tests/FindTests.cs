/*
 * Exercises the Finden page by signing Max in through AsMax and reading back the text screens the
 * phone prints, one per command. screens[i] is the page after the i-th command and begins with
 * that command echoed. Document, container and folder searches are checked for their result
 * labels, their numbered tree rows, paging in steps of 25 and the breadcrumb trail through
 * folders. Some tests put server paths into Failing so that those paths answer 500, then check
 * that the page stays open with no results. Every run in a test uses the same phone, so an opened
 * file lands in Home/phone1/Documents.
 */
using System.Text.RegularExpressions;

namespace BribeNo.Tests
{
    public class FindTests : PhoneTest
    {
        /// <summary>
        /// Counts result rows. Every numbered tree row is printed as two spaces, a number, a dot
        /// and a space at the start of a line, so labels and buttons never match.
        /// </summary>
        static int Nodes(string screen) => Regex.Matches(screen, @"^  \d+\. ", RegexOptions.Multiline).Count;

        [Fact]
        public void DocumentSearchShowsTheTotalAndPagesBy25()
        {
            // There are five commands, so screens[3] is the first page of results, screens[4] the
            // page after Weiter and screens[5] the page after Zurück.
            string[] screens = AsMax("tap findenButton", "type dokumenteEntry rechnung", "tap suchenDokumenteButton", "tap weiterButton", "tap zurueckButton");
            // The 31 hits split as 25 on the first page and 31 − 25 = 6 on the second. Zurück is
            // disabled on the first page and Weiter on the last.
            Assert.Contains("dokErgebnisLabel: 31 Suchergebnisse", screens[3]);
            Assert.Equal(25, Nodes(screens[3]));
            Assert.Contains("[Zurück] (disabled) zurueckButton", screens[3]);
            Assert.Contains("dokErgebnisLabel: 31 Suchergebnisse", screens[4]);
            Assert.Equal(6, Nodes(screens[4]));
            Assert.Contains("[Weiter] (disabled) weiterButton", screens[4]);
            // Skip(1) drops the echoed command line, so going forward and back again must print
            // exactly the same first page.
            Assert.Equal(screens[3].Split('\n').Skip(1), screens[5].Split('\n').Skip(1));
        }

        [Fact]
        public void DocumentSearchFindsExactlyTheMatchingTopics()
        {
            string[] screens = AsMax("tap findenButton", "type dokumenteEntry Stadtwerke", "tap suchenDokumenteButton", "type dokumenteEntry ab", "tap suchenDokumenteButton");
            // Only the numbered tree rows are kept, and all ten hits for "Stadtwerke" must carry
            // the same subject.
            string[] rows = screens[3].Split('\n').Where(l => Regex.IsMatch(l, @"^  \d+\. ")).ToArray();
            Assert.Equal(10, rows.Length);
            Assert.All(rows, row => Assert.Contains("Rechnung Stadtwerke Köln", row));
            // The trailing space before the newline pins the label to end there, so no count may
            // follow it. With nothing found, the document tree is not printed at all.
            Assert.Contains("dokErgebnisLabel: Keine Suchergebnisse \n", screens[5]);
            Assert.DoesNotContain("docTreeView", screens[5]);
        }

        [Fact]
        public void DateSwitchNarrowsTheSearchToTheChosenDays()
        {
            // The start date is seven days before today, in the dd.MM.yyyy form that the date
            // command takes. The 4 expected hits are the Rechnung documents within those days.
            string from = DateTime.Today.AddDays(-7).ToString("dd.MM.yyyy");
            string[] screens = AsMax("tap findenButton", "type dokumenteEntry Rechnung", "toggle dateSwitch", "date vonDatePicker " + from, "tap suchenDokumenteButton");
            Assert.Contains("dokErgebnisLabel: 4 Suchergebnisse", screens[5]);
        }

        [Fact]
        public void ChosenContainerNarrowsTheSearchUntilItsLabelIsTapped()
        {
            // The container is chosen on the Container tab. screens[5] is the Dokumente tab
            // showing that choice, [7] the narrowed search, [8] the page after tapping the label
            // and [9] the repeated search.
            string[] screens = AsMax("tap findenButton", "tap containerButton", "type containerSearchbar Stadtwerke", "tap containerListView 1", "tap dokumenteButton",
                "type dokumenteEntry Rechnung", "tap suchenDokumenteButton", "tap selectedContainerLabel", "tap suchenDokumenteButton");
            Assert.Contains("selectedContainerLabel: x   Stadtwerke Köln", screens[5]);
            // With Stadtwerke Köln chosen, the search gives 10 hits. After the label clears the
            // choice, the same search is back at 31, the count of the unfiltered search in the
            // first test.
            Assert.Contains("dokErgebnisLabel: 10 Suchergebnisse", screens[7]);
            Assert.DoesNotContain("selectedContainerLabel: x", screens[8]);
            Assert.Contains("dokErgebnisLabel: 31 Suchergebnisse", screens[9]);
        }

        [Fact]
        public void FoundPdfOpensInTheViewerAndBackDeletesTheCopy()
        {
            // The phone's home is Home/phone1, set by the single AnotherPhone call in the
            // constructor. The viewer opens a copy named temp.pdf in that home's Documents folder.
            string copy = Path.Combine(Home, "phone1", "Documents", "temp.pdf");
            string[] screens = AsMax("tap findenButton", "type dokumenteEntry Vertrag Miete", "tap suchenDokumenteButton", "tap docTreeView 1");
            Assert.Contains("== Vertrag Miete Büro.pdf ==\nfileViewer: file " + copy + " IsPdf=True", screens[4]);
            // The copy's bytes must equal the bundled sample rechnung.pdf byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "documents", "rechnung.pdf")), File.ReadAllBytes(copy));

            // This second run gives no QR code. The same phone signs in with its stored key and
            // starts on its Start page, so there is no tap on weiterButton. The final back leaves
            // the viewer, after which the copy must be gone.
            Run(null, "tap findenButton", "type dokumenteEntry Vertrag Miete", "tap suchenDokumenteButton", "tap docTreeView 1", "back");
            Assert.False(File.Exists(copy));
        }

        [Fact]
        public void FoundImageShowsAsImageAndAForbiddenOneIsRefused()
        {
            // screens[4] is the opened photo, and screens[8] is the attempt to open Personalakte
            // Krüger after a new search.
            string[] screens = AsMax("tap findenButton", "type dokumenteEntry Baustelle", "tap suchenDokumenteButton", "tap docTreeView 1", "back",
                "type dokumenteEntry Personalakte", "tap suchenDokumenteButton", "tap docTreeView 1");
            Assert.Contains("== Foto Baustelle März.jpg ==\nimage: image " + Path.Combine(Home, "phone1", "Documents", "temp.jpg"), screens[4]);
            Assert.Contains("ALERT Kein Zugriff: Sie haben kein Recht, das Dokument Personalakte Krüger zu öffnen", screens[8]);
            // Run(null)[0] is the next Start page of the same phone. Max's day starts with 2
            // viewed documents, the photo makes 3, and the refused document adds none.
            Assert.Contains("Sie haben heute bereits 3 Dokumente angesehen.", Run(null)[0]);
        }

        [Fact]
        public void ContainerSearchListsMatchesAndATapShowsOrClearsTheChoice()
        {
            // The lower-case "mül" must still match both Müllabfuhr Schulze and Müller GmbH.
            // Tapping row 2 once shows that container's details, and tapping it again hides them.
            string[] screens = AsMax("tap findenButton", "tap containerButton", "type containerSearchbar xyz", "type containerSearchbar mül", "tap containerListView 2", "tap containerListView 2");
            Assert.Contains("containerErgebnisLabel: Kein Container gefunden", screens[3]);
            Assert.Contains("containerErgebnisLabel: 2 Suchergebnisse\ncontainerListView: \n  1. Müllabfuhr Schulze\n  2. Müller GmbH\n", screens[4]);
            Assert.Contains("containerInfoLabel: Name:\n\nMüller GmbH\n\nAdresse\n\nHauptstraße 12\n\n10115 Berlin\n\nTelefonnummer\n\n030 1234567\n\nE-Mail\n\ninfo@mueller-gmbh.de", screens[5]);
            Assert.DoesNotContain("containerInfoLabel", screens[6]);
        }

        [Fact]
        public void FolderSearchPagesBy25()
        {
            // After five commands, screens[4] holds the first page and screens[5] the second.
            string[] screens = AsMax("tap findenButton", "tap mappenButton", "type mappenEntry akte", "tap suchenMappenButton", "tap weiterButton");
            Assert.Contains("mappenErgebnisLabel: 30 Suchergebnisse", screens[4]);
            Assert.Equal(25, Nodes(screens[4]));
            // Row numbers start at 1 again on every page, so Kundenakte 26 is printed as row 1,
            // and 30 − 25 = 5 rows remain.
            Assert.Contains("  1.   Kundenakte 26\n", screens[5]);
            Assert.Equal(5, Nodes(screens[5]));
        }

        [Fact]
        public void FolderTreeLeadsDownByTapsAndBackByBreadcrumbs()
        {
            // A toggle only opens or closes a row in place, marked + when closed and - when open.
            // A tap on a folder row makes it the current level with breadcrumb buttons, and a tap
            // on a document opens it.
            string[] screens = AsMax("tap findenButton", "tap mappenButton", "type mappenEntry projekt", "tap suchenMappenButton", "toggle mappenTreeView 1", "toggle mappenTreeView 2",
                "tap mappenTreeView 3", "tap mappenTreeView 2", "back", "tap Projekte", "tap hauptEbeneButton");
            Assert.Contains("mappenErgebnisLabel: 1 Suchergebnisse\nmappenTreeView: \n  1. + Projekte\n", screens[4]);
            Assert.Contains("  1. - Projekte\n  2.   - Projekt Neubau\n  3.     + Bauabschnitt 1\n  4.     + Bauabschnitt 2\n  5.       (pdf) Vertrag Miete Büro", screens[6]);
            // After tapping Bauabschnitt 1, the trail shows every level down to it and disables
            // the current one. Its 2 entries are listed flat.
            Assert.Contains("[Hauptebene] hauptEbeneButton\n[Projekte]\n[Projekt Neubau]\n[Bauabschnitt 1] (disabled)\nmappenErgebnisLabel: 2 Suchergebnisse\nmappenTreeView: \n  1.   (jpg) Foto Baustelle März", screens[7]);
            // screens[8] is Lageplan Neubau, opened as an image from row 2. The back then returns
            // to that level, and the Projekte breadcrumb, tapped by its label, jumps two levels
            // up.
            Assert.Contains("== Lageplan Neubau ==\nimage: image ", screens[8]);
            Assert.Contains("[Projekte] (disabled)\nmappenErgebnisLabel: 1 Suchergebnisse\nmappenTreeView: \n  1.   Projekt Neubau\n", screens[10]);
            // hauptEbeneButton leads to the top level with its 3 folders. Requests then shows that
            // none of this browsing sent a DELETE to the server.
            Assert.Contains("[Hauptebene] (disabled) hauptEbeneButton\nmappenErgebnisLabel: 3 Suchergebnisse\nmappenTreeView: \n  1. + Kunden\n  2. + Projekte\n  3. + Verwaltung\n", screens[11]);
            Assert.DoesNotContain(Requests, request => request.StartsWith("DELETE"));
        }

        [Fact]
        public void FolderTappedAfterABreadcrumbPagesItsOwnChildren()
        {
            // The first tap opens a child of Verwaltung, and the breadcrumb returns to Verwaltung.
            // The second tap opens its first child, so Weiter must page through that folder's 28
            // children rather than the earlier folder's.
            string[] screens = AsMax("tap findenButton", "tap mappenButton", "type mappenEntry Verwaltung", "tap suchenMappenButton", "toggle mappenTreeView 1", "tap mappenTreeView 2",
                "tap Verwaltung", "tap mappenTreeView 1", "tap weiterButton");
            Assert.Contains("mappenErgebnisLabel: 28 Suchergebnisse\nmappenTreeView: \n  1.   Mitarbeiter 01\n", screens[8]);
            Assert.StartsWith("tap weiterButton\n== Finden ==", screens[9]);
            Assert.Contains("mappenTreeView: \n  1.   Mitarbeiter 26\n", screens[9]);
            // The second page starts again at row 1 with Mitarbeiter 26 and holds 28 − 25 = 3
            // rows. The page title right after the echoed command shows that no alert came first.
            Assert.Equal(3, Nodes(screens[9]));
        }

        [Fact]
        public void SearchesFindNothingWhereTheServerAnswersAnError()
        {
            // The middleware answers 500 with no body for these two paths: the document count and
            // the folder tree search.
            Failing.UnionWith(new[] { "/app/documents/searchcount", "/app/mappen/treeSearch" });
            string[] screens = AsMax("tap findenButton", "type dokumenteEntry Rechnung", "tap suchenDokumenteButton", "tap mappenButton", "type mappenEntry akte", "tap suchenMappenButton");
            // The page title follows straight after the echoed command, so no alert was shown, and
            // the label only reports that nothing was found.
            Assert.StartsWith("tap suchenDokumenteButton\n== Finden ==", screens[3]);
            Assert.Contains("dokErgebnisLabel: Keine Suchergebnisse", screens[3]);
            Assert.StartsWith("tap suchenMappenButton\n== Finden ==", screens[6]);
            Assert.Contains("mappenErgebnisLabel: Keine Suchergebnisse", screens[6]);

            // Failing stays filled across the runs of one test, so it is emptied before each new
            // failing path.
            Failing.Clear();
            Failing.Add("/app/mappen/searchcount");
            Assert.StartsWith("tap suchenMappenButton\n== Finden ==", AsMax("tap findenButton", "tap mappenButton", "type mappenEntry akte", "tap suchenMappenButton")[4]);

            // Opening a folder must fail in the same quiet way whether its child count or its list
            // of children cannot be loaded.
            foreach (string failing in new[] { "/app/mappen/childrencount", "/app/mappen/children" })
            {
                Failing.Clear();
                Failing.Add(failing);
                string tapped = AsMax("tap findenButton", "tap mappenButton", "type mappenEntry projekt", "tap suchenMappenButton", "tap mappenTreeView 1")[5];
                Assert.StartsWith("tap mappenTreeView 1\n== Finden ==", tapped);
                Assert.Contains("mappenErgebnisLabel: Keine Suchergebnisse", tapped);
            }
        }
    }
}
