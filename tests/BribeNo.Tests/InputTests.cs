/*
 * Drives the Eingang page, where pictures from the folder named by Camera are scanned, a right and
 * its topic fields are chosen, a container or folder is assigned, and the pictures are archived.
 * Most runs go through AsMax for Max. The runs for Erika, who types a single topic, call Run with
 * her QR code and tap weiterButton themselves, so their screens[0] is the instructions page.
 * Archived items are looked up again on the Finden page and counted on the Start page.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace BribeNo.Tests
{
    public class InputTests : PhoneTest
    {
        [Fact]
        public void FotoScanShowsTheCamerasPictures()
        {
            // screens[2] follows the first Foto-Scan and screens[3] the second.
            string[] screens = AsMax("tap eingangButton", "tap Foto-Scan", "tap Foto-Scan");
            string album = Path.Combine(Home, "phone1", "Pictures", "TellaNia");
            // The two sample pictures are shown from the TellaNia album inside the phone's
            // Pictures folder, and a second scan must end with the same two.
            string pictures = "image " + Path.Combine(album, "seite1.jpg") + "\nimage " + Path.Combine(album, "seite2.jpg") + "\n";
            Assert.EndsWith(pictures, screens[2]);
            Assert.EndsWith(pictures, screens[3]);
        }

        [Fact]
        public void CameraErrorIsShownOnceAndEndsTheScan()
        {
            // Pointing Camera at a folder that is never created makes the scan fail.
            Camera = Path.Combine(Home, "no-camera");
            string[] screens = AsMax("tap eingangButton", "tap Foto-Scan");
            Assert.StartsWith("tap Foto-Scan\nALERT Error: ", screens[2]);
            // The error alert appears only once, and with no pictures Archivieren stays disabled.
            Assert.Single(Regex.Matches(screens[2], "ALERT"));
            Assert.Contains("[Archivieren] (disabled) archivierenButton", screens[2]);
        }

        [Fact]
        public void ClassifiedRightsShowTheirFieldsAndARightWithoutFieldsTheSimpleTopic()
        {
            // Right 3 has three topic fields with preset values, and right 1 has none.
            string[] screens = AsMax("tap eingangButton", "pick rechtPicker 3", "tap thirdTopicButton", "pick thirdTopicPicker 2", "pick rechtPicker 1");
            // Before a right is picked, the picker shows its placeholder and no topic entry is
            // printed yet.
            Assert.Contains("rechtPicker: (Recht auswählen)  1. Allgemein  2. Rechnungen  3. Verträge\n", screens[1]);
            Assert.DoesNotContain("simpleTopicEntry", screens[1]);
            Assert.Contains("firstTopicLabel: Vertragsart\nfirstTopicEntry: \"Miete\"", screens[2]);
            Assert.Contains("secondTopicLabel: Partner\nsecondTopicEntry: \"Müller GmbH\"", screens[2]);
            Assert.Contains("thirdTopicLabel: Status\nthirdTopicEntry: \"aktiv\"", screens[2]);
            // thirdTopicButton opens a picker of the third field's allowed values, and picking 2
            // replaces aktiv with gekündigt.
            Assert.StartsWith("tap thirdTopicButton\nthirdTopicPicker opened: 1. aktiv  2. gekündigt\n", screens[3]);
            Assert.Contains("thirdTopicEntry: \"gekündigt\"", screens[4]);
            // Switching to Allgemein removes the classified fields and brings back a single empty
            // topic entry with its placeholder.
            Assert.Contains("simpleTopicEntry: \"\" (Topic eingeben)", screens[5]);
            Assert.DoesNotContain("firstTopicLabel", screens[5]);
        }

        [Fact]
        public void EingangOpensAndTakesAFreeTopicWhereTheServerAnswersAnError()
        {
            // With the document types request failing, the Eingang page must still open without an
            // alert.
            Failing.Add("/app/doctypes");
            Assert.StartsWith("tap eingangButton\n== Eingang ==", AsMax("tap eingangButton")[1]);

            Failing.Clear();
            // When the fields of a right cannot be loaded, picking that right falls back to the
            // single free topic entry.
            Failing.Add("/app/classified/get");
            string picked = AsMax("tap eingangButton", "pick rechtPicker 2")[2];
            Assert.StartsWith("pick rechtPicker 2\n== Eingang ==", picked);
            Assert.Contains("simpleTopicEntry: \"\" (Topic eingeben)", picked);
        }

        [Fact]
        public void UnclassifiedUserTypesOneTopic()
        {
            // Run's own indexes apply here: [2] follows tap eingangButton and [3] follows the
            // pick.
            string[] screens = Run(Qr("key-erika-0002"), "tap weiterButton", "tap eingangButton", "pick rechtPicker 2");
            // Erika's picker offers Personal as its third right, and the free topic entry is shown
            // even before any right is picked.
            Assert.Contains("rechtPicker: (Recht auswählen)  1. Allgemein  2. Rechnungen  3. Personal\nsimpleTopicEntry: \"\" (Topic eingeben)", screens[2]);
            Assert.Contains("simpleTopicEntry: \"\" (Topic eingeben)", screens[3]);
            Assert.DoesNotContain("firstTopicLabel", screens[3]);
        }

        [Fact]
        public void ChosenContainerShowsInTheSearchBar()
        {
            // Typing part of a name lists the matching containers, and tapping row 2 writes its
            // full name into the search bar.
            string[] screens = AsMax("tap eingangButton", "type containerSearchbar Mül", "tap containerListView 2");
            Assert.Contains("containerListView: \n  1. Müllabfuhr Schulze\n  2. Müller GmbH\n", screens[2]);
            Assert.Contains("containerSearchbar: \"Müller GmbH\"\nmappeSearchbar", screens[3]);
        }

        [Fact]
        public void FolderIsChosenOnFindPageAndOffersItsContainer()
        {
            // Typing into the folder bar switches to Finden with only the Mappen tab enabled and
            // the text carried over. Each folder row names its container in parentheses.
            string[] screens = AsMax("tap eingangButton", "type mappeSearchbar Kunde Stadt", "tap mappenTreeView 1", "yes");
            Assert.Contains("== Finden ==\n[Dokumente] (disabled) dokumenteButton\n[Container] (disabled) containerButton\n[Mappen] mappenButton\nmappenEntry: \"Kunde Stadt\"", screens[2]);
            Assert.Contains("  1. + Kunde Stadtwerke Köln (Stadtwerke Köln)", screens[2]);
            // Tapping the folder fills the folder bar before the question is answered, and the yes
            // then fills the container bar too.
            Assert.StartsWith("tap mappenTreeView 1\nALERT Mappe mit Container zuweisen?", screens[3]);
            Assert.Contains("mappeSearchbar: \"Kunde Stadtwerke Köln\"", screens[3]);
            Assert.Contains("containerSearchbar: \"Stadtwerke Köln\"", screens[4]);
        }

        [Fact]
        public void ArchivedImagesAreFoundUnderTheirTopicAndCounted()
        {
            // There are twelve commands after Erika's QR sign-in. screens[4] is the page after
            // picking a right, and screens[5] the page after typing the topic.
            string[] screens = Run(Qr("key-erika-0002"), "tap weiterButton", "tap eingangButton", "tap Foto-Scan", "pick rechtPicker 1", "type simpleTopicEntry Lieferschein Weber",
                "type containerSearchbar Weber", "tap containerListView 1", "tap archivierenButton", "back", "tap findenButton", "type dokumenteEntry Lieferschein", "tap suchenDokumenteButton");
            // Archivieren stays disabled until the topic is typed, even though a right is already
            // picked.
            Assert.Contains("[Archivieren] (disabled) archivierenButton", screens[4]);
            Assert.Contains("[Archivieren] archivierenButton", screens[5]);
            // After archiving, the form is reset and no album picture is shown any more. The back
            // then returns to the Start page, whose archive count goes from none to 1.
            Assert.StartsWith("tap archivierenButton\nALERT SUCCESS: seite1.jpg wurde als Bild archiviert", screens[8]);
            Assert.Contains("rechtPicker: (Recht auswählen)", screens[8]);
            Assert.Contains("simpleTopicEntry: \"\"", screens[8]);
            Assert.DoesNotContain("TellaNia", screens[8]);
            Assert.Contains("Sie haben heute schon 1 Dokumente archiviert.", screens[9]);
            // The search lists 2 hits for this one archive tap, each row showing the topic, the
            // container and today's date.
            Assert.Contains("dokErgebnisLabel: 2 Suchergebnisse", screens[12]);
            Assert.Contains("  1.   (jpg) Lieferschein Weber | Autohaus Weber | " + DateTime.Today.ToString("dd.MM.yyyy"), screens[12]);
        }

        [Fact]
        public void ArchivedPdfHasAPageAPhotoAndKeptInputStays()
        {
            // Max picks Rechnungen, turns on the PDF switch and asks to keep his input before
            // archiving.
            string[] screens = AsMax("tap eingangButton", "tap Foto-Scan", "pick rechtPicker 2", "toggle pdfSwitch", "toggle eingabeBehaltenSwitch", "tap archivierenButton",
                "back", "tap findenButton", "type dokumenteEntry Stadtwerke Köln 2026", "tap suchenDokumenteButton", "tap docTreeView 1");
            Assert.StartsWith("tap archivierenButton\nALERT SUCCESS: seite1.jpg wurde als PDF archiviert", screens[6]);
            // The topic field keeps its preset value, while the keep-input switch itself is reset
            // to off.
            Assert.Contains("firstTopicEntry: \"Stadtwerke Köln\"", screens[6]);
            Assert.Contains("eingabeBehaltenSwitch: off", screens[6]);
            // Max's day starts with 1 archived document, so one PDF made from two pictures raises
            // the count to 2.
            Assert.Contains("Sie haben heute schon 2 Dokumente archiviert.", screens[7]);
            Assert.Contains("dokErgebnisLabel: 1 Suchergebnisse", screens[10]);
            Assert.Contains("IsPdf=True", screens[11]);
            // Latin1 maps each byte to exactly one character, so the PDF's raw bytes can be
            // searched with a regex.
            string pdf = Encoding.Latin1.GetString(File.ReadAllBytes(Path.Combine(Home, "phone1", "Documents", "temp.pdf")));
            // The lookahead leaves out the /Pages tree node, so only page objects count: one per
            // sample picture, 2 in all.
            Assert.Equal(2, Regex.Matches(pdf, @"/Type\s*/Page\b(?!s)").Count);
        }
    }
}
