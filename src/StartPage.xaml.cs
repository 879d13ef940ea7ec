/*
 * Builds a German-language start screen that greets the current user with today's date and turns
 * the counts in the static UserControl.myUserSummary into one sentence per label. WriteSummary
 * runs in the constructor and again each time the page appears, so coming back from a pushed page
 * shows the counts as they stand then. The two click handlers push a new input page or a new find
 * page onto the navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : ContentPage
    {
        public StartPage()
        {
            InitializeComponent();

            WriteSummary();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            WriteSummary();
        }


        private void Button_Eingang_Clicked(object sender, EventArgs e)
        {
            // PushAsync is not awaited, so the handler returns before the navigation finishes.
            Navigation.PushAsync(new InputPage());
        }

        private void Button_Finden_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new FindPage());
        }

        private void WriteSummary()
        {
            
			// The date format gives a two-digit day and month and a four-digit year, separated by
			// dots.
			userInfoLabel.Text = "Willkommen " + UserControl.myUser.UserFirstname + 
                " " + UserControl.myUser.Username + "\nHeute ist der " + DateTime.Now.ToString("dd.MM.yyyy");
		
			// Each count has its own wording for zero, so the label never shows a bare "0".
			if(UserControl.myUserSummary.AnzahLWFL == 0)
			{
				anzahlWFLLabel.Text = "Für Sie liegen Keine Workflows vor";
			}
			else
			{
				anzahlWFLLabel.Text = "Für Sie liegen " + UserControl.myUserSummary.AnzahLWFL + " Workflows vor.";
			}

			if(UserControl.myUserSummary.AnzahlTermine == 0)
			{
				anzahlTermineLabel.Text = "Sie haben heute Keine Termine.";
			}
			else
			{
				anzahlTermineLabel.Text = "Sie haben heute " + UserControl.myUserSummary.AnzahlTermine + " Termine.";
			}

			if(UserControl.myUserSummary.AnzahlWiedervorlagen == 0)
			{
				anzahlWiedervorlagenLabel.Text = "Es stehen heute keine Wiedervorlagen an.";
			}
			else
			{
				anzahlWiedervorlagenLabel.Text = "Es stehen heute " + UserControl.myUserSummary.AnzahlWiedervorlagen + " Wiedervorlagen an.";
			}

			if(UserControl.myUserSummary.AnzahlArchiviert == 0)
			{
				anzahlArchiviertLabel.Text = "Sie haben heute noch keine Dokumente archiviert";
			}
			else
			{
				anzahlArchiviertLabel.Text = "Sie haben heute schon " + UserControl.myUserSummary.AnzahlArchiviert + " Dokumente archiviert.";
			}

			if(UserControl.myUserSummary.AnzahlGesehen == 0)
			{
				anzahlGesehenLabel.Text = "Sie haben heute noch keine Dokumente angesehen.";
			}
			else
			{
				anzahlGesehenLabel.Text = "Sie haben heute bereits " + UserControl.myUserSummary.AnzahlGesehen + " Dokumente angesehen.";
			}

			// There are three cases. If the edited count is 4 and the finished count is 1, the
			// label reads "4 Workflows bearbeitet, davon 1 beendet". The finished count is checked
			// only when the edited count is nonzero.
			if(UserControl.myUserSummary.AnzahlWFLBearbeitet == 0)
			{
				anzahlWFLBearbeitet_und_anzahlWFLBeendet_Label.Text = "Sie haben heute noch keine Workflows bearbeitet";
			}
            else if(UserControl.myUserSummary.AnzahlWFLBeendet == 0)
            {
				anzahlWFLBearbeitet_und_anzahlWFLBeendet_Label.Text = "Sie haben heute schon " + UserControl.myUserSummary.AnzahlWFLBearbeitet 
                                                                    + " Workflows bearbeitet, aber keine beendet.";
            }
			else
			{
				anzahlWFLBearbeitet_und_anzahlWFLBeendet_Label.Text = "Sie haben heute schon " + UserControl.myUserSummary.AnzahlWFLBearbeitet
                                                                    + " Workflows bearbeitet, davon " + UserControl.myUserSummary.AnzahlWFLBeendet + " beendet.";
			}
		}
        
    }
}
