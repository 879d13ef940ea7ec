/*
 * Logs a user in either automatically when the page opens or from a scanned QR code. The
 * constructor calls TryLogin, which uses the stored AppConfiguration.APPKEY. The button starts
 * ScanQR instead, which reads the key from the scanned JSON. Both paths look up the user by key
 * with UserNameControl.GetUser, check it with UserControl.IsUser and, on return code "1", store
 * the user in the static UserControl.myUser before navigating. The password passed to IsUser stays
 * empty on this page.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace BribeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstPage : ContentPage
    {
        // Variablen-Initialisierung
        private User myUser;
        /// <summary>
        /// Set to "" in the constructor and never assigned again in this class, so IsUser always
        /// gets an empty password from here.
        /// </summary>
        private string myPassword;
        private string myUserInitialen;

        public FirstPage ()
		{
			InitializeComponent ();
            myUserInitialen = "";
            myPassword = "";
            myUser = new User();
            // Runs during construction; its DisplayAlert and PushAsync calls are not awaited, so
            // the constructor returns before any alert or navigation finishes.
            TryLogin();

		}



        private void TryLogin()
        {

           AppConfiguration.myInstance = new AppConfiguration();

            string tmpAppKey = AppConfiguration.APPKEY;

            // With no stored key nothing happens and the page simply waits for the user to scan a
            // code.
            if (!String.IsNullOrEmpty(tmpAppKey))
            {
                // Vorhandenen Benutzer aus der Datenbank holen
                User tmpUser = UserNameControl.GetUser("", tmpAppKey);
                myUser = tmpUser;

                // Here a null lookup result is reported as a missing internet connection, whereas
                // ScanQR reports the same null as user not found.
                if(tmpUser == null)
                {
                    DisplayAlert("Kein Internet!", "Sie sind nicht mit Internet verbunden.\nPrüfen Sie Ihre Internetverbindung", "OK");
                    return;
                }

                if (tmpUser.UserFirstname != null) // Hinweis: Die "!= null" bzw. "== null" Abfragen sind notwendig, da die Weiteren Eigenschaften von User sonst nicht abgefragt und zugewiesen werden können (Fehler: Object reference not set to an instance of an object).
                {
                    myUserInitialen = tmpUser.Initialen;

                    // Prüft, ob eine gültige Anmeldung vorliegt
                    string returncode = UserControl.IsUser(myUser, myPassword);

                    // Falls vorher ein anderer Benutzer angemeldet war, muss dieser zunächst abgemeldet werden, da das Prinzip der einmaligen Anzahl an Anmeldungen sonst missachtet wird. 
                    if (UserControl.myUser != null && myUser != null && !UserControl.myUser.Initialen.Equals(myUser.Initialen))
                    {
                            UserControl.Logout(UserControl.myUser);
                    }

                    // Only "1", "-2" and "-1" are handled; any other return code shows nothing and
                    // leaves the page as it is.
                    if (returncode.Equals("1"))
                    {
						UserControl.myUser = myUser;

                        // Pushes StartPage on top, so this page stays in the stack below it,
                        // unlike the scan path, which removes this page.
                        Navigation.PushAsync(new StartPage());
                    }
                    else if (returncode.Equals("-2"))
                    {
                        DisplayAlert("Maximale Anzahl von Anmeldungen erreicht!", "Sie haben die maximale Anzahl von Anmeldungen erreicht!", "OK");
                    }
                    else if (returncode.Equals("-1"))
                    {
                        DisplayAlert("Fehlermeldung!", "Die angegebenen Daten passen nicht Zusammen", "OK");
                    }
                }
                else
                {
                    DisplayAlert("Fehlermeldung!", "Benutzer nicht gefunden!", "OK");
                }
            }
        }

        /// <summary>
        /// Button handler; ScanQR is async void, so the click returns immediately and errors are
        /// handled inside ScanQR.
        /// </summary>
        private void weiterButton_Clicked(object sender, EventArgs e)
        {
            ScanQR();
        }

        private async void ScanQR()
        {
            try
            {
                string scanResult = await DependencyService.Get<IQrScanning>().ScanAsync();

                // A null scan result skips all processing without any message.
                if (scanResult != null)
                {

                    try
                    {
                        // The QR text must be JSON that maps onto AppConfiguration; only its
                        // AppKey is used afterwards.
                        AppConfiguration myJsonAuswertung = JsonConvert.DeserializeObject<AppConfiguration>(scanResult);

                        if (myJsonAuswertung != null)
                        {
                            User tmpUser = UserNameControl.GetUser("", myJsonAuswertung.AppKey);

                            if (tmpUser == null)
                            {
                                await DisplayAlert("Fehlermeldung!", "Benutzer nicht gefunden!", "OK");
                            }
                            else if (tmpUser.UserFirstname != null) // Hinweis: Die "!= null" bzw. "== null" Abfragen sind notwendig, da die Weiteren Eigenschaften von User sonst nicht abgefragt und zugewiesen werden können (Fehler: Object reference not set to an instance of an object).
                            {
                                myUser = tmpUser;

                                // Prüft, ob eine gültige Anmeldung vorliegt
                                string returncode = UserControl.IsUser(myUser, myPassword);

                                if (returncode.Equals("1"))
                                {
                                    UserControl.myUser = myUser;

                                    LoginPage neuSeite = new LoginPage();
                                    StartPage neuSeiteStart = new StartPage();

                                    // Rebuilds the stack. [..., FirstPage] becomes [...,
                                    // StartPage, FirstPage], then [..., LoginPage, StartPage,
                                    // FirstPage], then [..., LoginPage, StartPage] once this page
                                    // is removed. StartPage ends up visible and going back leads
                                    // to LoginPage.
                                    Navigation.InsertPageBefore(neuSeiteStart, this);
                                    Navigation.InsertPageBefore(neuSeite, neuSeiteStart);
                                    Navigation.RemovePage(this);
                                }
                                else if (returncode.Equals("-2"))
                                {
                                    await DisplayAlert("Lizenz voll!", "Maximale Anzahl von Anmeldungen erreicht!", "OK");
                                }
                                else if (returncode.Equals("-1"))
                                {
                                    await DisplayAlert("Fehlermeldung!", "Die angegebenen Daten passen nicht Zusammen", "OK");
                                }
                            }
                            else
                            {
                                await DisplayAlert("Fehlermeldung!", "Benutzer nicht gefunden!", "OK");
                            }
                        }
                        else
                        {
                            await DisplayAlert("Fehlermeldung!", "Kein gültiger QR-Code", "OK");
                        }
                    }
                    catch (JsonException)
                    {
                        // Text that is not valid JSON is shown raw in an alert and written to the
                        // console instead of being treated as a login code.
                        await DisplayAlert("QR", scanResult, "OK");
                        Console.WriteLine("Scanned Barcode: " + scanResult);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the scanner service, the user lookup or navigation and
                // shows only the exception message.
                await DisplayAlert("Fehler", ex.Message, "OK");
            }
        }


    }
}
