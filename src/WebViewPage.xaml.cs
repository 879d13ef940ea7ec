/*
 * Displays a document whose name, path and PDF flag come from DokumentFindenControl's static
 * fields, shows it in an image or file viewer, and deletes the file when the page disappears.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        string _uri;
        public WebViewPage()
        {
            InitializeComponent();
            this.Title = DokumentFindenControl.myDocName;
            _uri = DokumentFindenControl.loadDocUri;
            
            // The suffix test is case-sensitive, so "scan.JPG" goes to the file viewer rather than
            // the image.
            if (_uri.EndsWith("jpg") || _uri.EndsWith("png"))
            {
                fileViewer.IsVisible = false;
                image.Source = _uri;
                image.IsVisible = true;
            }
            else
            {
                image.IsVisible = false;
                fileViewer.IsVisible = true;
                BindingContext = new WebViewPageViewModel(_uri, DokumentFindenControl.isLoadDocPdf);
            }
        }

        
        protected override void OnDisappearing()
        {
            try
            {
                // Any deletion error is swallowed, so leaving the page does not throw from here.
                File.Delete(_uri);
            }
            catch
            {

            }
        }
    }
}
