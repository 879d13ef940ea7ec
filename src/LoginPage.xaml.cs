/*
 * Login screen that signs a user in either from the name search field plus a password or from a
 * scanned QR code whose JSON carries an app key. Text in the name field is looked up through
 * UserNameControl, and the user's full name then replaces the typed text; the password is
 * transformed by PasswordControl and shared through UserControl.myPassword. UserControl.IsUser
 * returns a string code: "1" stores the user in UserControl.myUser and opens StartPage, while "-2"
 * and "-1" show alerts. The handlers depend on each other, since writing the name field clears the
 * password field and runs the name handler again.
 */
namespace BribeNo
{
    using System;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// The user this page works with. The constructor always leaves it non-null, and the name
        /// handler replaces it with a lookup result or an empty User.
        /// </summary>
        User myUser;
        /// <summary>
        /// Holds the value returned by PasswordControl.GetPassword, not the raw text. It keeps its
        /// last value when the password field is emptied.
        /// </summary>
        string myPassword;
        string myUserInitialen;
        string myMacAdress;

        /// <summary>
        /// Reuses the global user only when its Initialen is non-empty; otherwise the page starts
        /// blank. myUser is set before the name text is written, so a TextChanged pass caused by
        /// that write sees the display name and skips the lookup.
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();

            if(UserControl.myUser != null && UserControl.myUser.Initialen != null && UserControl.myUser.Initialen.Length > 0)
            {
                this.myUser = UserControl.myUser;
                this.userInitialen.Text = myUser.UserFirstname + " " + myUser.Username;
            }
            else
            {
                this.myUserInitialen = "";
                this.myPassword = "";

                this.myUser = new User();
                this.userInitialen.Text = "";
                this.password.Text = "";
            }

            // Keeps the first non-empty physical address. An adapter that reports an empty address
            // is skipped and the next one is tried; with no adapters at all, an empty string is
            // stored.
            System.Net.NetworkInformation.NetworkInterface[] nics = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            String sMacAddress = string.Empty;
            foreach (System.Net.NetworkInformation.NetworkInterface adapter in nics)
            {
                if (sMacAddress == string.Empty)// only return MAC Address from first card  
                {
                    sMacAddress = adapter.GetPhysicalAddress().ToString();
                }
            }
            UserControl.myMacAdress = sMacAddress;
        }

        /// <summary>
        /// Logs in with the app key of a fresh AppConfiguration instead of typed text. GetUser gets
        /// an empty name, so the key alone selects the user. A null user is reported as missing
        /// internet, whereas ScanQR reports it as an unknown user.
        /// </summary>
        private void TryLogin()
        {
            AppConfiguration.myInstance = new AppConfiguration();
            string tmpAPPKEY = AppConfiguration.APPKEY;
            if (!string.IsNullOrEmpty(tmpAPPKEY))
            {
                User user = UserNameControl.GetUser("", tmpAPPKEY);
                this.myUser = user;

                if (user != null)
                {
                    if (user.UserFirstname != null)
                    {
                        this.myUserInitialen = user.Initialen;
                        // The result is kept before the name field is overwritten. Writing the
                        // name below raises UserInitialen_TextChanged, which clears the
                        // password field.
                        String result = UserControl.IsUser(myUser, myPassword);

                        this.userInitialen.Text = user.UserFirstname + " " + user.Username;

                        // A different global user is logged out before the result is checked.
                        // Users are compared by Initialen, not by reference.
                        if (UserControl.myUser != null && myUser != null && !UserControl.myUser.Initialen.Equals(myUser.Initialen))
                        {
                            UserControl.Logout(UserControl.myUser);
                        }

                        // Codes other than "1", "-2" and "-1" fall through with no message.
                        if (result.Equals("1"))
                        {                         
                            UserControl.myUser = myUser;
                            Navigation.PushAsync(new StartPage());
                        }
                        else if (result.Equals("-2"))
                        {
                            DisplayAlert("Maximale Anzahl von Anmeldungen erreicht!", "Sie haben die maximale Anzahl von Anmeldungen erreicht!", "OK");
                        }
                        else if (result.Equals("-1"))
                        {
                            DisplayAlert("Fehlermeldung!", "Die angegebenen Daten passen nicht Zusammen", "OK");
                            this.password.Text = "";
                        }
                    }
                    else
                    {
                        DisplayAlert("Fehlermeldung!", "Benutzer nicht gefunden!", "OK");
                        this.userInitialen.Text = "";
                        this.password.Text = "";
                    }
                }
                else
                {
                    DisplayAlert("Kein Internet!", "Sie sind nicht mit Internet verbunden.\nPrüfen Sie Ihre Internetverbindung", "OK");
                }
            }
        }

        /// <summary>
        /// Checks the current page user with the stored transformed password. IsUser is called only
        /// when a lookup has produced a user with a first name.
        /// </summary>
        private void Button_Anmelden_Clicked(System.Object sender, System.EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (this.myUser != null && myUser.UserFirstname != null)
                {
                    String result = UserControl.IsUser(myUser, myPassword);

                    // An empty result from IsUser is treated as a lost connection, and nothing
                    // else changes.
                    if (result.Length == 0)
                    {
                        DisplayAlert("Kein Internet!", "Sie sind nicht mit Internet verbunden.\nPrüfen Sie Ihre Internetverbindung", "OK");
                        return;
                    }

                    // This is a reference comparison, so a freshly looked-up User object counts as
                    // different even with equal Initialen. The swap happens before the result is
                    // checked, so the page user becomes the global user even when the code is "-1"
                    // or "-2".
                    if (UserControl.myUser != myUser)
                    {
                        UserControl.Logout(UserControl.myUser);
                        UserControl.myUser = myUser;
                    }

                    if (result.Equals("1"))
                    {
                        Navigation.PushAsync(new StartPage());
                    }
                    else if (result.Equals("-2"))
                    {
                        DisplayAlert("Maximale Anzahl von Anmeldungen erreicht!", "Sie haben die maximale Anzahl von Anmeldungen erreicht!", "OK");
                    }
                    else if (result.Equals("-1"))
                    {
                        DisplayAlert("Fehlermeldung!", "Die angegebenen Daten passen nicht Zusammen", "OK");
                        this.password.Text = "";
                    }
                }
                else
                {
                    DisplayAlert("Fehlermeldung!", "Benutzer nicht gefunden!", "OK");
                    this.userInitialen.Text = "";
                    this.password.Text = "";
                }
            }
            else
            {
                DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
            }
        }

        /// <summary>
        /// Every change to the name field clears the password field, so a password typed for one
        /// name does not carry over to another. That clearing raises Password_TextChanged, which
        /// leaves myPassword unchanged because the text is empty.
        /// </summary>
        private void UserInitialen_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            var userInitText = ((SearchBar)sender).Text;
            this.myUserInitialen = userInitText;

            this.password.Text = "";

            var user = myUser;

            // Lookups start at two characters. For example, "A" queries nothing and "AB" calls
            // GetUser("AB", "").
            if (userInitText.Length > 1)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    if (user != null)
                    {
                        // Setting the SearchBar text below raises this handler again. This
                        // check stops the second pass from looking the user up again, because the
                        // text now equals "Firstname Username".
                        if (!userInitText.Equals(user.UserFirstname + " " + user.Username))
                        {
                            User tmpUser = UserNameControl.GetUser(userInitText, "");
                            myUser = tmpUser;

                            // A failed lookup is replaced by an empty User, so myUser stays
                            // non-null and the null check above holds on the next keystroke.
                            if (myUser == null)
                            {
                                
                                myUser = new User();
                            }
                            else
                            {
                                // A user found without a first name stays in myUser, but the text
                                // is left as typed.
                                if (tmpUser != null && tmpUser.UserFirstname != null)
                                {
                                    this.myUserInitialen = userInitText;

                                    this.userInitialen.Text = myUser.UserFirstname + " " + myUser.Username;
                                }
                            }
                        }
                    }
                }
                else
                {
                    DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
                }
            }
            // The button state depends on the raw field texts, not on myUser or myPassword.
            this.anmeldenButton.IsEnabled = UserControl.IsUserPassword(this.userInitialen.Text, this.password.Text);
        }

        private void Password_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            var password_Text = ((Entry)sender).Text;

            // Only non-empty text updates the stored password. The transformed form is kept both
            // here and in UserControl.
            if (password_Text.Length > 0)
            {
                this.myPassword = PasswordControl.GetPassword(password_Text);
                UserControl.myPassword = myPassword;
            }

            this.anmeldenButton.IsEnabled = UserControl.IsUserPassword(this.userInitialen.Text, this.password.Text);
        }

        /// <summary>
        /// Asks the platform IQrScanning service for a scan and expects JSON that deserializes to
        /// AppConfiguration; its AppKey selects the user as in TryLogin. Unlike TryLogin, a
        /// different global user is not logged out, and UserControl.myUser is set only on "1".
        /// Because the method is async void, failures must be handled here, and the outer catch
        /// shows any exception message in an alert.
        /// </summary>
        private async void ScanQR()
        {
            try
            {
                var scanner = DependencyService.Get<IQrScanning>();
                var result = await scanner.ScanAsync();

                if (result != null)
                {
                    try
                    {
                        var _config = Newtonsoft.Json.JsonConvert.DeserializeObject<AppConfiguration>(result);

                        if (_config != null)
                        {
                            User user = UserNameControl.GetUser("", _config.AppKey);
                            // Here a null user means an unknown key, not a missing connection.
                            if (user == null)
                            {
                                await DisplayAlert("Fehlermeldung!", "Benutzer nicht gefunden!", "OK");
                                return;
                            }
                                

                            if (user.UserFirstname != null)
                            {
                                this.myUserInitialen = user.Initialen;
                                this.myUser = user;
                                // As in TryLogin, the check runs before the name is written,
                                // because that write clears the password field through the name
                                // handler.
                                String result2 = UserControl.IsUser(myUser, myPassword);
                                this.userInitialen.Text = user.UserFirstname + " " + user.Username;


                                if (result2.Equals("1"))
                                {
                                    UserControl.myUser = myUser;
                                    await Navigation.PushAsync(new StartPage());
                                }
                                else if (result2.Equals("-2"))
                                {
                                    await DisplayAlert("Maximale Anzahl von Anmeldungen erreicht!", "Sie haben die maximale Anzahl von Anmeldungen erreicht!", "OK");
                                }
                                else if (result2.Equals("-1"))
                                {
                                    await DisplayAlert("Fehlermeldung!", "Die angegebenen Daten passen nicht Zusammen", "OK");
                                    this.password.Text = "";
                                }
                            }
                            else
                            {
                                await DisplayAlert("Fehlermeldung!", "Benutzer nicht gefunden!", "OK");
                                this.password.Text = "";
                            }
                        }
                        else
                        {
                            await DisplayAlert("Fehlermeldung!", "Kein gültiger QR-Code", "OK");
                            this.userInitialen.Text = "";
                            this.password.Text = "";
                        }
                    }
                    catch (Newtonsoft.Json.JsonException)
                    {
                        // Content that is not JSON is shown raw and written to the console instead
                        // of being reported as an invalid code.
                        await DisplayAlert("QR", result, "OK");
                        System.Console.WriteLine("Scanned Barcode: " + result);
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler", ex.Message, "OK");
            }
        }

       
        private void QrScannenButton_Clicked(System.Object sender, System.EventArgs e)
        {

            // Connectivity is checked once, before scanning; the lookup after the scan does not
            // check it again.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // ScanQR is started without being awaited. The click handler returns once the
                // scanner is awaiting, and any later alerts come from ScanQR itself.
                ScanQR();
            }
            else
            {
                DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
            }
        }
    }
}
