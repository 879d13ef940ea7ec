using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeNo
{
	// Learn more about making custom code visible in the Xamarin.Forms previewer
	// by visiting https://aka.ms/xamarinforms-previewer
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DatesPage : ContentPage
	{
		/// <summary>
		/// This placeholder page's XAML shows only a centered label.
		/// </summary>
		public DatesPage()
		{
			InitializeComponent();
		}
	}
}
