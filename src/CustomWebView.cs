using Xamarin.Forms;

namespace BribeNo
{
    /// <summary>
    /// A web view that shows a downloaded file; on a phone its renderer opens the file at Uri,
    /// a PDF (IsPdf) in the platform's PDF viewer.
    /// </summary>
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView), default(string));
        public static readonly BindableProperty IsPdfProperty = BindableProperty.Create(nameof(IsPdf), typeof(bool), typeof(CustomWebView), false);

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public bool IsPdf
        {
            get { return (bool)GetValue(IsPdfProperty); }
            set { SetValue(IsPdfProperty, value); }
        }
    }
}
