/*
 * Drives a page for capturing document photos and archiving them with a right, a container, a
 * folder and topic text. The change handlers store control values in the mySelected fields and
 * then ask ArchivControl.EnableArchivieren, passing all those fields and imageLayout, whether the
 * archive button may be enabled. Container and folder lookups need internet and at least three
 * typed characters. The folder search hands off to FindPage through static MappenControl fields
 * and is picked up again in OnAppearing. For web-classified users the chosen right decides, via
 * TopicControl, whether one free topic entry or up to three labelled topic fields are shown, and
 * archiving sends everything through ArchivControl.ArchivDocument before clearing the page unless
 * the keep-input switch is on.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace BribeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputPage : ContentPage
    {
        /// <summary>
        /// Paths of the photos from the last camera session. Each new session replaces the list
        /// rather than extending it, and only the first path is checked for existence and named in
        /// messages.
        /// </summary>
        private List<string> myPhotoPath = new List<string> { };
        /// <summary>
        /// Free-text topic from simpleTopicEntry, sent when the user is not web-classified or has
        /// typed a topic.
        /// </summary>
        private string mySelectedTopic = "";
        /// <summary>
        /// Values of the up to three classified topic fields, kept in step with firstTopicEntry,
        /// secondTopicEntry and thirdTopicEntry by their TextChanged handlers.
        /// </summary>
        private string mySelectedFirstTopic = "";
        private string mySelectedSecondTopic = "";
        private string mySelectedThirdTopic = "";
        /// <summary>
        /// Chosen container. An empty text marks that none is chosen, which the folder handler
        /// checks and the container search compares typed text against.
        /// </summary>
        private DocTreeNode mySelectedContainer = new DocTreeNode {text = ""};
        /// <summary>
        /// Chosen right. It starts as an empty DocRight rather than null, though
        /// RechtPicker_SelectedIndexChanged later stores whatever the picker holds, including null.
        /// </summary>
        private DocRight mySelectedRight = new DocRight { bezeichnung = ""};
        /// <summary>
        /// Folder IDs passed to ArchivDocument. MappeSearchbar_TextChanged rebuilds the list on
        /// each change, so it ends up holding one ID.
        /// </summary>
        private List<int> mySelectedMappeList = new List<int> {};

        public InputPage()
        {
            InitializeComponent();
            ResetElements();

            // An empty rights list, or none when the server did not answer, leaves the picker
            // without items, so no right can be chosen on this page.
            if (RightsListControl.myRightsList != null && RightsListControl.myRightsList.Count > 0)
            {
                rechtPicker.ItemsSource = RightsListControl.myRightsList;
            }

            // Users who are not web-classified always type one free topic, while classified users
            // get their topic fields only after choosing a right.
            if (!UserControl.myUser.WebClassified)
            {
                simpleTopicEntry.IsVisible = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // MappeSearchbar_TextChanged sets this flag before it opens FindPage. Writing the
            // chosen folder's text into the search bar can raise that handler again, and because
            // the text now equals selectedInputMappe.text, the run takes the matched-folder branch
            // instead of opening FindPage once more.
            if (MappenControl.inputMappeIsEnable)
            {
                mappeSearchbar.Text = MappenControl.selectedInputMappe.text;
                // The flag is cleared after the text is set, so later visits to this page leave
                // the search bar alone.
                MappenControl.inputMappeIsEnable = false;
            }
            
        }

        /// <summary>
        /// Clears only the stored selections and photo paths. The controls keep their content until
        /// ResetLayout runs, so both are called together after archiving.
        /// </summary>
        private void ResetElements()
        {
            myPhotoPath = new List<string> { };

    mySelectedContainer = new DocTreeNode { text = "" };
            mySelectedMappeList = new List<int> { };
            mySelectedRight = new DocRight { bezeichnung = "" };
            mySelectedTopic = "";
            mySelectedFirstTopic = "";
            mySelectedSecondTopic = "";
            mySelectedThirdTopic = "";
        }
        /// <summary>
        /// Returns the controls to their start state. Many of these writes raise the controls' own
        /// change handlers, so stored fields are rewritten too. Clearing a non-empty mappeSearchbar
        /// resets MappenControl.selectedInputMappe, and switching pdfSwitch off flips
        /// ArchivControl.isConvertToPDF back.
        /// </summary>
        private void ResetLayout()
        {
            if (!UserControl.myUser.WebClassified)
            {
                simpleTopicEntry.IsVisible = true;
            }
            else
            {
                simpleTopicEntry.IsVisible = false;
            }

            // For classified users all three topic layouts are hidden until a right is chosen
            // again, but their entries keep their text here.
            if (!UserControl.myUser.WebClassified)
            {
                simpleTopicEntry.IsVisible = true;
                simpleTopicEntry.Text = "";
            }
            else
            {
                firstTopiclayout.IsVisible = false;
                secondTopiclayout.IsVisible = false;
                thirdTopiclayout.IsVisible = false;
            }

            rechtPicker.SelectedItem = null;

            containerSearchbar.Text = "";
            containerListView.ItemsSource = new List<DocTreeNode> { };

            mappeSearchbar.Text = "";

            pdfSwitch.IsToggled = false;
            // The button stays off until a later change handler calls EnableArchivieren again.
            archivierenButton.IsEnabled = false;
            
        }
        /// <summary>
        /// Drops the photo paths and their previews but leaves the archive button as it is.
        /// </summary>
        private void DeleteImage()
        {
            myPhotoPath = new List<string> { };

            imageLayout.Children.Clear();
        }

        /// <summary>
        /// Starts a fresh session, dropping earlier photos and previews before the camera opens.
        /// </summary>
        private async void Button_FotoScan_Clicked(object sender, EventArgs e)
        {
            Boolean isCamera = true;
            myPhotoPath = new List<string> { };
            if (imageLayout.Children.Count > 0)
            {
                imageLayout.Children.Clear();
            }

            // Reopens the camera after each photo until the user cancels, which returns null. A
            // thrown error shows its message and ends the loop as well.
            while (isCamera)
            {
                try
                {
                    // Photos go to the TellaNia directory and are also saved to the device album.
                    // The returned path is what ArchivDocument later receives.
                    var photo = await CrossMedia.Current.TakePhotoAsync(
                        new StoreCameraMediaOptions
                        {
                            Directory = "TellaNia",
                            DefaultCamera = CameraDevice.Rear,
                            SaveToAlbum = true

                        }
                        );
                    if (null == photo)
                    {
                        isCamera = false;
                        break;
                    }
                    else
                    {
                        myPhotoPath.Add(photo.Path);
                    }

                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                    isCamera = false;
                }
            }

            // Previews are added all at once after the session ends.
            foreach (String path in myPhotoPath)
            {
                Image cameraImage = new Image { Source = path };
                imageLayout.Children.Add(cameraImage);
            }
            // Recomputed with the new previews in imageLayout, which EnableArchivieren receives
            // alongside the selections.
            this.archivierenButton.IsEnabled = ArchivControl.EnableArchivieren(mySelectedContainer, mySelectedRight, mySelectedTopic, mySelectedFirstTopic, mySelectedSecondTopic, mySelectedThirdTopic, imageLayout);
        }

        /// <summary>
        /// Resolves the two platform implementations registered with DependencyService and calls
        /// the storage path service before opening storage.
        /// </summary>
        private void hochladenButton_Clicked(object sender, EventArgs e)
        {
                var storageService = DependencyService.Get<IOpenStorage>();
                var storagePathService = DependencyService.Get<IExternalStoragePath>();

                storagePathService.GetExternalStoragePath();
                storageService.OpenStorage();
        }

        private void ContainerSearchbar_TextChanged(object sender, TextChangedEventArgs e)
        { 
            String searchText = ((SearchBar)sender).Text;

            // The result list is hidden on every change and shown again only when a query runs.
            this.containerListView.IsVisible = false;



            // Text equal to the chosen container's text, as written by
            // ContainerListView_ItemTapped, skips the query, so picking an entry does not reopen
            // the list.
            if (!searchText.Equals(mySelectedContainer.text))
            {
                // Example: typing "Ab" clears the selection and the list, while "Abc" runs a
                // server query.
                if (searchText.Length > 2)
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        List<DocTreeNode> containerList = ContainerControl.GetContainer(searchText);
                        this.containerListView.IsVisible = true;
                        this.containerListView.ItemsSource = containerList;

                        // A first entry with ID 0 clears the selection while the list stays
                        // visible. Indexing that entry needs a non-empty list.
                        if (containerList[0].ID == 0)
                        {
                            mySelectedContainer = new DocTreeNode { text = "" };
                        }
                    }
                    else
                    {
                        // The alert is not awaited, and the current selection is kept.
                        DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
                    }
                }
                else
                {
                    mySelectedContainer = new DocTreeNode { text = "" };
                    this.containerListView.ItemsSource = new List<DocTreeNode> { };
                }
            }
            this.archivierenButton.IsEnabled = ArchivControl.EnableArchivieren(mySelectedContainer, mySelectedRight, mySelectedTopic, mySelectedFirstTopic, mySelectedSecondTopic, mySelectedThirdTopic, imageLayout);
        }

        private void ContainerListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // For an entry with ID 0 the bar is cleared. The TextChanged run that follows sees
            // fewer than three characters and resets the selection, unless that entry's text is
            // already empty. For a real entry the bar gets its text, which
            // ContainerSearchbar_TextChanged recognises and skips.
            mySelectedContainer = (DocTreeNode)((ListView)sender).SelectedItem;

            if (mySelectedContainer.ID == 0)
            {
                containerSearchbar.Text = "";
            }
            else
            {
                containerSearchbar.Text = mySelectedContainer.text;
            }
            this.archivierenButton.IsEnabled = ArchivControl.EnableArchivieren(mySelectedContainer, mySelectedRight, mySelectedTopic, mySelectedFirstTopic, mySelectedSecondTopic, mySelectedThirdTopic, imageLayout);

        }

        /// <summary>
        /// This is an async void handler, so each await yields to the UI. Another text change can
        /// start a new run before this one finishes, and both runs rebuild mySelectedMappeList.
        /// </summary>
        private async void MappeSearchbar_TextChanged(object sender, TextChangedEventArgs e)
        {
            String searchText = ((SearchBar)sender).Text;

            // Rebuilt on every change. The end of the handler then adds exactly one ID, that of
            // MappenControl.selectedInputMappe at that moment.
            mySelectedMappeList = new List<int> { };

            if (searchText.Length > 2)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Matching text is what OnAppearing writes for a folder chosen on FindPage.
                    // Any other text of three or more characters opens FindPage with it as the
                    // search.
                    if (searchText.Equals(MappenControl.selectedInputMappe.text))
                    {
                        if (MappenControl.selectedInputMappe.ContainerID > 0)
                        {
                            // The user is asked only when the folder has a container and it
                            // differs from the one already chosen. Answering yes takes the first
                            // container the server returns for the folder's container text, and
                            // writing that text into containerSearchbar lets
                            // ContainerSearchbar_TextChanged skip its query.
                            if (mySelectedContainer.text.Equals("") || (MappenControl.selectedInputMappe.ContainerID != mySelectedContainer.ID))
                            {
                                Boolean containerNutzen = await DisplayAlert("Mappe mit Container zuweisen?", "Diese Mappe ist schon einem Container zugewiesen. Wollen Sie den entsprechenden Container nuzten?", "Ja", "Nein");
                                if (containerNutzen)
                                {
                                    mySelectedContainer = ContainerControl.GetContainer(MappenControl.selectedInputMappe.ContainerText)[0];
                                    containerSearchbar.Text = mySelectedContainer.text;

                                }
                            }

                        }
                    }
                    else
                    {
                        // OnAppearing checks the flag on return, and the search text is stored in
                        // MappenControl alongside it.
                        MappenControl.inputMappeIsEnable = true;
                        MappenControl.inputMappeSearchText = searchText;
                        // PushAsync finishes once FindPage is shown, not when it closes, so the ID
                        // added below belongs to the folder selected before the search.
                        await this.Navigation.PushAsync(new FindPage());


                    }
                }
                else
                {
                    await DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
                }


            }
            else
            {
                // Short text drops the folder choice, and the ID then added is that of this fresh
                // MapTreeNode.
                MappenControl.inputMappeIsEnable = false;
                MappenControl.selectedInputMappe = new MapTreeNode { text = "" };
            }

            mySelectedMappeList.Add(MappenControl.selectedInputMappe.ID);
            this.archivierenButton.IsEnabled = ArchivControl.EnableArchivieren(mySelectedContainer, mySelectedRight, mySelectedTopic, mySelectedFirstTopic, mySelectedSecondTopic, mySelectedThirdTopic, imageLayout);
        }

        /// <summary>
        /// Keeps mySelectedTopic in step with the free entry, including writes made in code such as
        /// the clears in ResetLayout and RechtPicker_SelectedIndexChanged.
        /// </summary>
        private void SimpleTopicEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            String searchText = ((Entry)sender).Text;

            mySelectedTopic = searchText;
            this.archivierenButton.IsEnabled = ArchivControl.EnableArchivieren(mySelectedContainer, mySelectedRight, mySelectedTopic, mySelectedFirstTopic, mySelectedSecondTopic, mySelectedThirdTopic, imageLayout);
        }
        private void FirstTopicEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            String searchText = ((Entry)sender).Text;

            mySelectedFirstTopic = searchText;
            this.archivierenButton.IsEnabled = ArchivControl.EnableArchivieren(mySelectedContainer, mySelectedRight, mySelectedTopic, mySelectedFirstTopic, mySelectedSecondTopic, mySelectedThirdTopic, imageLayout);
        }

        /// <summary>
        /// Copies the picked row into firstTopicEntry. The entry's TextChanged handler then stores
        /// it and updates the button, so the picker itself stores nothing.
        /// </summary>
        private void FirstTopicPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            String inputText = (String)((Picker)sender).SelectedItem;

            firstTopicEntry.Text = inputText;
        }

        /// <summary>
        /// Titles the picker with the field's header plus " auswählen" and focuses it, which opens
        /// its selection list.
        /// </summary>
        private void FirstTopicButton_Clicked(object sender, EventArgs e)
        {
            firstTopicPicker.Title = firstTopicLabel.Text + " auswählen";
            firstTopicPicker.Focus();
        }

        private void SecondTopicEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            String searchText = ((Entry)sender).Text;

            mySelectedSecondTopic = searchText;
            this.archivierenButton.IsEnabled = ArchivControl.EnableArchivieren(mySelectedContainer, mySelectedRight, mySelectedTopic, mySelectedFirstTopic, mySelectedSecondTopic, mySelectedThirdTopic, imageLayout);
        }

        /// <summary>
        /// Same hand-off as the first picker: the row goes into secondTopicEntry, whose handler
        /// stores it.
        /// </summary>
        private void SecondTopicPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            String inputText = (String)((Picker)sender).SelectedItem;

            secondTopicEntry.Text = inputText;
        }

        private void SecondTopicButton_Clicked(object sender, EventArgs e)
        {
            secondTopicPicker.Title = secondTopicLabel.Text + " auswählen";
            secondTopicPicker.Focus();
        }

        private void ThirdTopicEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            String searchText = ((Entry)sender).Text;

            mySelectedThirdTopic = searchText;
            this.archivierenButton.IsEnabled = ArchivControl.EnableArchivieren(mySelectedContainer, mySelectedRight, mySelectedTopic, mySelectedFirstTopic, mySelectedSecondTopic, mySelectedThirdTopic, imageLayout);
        }

        /// <summary>
        /// Same hand-off as the first picker, through thirdTopicEntry.
        /// </summary>
        private void ThirdTopicPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            String inputText = (String)((Picker)sender).SelectedItem;

            thirdTopicEntry.Text = inputText;
        }

        private void ThirdTopicButton_Clicked(object sender, EventArgs e)
        {
            thirdTopicPicker.Title = thirdTopicLabel.Text + " auswählen";
            thirdTopicPicker.Focus();
        }

        /// <summary>
        /// When offline, the choice is undone. Setting SelectedItem to null re-enters this handler
        /// with a null right, which skips the main branch. The empty DocRight is assigned only
        /// after that, so it is the value left at the end.
        /// </summary>
        private void RechtPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            mySelectedRight = (DocRight)((Picker)sender).SelectedItem;

            
            if (mySelectedRight != null)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Clearing the entries raises their TextChanged handlers, so all four topic
                    // fields are reset before the new layout is built. Users who are not
                    // classified keep their free entry, and nothing else changes for them.
                    if (UserControl.myUser.WebClassified)
                    {
                        simpleTopicEntry.Text = "";
                        firstTopicEntry.Text = "";
                        secondTopicEntry.Text = "";
                        thirdTopicEntry.Text = "";

                        ClassifiedGroup myClassifiedGroup = TopicControl.GetNumberTopicField(mySelectedRight);
                        // Zero fields, or no answer from the server, means free text in
                        // simpleTopicEntry. Otherwise up to three fields are shown, each labelled
                        // from Header and preset to its first row. Every field used must have at
                        // least one row in Zeilen.
                        if (myClassifiedGroup == null || myClassifiedGroup.Amount == 0)
                        {
                            simpleTopicEntry.IsVisible = true;
                            firstTopiclayout.IsVisible = false;
                            secondTopiclayout.IsVisible = false;
                            thirdTopiclayout.IsVisible = false;
                        }
                        else
                        {
                            firstTopiclayout.IsVisible = true;
                            simpleTopicEntry.IsVisible = false;
                            secondTopiclayout.IsVisible = false;
                            thirdTopiclayout.IsVisible = false;

                            firstTopicLabel.Text = myClassifiedGroup.Eingabefelder[0].Header;
                            firstTopicPicker.ItemsSource = myClassifiedGroup.Eingabefelder[0].Zeilen;
                            // Presetting the entry raises FirstTopicEntry_TextChanged, so the
                            // first row becomes the stored value at once.
                            firstTopicEntry.Text = myClassifiedGroup.Eingabefelder[0].Zeilen[0];

                            // Example: an Amount of 2 shows the first and second fields and leaves
                            // the third hidden.
                            if (myClassifiedGroup.Amount >= 2)
                            {
                                secondTopiclayout.IsVisible = true;
                                secondTopicLabel.Text = myClassifiedGroup.Eingabefelder[1].Header;
                                secondTopicPicker.ItemsSource = myClassifiedGroup.Eingabefelder[1].Zeilen;
                                secondTopicEntry.Text = myClassifiedGroup.Eingabefelder[1].Zeilen[0];
                            }
                            if (myClassifiedGroup.Amount >= 3)
                            {
                                thirdTopiclayout.IsVisible = true;
                                thirdTopicLabel.Text = myClassifiedGroup.Eingabefelder[2].Header;
                                thirdTopicPicker.ItemsSource = myClassifiedGroup.Eingabefelder[2].Zeilen;
                                thirdTopicEntry.Text = myClassifiedGroup.Eingabefelder[2].Zeilen[0];
                            }
                        }
                    }
                }
                else
                {
                    ((Picker)sender).SelectedItem = null;
                    mySelectedRight = new DocRight { bezeichnung = "" };
                     DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
                }

            }
            this.archivierenButton.IsEnabled = ArchivControl.EnableArchivieren(mySelectedContainer, mySelectedRight, mySelectedTopic, mySelectedFirstTopic, mySelectedSecondTopic, mySelectedThirdTopic, imageLayout);

        }

        /// <summary>
        /// Needs at least one photo and internet. With no photos, only the activity indicator is
        /// stopped.
        /// </summary>
        private void ArchivierenButton_Clicked(object sender, EventArgs e)
        {
            if (myPhotoPath.Count > 0)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    ((Button)sender).IsEnabled = false;

                    // Only the first path is checked, because a photo can be deleted from the
                    // gallery after it is taken.
                    if (File.Exists(myPhotoPath[0]))
                    {
                        // Free text is sent when the user is not classified or has typed a topic,
                        // with two empty strings filling the unused slots. Otherwise the three
                        // topic fields are sent.
                        if (!UserControl.myUser.WebClassified || mySelectedTopic.Length > 0)
                        {
                            if (ArchivControl.ArchivDocument(myPhotoPath, mySelectedTopic, "", "", mySelectedContainer, mySelectedRight, mySelectedMappeList))
                            {
                                // Only a successful call counts toward the user's archived total.
                                // The message reports PDF or image according to the current
                                // ArchivControl.isConvertToPDF flag.
                                UserControl.myUserSummary.AnzahlArchiviert++;
                                inputPageActivityIndicator.IsRunning = false;
                                if (ArchivControl.isConvertToPDF)
                                {
                                    DisplayAlert("SUCCESS", Path.GetFileName(myPhotoPath[0]) + " wurde als PDF archiviert", "OK"); 
                                }
                                else
                                {
                                    DisplayAlert("SUCCESS", Path.GetFileName(myPhotoPath[0]) + " wurde als Bild archiviert", "OK");
                                }
                            }
                            else
                            {
                                DisplayAlert("Fehlermeldung", Path.GetFileName(myPhotoPath[0]) + " wurde nicht archiviert", "OK");
                            }
                        }
                        else
                        { if (ArchivControl.ArchivDocument(myPhotoPath, mySelectedFirstTopic, mySelectedSecondTopic, mySelectedThirdTopic, mySelectedContainer, mySelectedRight, mySelectedMappeList))
                            {
                                UserControl.myUserSummary.AnzahlArchiviert++;
                                if (ArchivControl.isConvertToPDF)
                                {
                                    DisplayAlert("SUCCESS", Path.GetFileName(myPhotoPath[0]) + " wurde als PDF archiviert", "OK");
                                }
                                else
                                {
                                    DisplayAlert("SUCCESS", Path.GetFileName(myPhotoPath[0]) + " wurde als Bild archiviert", "OK");
                                }
                            }
                            else
                            {
                                DisplayAlert("Fehlermeldung", Path.GetFileName(myPhotoPath[0]) + " wurde nicht archiviert", "OK");
                            }
                        }
                    }
                    else
                    {
                        DisplayAlert("Fehlermeldung", "Die Datei wurde in der Galerie gelöscht und existiert nicht mehr", "OK");
                    }
                    // Runs whether archiving succeeded or not, and none of the alerts above are
                    // awaited, so the reset happens while a message is still on screen. With the
                    // keep-input switch on, the selections survive for the next document, but the
                    // switch is turned off so it applies once. Photos are always dropped, and the
                    // button disabled above stays off until a change handler enables it again.
                    if (eingabeBehaltenSwitch.IsToggled == false)
                    {
                        ResetElements();
                        ResetLayout();
                    }
                    this.eingabeBehaltenSwitch.IsToggled = false;
                    DeleteImage();
                }
                else
                {
                    DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
                }

            }

            inputPageActivityIndicator.IsRunning = false;
        }

        /// <summary>
        /// Flips the flag instead of copying e.Value, so the flag follows the switch only while
        /// both start in step.
        /// </summary>
        private void PdfSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            ArchivControl.isConvertToPDF = !ArchivControl.isConvertToPDF;
        }

        /// <summary>
        /// Starts the indicator when the button is pressed, and ArchivierenButton_Clicked stops it
        /// again at its end.
        /// </summary>
        private void ArchivierenButton_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (archivierenButton.IsPressed)
            {
                inputPageActivityIndicator.IsRunning = true;
            }
            
        }
    }
}
