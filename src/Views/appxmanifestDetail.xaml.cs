/*
 * Content page whose layout comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class appxmanifestDetail : ContentPage
    {
        public appxmanifestDetail()
        {
            // Creates the XAML-declared controls; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
