using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeNo
{
	// Learn more about making custom code visible in the Xamarin.Forms previewer
	// by visiting https://aka.ms/xamarinforms-previewer
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ArchivedDocumentsPage : ContentPage
	{
		public ArchivedDocumentsPage()
		{
			// This must run first, because XAML-defined elements are unset until it does.
			InitializeComponent();
		}
	}
}
