using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeNo
{
	// Learn more about making custom code visible in the Xamarin.Forms previewer
	// by visiting https://aka.ms/xamarinforms-previewer
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditedDocumentsPage : ContentPage
	{
		public EditedDocumentsPage()
		{
			// InitializeComponent loads the compiled XAML, and named elements stay null until it
			// runs.
			InitializeComponent();
		}
	}
}
