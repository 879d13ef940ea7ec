/*
 * Builds the page and, on Android only, points the web view at a Google Drive viewer link wrapping
 * a fixed image address.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BribeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        private string url = "http://203.0.113.10/temp/1_temp.jpg";
        private Uri uri = new Uri("http://203.0.113.10/temp/1_temp.jpg");
        private string googleUrl = "http://drive.google.com/viewerng/viewer?embedded=true&url=";
        public MainPage()
        {
            InitializeComponent();
            if (Device.RuntimePlatform=="Android")
            {
                webView.Source = new UrlWebViewSource { Url = googleUrl + url };
            }
        }
    }
}
