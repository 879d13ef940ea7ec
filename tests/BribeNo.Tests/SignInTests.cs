/*
 * Covers signing in: the instructions page on a first start, QR codes read from the file named in
 * BRIBENO_QR_FILE, the stored key used on later starts, and the login page with initials and
 * password. It also covers the server's limit on signed-in users, which some tests fill directly
 * through Post. The Start page is checked for its daily counts, whose sentences change wording
 * when a count is zero.
 */
namespace BribeNo.Tests
{
    public class SignInTests : PhoneTest
    {
        [Fact]
        public void FirstStartShowsTheInstructionsAndACancelledScanChangesNothing()
        {
            // Without a QR code the variable stays unset, so tapping Weiter scans nothing and
            // stays on the instructions without an alert.
            string[] screens = Run(null, "tap weiterButton");
            Assert.StartsWith("== Anleitung ==", screens[0]);
            Assert.Contains("[Weiter] weiterButton", screens[0]);
            Assert.DoesNotContain("ALERT", screens[1]);
            Assert.Contains("== Anleitung ==", screens[1]);
        }

        [Fact]
        public void QrSignInOpensTheStartPageWithTheLoginPageBehindIt()
        {
            // The back leaves the Start page for the login page, whose initials field already
            // holds Max's full name.
            string[] screens = Run(Qr("key-max-0001"), "tap weiterButton", "back");
            Assert.StartsWith("tap weiterButton\n== Start ==\nuserInfoLabel: Willkommen Max Müller\nHeute ist der " + DateTime.Now.ToString("dd.MM.yyyy"), screens[1]);
            Assert.Contains("== TellaNia ==", screens[2]);
            Assert.Contains("userInitialen: \"Max Müller\"", screens[2]);
        }

        [Fact]
        public void QrCodesOfUnknownKeysAndOtherTextsAreRefused()
        {
            // A QR code with an unknown key is refused. Text that is not one of the app's QR codes
            // is refused with the text itself shown in the alert.
            Assert.Contains("ALERT Fehlermeldung!: Benutzer nicht gefunden!", Run(Qr("key-nobody"), "tap weiterButton")[1]);
            // This run uses the same phone as the one before, and its first screen is expected to
            // carry the not-found alert before any command.
            string[] screens = Run("kein QR-Code der App", "tap weiterButton");
            Assert.StartsWith("ALERT Fehlermeldung!: Benutzer nicht gefunden!", screens[0]);
            Assert.Contains("ALERT QR: kein QR-Code der App", screens[1]);
            Assert.Contains("== Anleitung ==", screens[1]);
        }

        [Fact]
        public void TheNextStartSignsInWithTheStoredKey()
        {
            // Nothing is asserted on the first run. It only signs Max in on this phone, so the
            // second start, with no QR code, goes straight to Start.
            Run(Qr("key-max-0001"), "tap weiterButton");
            string[] screens = Run(null, "back");
            Assert.StartsWith("== Start ==\nuserInfoLabel: Willkommen Max Müller", screens[0]);
            Assert.Contains("== TellaNia ==", screens[1]);
        }

        [Fact]
        public void LoginPageSignsInByInitialsAndPassword()
        {
            // The AsMax screens are: [2] after typing the initials, [3] after the wrong password,
            // [4] its refusal and [6] the sign-in with the right password.
            string[] screens = AsMax("back", "type userInitialen EK", "type password falsch", "tap anmeldenButton",
                "type password passwort", "tap anmeldenButton");
            // The typed initials EK are shown as the full name Erika Krüger, and Anmelden stays
            // disabled until a password is typed.
            Assert.Contains("userInitialen: \"Erika Krüger\"", screens[2]);
            Assert.Contains("[Anmelden] (disabled) anmeldenButton", screens[2]);
            Assert.Contains("[Anmelden] anmeldenButton", screens[3]);
            Assert.Contains("ALERT Fehlermeldung!: Die angegebenen Daten passen nicht Zusammen", screens[4]);
            // A failed sign-in clears the password field.
            Assert.Contains("password: \"\"", screens[4]);
            Assert.Contains("== Start ==\nuserInfoLabel: Willkommen Erika Krüger", screens[6]);
        }

        [Fact]
        public void UnknownInitialsAreNotFoundOnAnmelden()
        {
            // Unknown initials stay as typed and fail only when Anmelden is tapped.
            string[] screens = AsMax("back", "type userInitialen XY", "type password egal", "tap anmeldenButton");
            Assert.Contains("userInitialen: \"XY\"", screens[2]);
            Assert.Contains("ALERT Fehlermeldung!: Benutzer nicht gefunden!", screens[4]);
        }

        [Fact]
        public void SigningInAsAnotherUserSignsThePreviousOneOut()
        {
            // Hash sends the password as the lowercase hex SHA-256 of its UTF-8 bytes, and "1" is
            // the answer expected for an accepted sign-in.
            AsMax("back", "type userInitialen EK", "type password passwort", "tap anmeldenButton");
            // Two places: Erika holds one, Max's is free again.
            Assert.Equal("1", Post("/app/user/login", "{\"emuid\": \"3\", \"password\": \"" + Hash("jonas1") + "\"}"));
        }

        [Fact]
        public void LoginPageQrCodeButtonSignsIn()
        {
            // The login page's QR button reads the same QR file again and signs Max in.
            string[] screens = AsMax("back", "tap qrScannenButton");
            Assert.Contains("== Start ==\nuserInfoLabel: Willkommen Max Müller", screens[2]);
        }

        [Fact]
        public void SignInIsRefusedWhileAllLicensedPlacesAreTaken()
        {
            // Two sign-ins go straight to the server, one by password and one by app key, before
            // the phone starts.
            Assert.Equal("1", Post("/app/user/login", "{\"emuid\": \"2\", \"password\": \"" + Hash("passwort") + "\"}"));
            Assert.Equal("1", Post("/app/user/login", "{\"emuid\": \"3\", \"appkey\": \"key-jonas-0003\"}"));
            Assert.Contains("Maximale Anzahl von Anmeldungen erreicht!", Run(Qr("key-max-0001"), "tap weiterButton")[1]);

            // Once user 3 is signed out, a start with no QR code reaches the Start page.
            Post("/app/user/logout", "{\"emuid\": \"3\"}");
            Assert.StartsWith("== Start ==", Run(null)[0]);
        }

        [Fact]
        public void StartPageTellsTheDaysCountsInTheirWordings()
        {
            // Max's day has a non-zero count behind every sentence.
            string[] max = AsMax();
            Assert.Contains("Für Sie liegen 3 Workflows vor.", max[0]);
            Assert.Contains("Sie haben heute 2 Termine.", max[0]);
            Assert.Contains("Es stehen heute 1 Wiedervorlagen an.", max[0]);
            Assert.Contains("Sie haben heute schon 1 Dokumente archiviert.", max[0]);
            Assert.Contains("Sie haben heute bereits 2 Dokumente angesehen.", max[0]);
            Assert.Contains("Sie haben heute schon 2 Workflows bearbeitet, davon 1 beendet.", max[0]);

            // Erika runs on a fresh phone folder, phone2, so Max's stored key is not used.
            AnotherPhone();
            string[] erika = Run(Qr("key-erika-0002"), "tap weiterButton", "tap findenButton", "back", "tap eingangButton");
            // With a count of zero, each sentence uses Keine, keine or noch keine instead of a
            // number.
            foreach (string sentence in new[] { "Für Sie liegen Keine Workflows vor", "Sie haben heute Keine Termine.", "Es stehen heute keine Wiedervorlagen an.",
                "Sie haben heute noch keine Dokumente archiviert", "Sie haben heute noch keine Dokumente angesehen.", "Sie haben heute noch keine Workflows bearbeitet" })
            {
                Assert.Contains(sentence, erika[1]);
            }
            // The Start page also leads to Finden and, after a back, to Eingang.
            Assert.Contains("== Finden ==", erika[2]);
            Assert.Contains("== Eingang ==", erika[4]);
        }
    }
}
