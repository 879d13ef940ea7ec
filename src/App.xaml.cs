using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace BribeNo
{
    public partial class App : Application
    {

        public App()
        {
            InitializeComponent();
            FirstPage firstPage = new FirstPage();
            // A null or empty key always opens FirstPage, so the key and server address get
            // entered before anything else; so does a stored key that did not sign in, and
            // FirstPage shows why.
            if (string.IsNullOrEmpty(AppConfiguration.APPKEY) || UserControl.myUser == null)
            {
                //open modulsettings to enter Appkey and backend url
                this.MainPage = new NavigationPage(firstPage);
            }
            else
            {
                //open first modul for checking login state
                this.MainPage = new NavigationPage(new StartPage());
                //add loginpage to navigation
                this.MainPage.Navigation.InsertPageBefore(new LoginPage(), this.MainPage.Navigation.NavigationStack[0]);
                
            }
        }
        protected override void OnStart()
        {
            // Handle when your app starts
            //if Appkey was entered after Backend url, remove entry for Backend url
            if (Application.Current.MainPage.Navigation.NavigationStack.Count == 3)
            {
                // delete ModulSettings from navigation stack
                Application.Current.MainPage.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack[0]);
            }
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            
        }
    }
}
