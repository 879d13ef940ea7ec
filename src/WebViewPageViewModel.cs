/*
 * Carries an address to show in a web view and whether that content is a PDF, for data binding.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace BribeNo
{
    public class WebViewPageViewModel : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsPdf { get; set; }

        public string Uri { get; set; }

        /// <summary>
        /// Stores both arguments as given, without checking them, so a null or empty uri is kept as
        /// is.
        /// </summary>
        public WebViewPageViewModel(string uri, bool isPdf)
        {
            Uri = uri;
            IsPdf = isPdf;
        }
    }
}
