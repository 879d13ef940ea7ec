/*
 * Searches a remote store for documents, containers and folders ("Mappen") and shows the results
 * on one page with three switchable layouts, using the static DokumentFindenControl,
 * ContainerControl, MappenControl and TreeViewControl classes for both server calls and shared
 * state. Document and folder results are paged: each search first asks for a total count, then
 * loads one page, and the shared zurück/weiter menu moves the static start offsets by the search
 * limit before reloading. Picking a document downloads it into a temporary file and pushes
 * WebViewPage, which receives the path and name through static DokumentFindenControl fields. In
 * picker mode, when MappenControl.inputMappeIsEnable is set, only the folder layout is usable, and
 * choosing a folder stores it in MappenControl.selectedInputMappe and pops the page. Folder
 * navigation also builds a row of breadcrumb buttons whose clicks go back through the same
 * selection handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindPage : ContentPage
    {
        /// <summary>
        /// Named XAML elements exist only after InitializeComponent, so it runs first.
        /// ResetContainerInfos then reads selectedContainerFrame.IsVisible, and the final branch
        /// chooses the layout shown at start. In picker mode the entry is pre-filled from
        /// MappenControl.inputMappeSearchText, and MappenButton_Clicked runs the folder search at
        /// once because inputMappeIsEnable is true.
        /// </summary>
        public FindPage()
        {
            InitializeComponent();
            // At this point the width field still holds its default value, because only
            // OnSizeAllocated assigns it.
            mappenMenuLayout.WidthRequest = width;
            ResetDocLayoutElements();
            ResetContainerInfos();
            if (MappenControl.inputMappeIsEnable)
            {
                EnableOnlyMappenLayout();
                mappenEntry.Text = MappenControl.inputMappeSearchText;
                MappenButton_Clicked(mappenButton, new EventArgs());
            }
            else
            {
                DokumenteButton_Clicked(dokumenteButton, new EventArgs());
            }
        }

        /// <summary>
        /// Last page size reported by OnSizeAllocated.
        /// </summary>
        double width;
        double height;
        DocTreeNode mySelectedDoc;
        List<DocTreeNode> foundList;

        /// <summary>
        /// Container the user last tapped in containerListView. ContainerListView_ItemTapped
        /// compares it by reference to detect a second tap on the same row.
        /// </summary>
        DocTreeNode mySelectedContainer;
        DocTreeNode docSearchContainer;

        /// <summary>
        /// Folder reached through a breadcrumb button. While it is non-null, LoadFilteredMappen
        /// pages this folder's children ahead of any other source. A new search and a tree
        /// selection both reset it to null.
        /// </summary>
        MapTreeNode mySelectedMappe;
        /// <summary>
        /// Text of the last folder search, kept so LoadFilteredMappen can request further pages of
        /// the same query.
        /// </summary>
        string mappenSearchText = "";

        bool buttonIsSelected;
        /// <summary>
        /// Set when a breadcrumb button is clicked and cleared on every selection. While it is
        /// non-null, MappenTreeView_PropertyChanging stops the activity indicator.
        /// </summary>
        MapTreeNode mySelectedButton;

        List<MapTreeNode> listOfMapButton = new List<MapTreeNode>();
        /// <summary>
        /// Tree nodes that already have a breadcrumb button in mappenMenuLayout, in the order they
        /// were added. A clicked button is matched back to its node by text, and the list prevents
        /// a second button for the same node.
        /// </summary>
        List<TreeViewNode> listOfTreeViewButton = new List<TreeViewNode>();

        protected override void OnSizeAllocated(double width, double height)
        {
            // The base call keeps the normal layout pass. The fields are written only when the
            // size actually changes.
            base.OnSizeAllocated(width, height);
            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;
            }
        }
        /// <summary>
        /// Show Documents Layout
        /// </summary>
        void DokumenteButton_Clicked(object sender, EventArgs e)
        {
            // A container counts as chosen when its text is non-empty.
            // SelectedContainerLabel_Tapped resets it to an empty-text node rather than null, so
            // this Length check stays valid.
            if (DokumentFindenControl.selectedContainer.text.Length > 0)
            {
                selectedContainerFrame.IsVisible = true;
                // The leading "x" reads as a remove mark. Tapping the label runs
                // SelectedContainerLabel_Tapped, which clears the choice.
                selectedContainerLabel.Text = "x   " + DokumentFindenControl.selectedContainer.text;
            }
            ToggelButtons(sender);
        }
        /// <summary>
        /// Opens the tapped document. LoadDokument returns an empty string (nothing happens),
        /// "NORIGHT" (access alert) or a relative path. That path is downloaded into a fixed
        /// temporary file, then WebViewPage is pushed.
        /// </summary>
        async void DocTreeView_SelectedItemChanged(object sender, EventArgs e)
        {
            if(Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                DocTreeNode myNode = docTreeView.SelectedItem.BindingContext as DocTreeNode;
                // A node with ID 0 is never loaded, so tapping it does nothing.
                if (myNode.ID == 0)
                {
                    return;
                }
                else
                {
                    String res = DokumentFindenControl.LoadDokument(myNode);
                    if (res.Length > 0)
                    {
                        if (res.Equals("NORIGHT"))
                        {
                            DisplayAlert("Kein Zugriff", "Sie haben kein Recht, das Dokument " + myNode.DisplayText + " zu öffnen", "OK");
                        }
                        else
                        {
                            // The first character of the server answer is dropped before appending
                            // to APPLINK. For example, an answer "xdir/a.docx" gives APPLINK +
                            // "dir/a.docx", with extension ".docx" and isLoadDocPdf false.
                            String filePath = AppConfiguration.APPLINK + res.Substring(1);
                            String fileExtension = filePath.Substring(filePath.LastIndexOf("."));
                            // EndsWith is case-sensitive here, so a path ending in ".PDF" is not
                            // treated as PDF and is written as "temp.PDF".
                            DokumentFindenControl.isLoadDocPdf = filePath.EndsWith("pdf");

                            try
                            {
                                byte[] documentBytes = null;
                                using (WebClient wc = new WebClient())
                                {
                                    // The page stays responsive until the whole file has been
                                    // received.
                                    documentBytes = await wc.DownloadDataTaskAsync(filePath);
                                }

                                // One fixed file name per extension, so opening a document
                                // overwrites the previous temporary file of the same type.
                                String tempFilePath = "temp.pdf";
                                if (!DokumentFindenControl.isLoadDocPdf)
                                {
                                    tempFilePath = "temp" + fileExtension;
                                }
                                String path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), tempFilePath);
                                File.WriteAllBytes(path, documentBytes);

                                // WebViewPage reads these static fields, so they must be set
                                // before the page is pushed.
                                DokumentFindenControl.loadDocUri = path;
                                DokumentFindenControl.myDocName = myNode.fullName;
                                Navigation.PushAsync(new WebViewPage());
                            }
                            catch (Exception ex)
                            {
                                DisplayAlert("Fehlermeldung!", ex.Message, "OK");
                            }
                        }
                    }
                }
            }
            else
            {
                DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
            }
        }
        /// <summary>
        /// Starts a new document search. It resets the paging offset and total, counts hits first,
        /// and only then fetches the first page. The date range is used only while dateLayout is
        /// enabled, which DateSwitch_Toggled controls.
        /// </summary>
        void SuchenDokumenteButton_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                List<DocTreeNode> docList = new List<DocTreeNode>();
                int totalDocuments = 0;
                TreeViewControl.docsNumber = 0;

                // Refreshes the container details to match whether a container is still chosen.
                ResetContainerInfos();

                menuLayout.IsVisible = false;

                DokumentFindenControl.totalDocCount = 0;
                DokumentFindenControl.searchStart = 0;
                // Clears the folder tree's selection, which LoadFilteredMappen would otherwise
                // treat as its paging source.
                if (mappenTreeView.SelectedItem != null)
                {
                    TreeViewNode myNode = mappenTreeView.SelectedItem;
                    myNode.IsSelected = false;
                }

                if (!dateLayout.IsEnabled)
                {
                    // With the date filter off, both date arguments are empty strings. With it on,
                    // the picker dates are sent in yyyyMMdd form.
                    totalDocuments = DokumentFindenControl.GetCount(dokumenteEntry.Text, "", "");
                    if (totalDocuments > 0)
                    {
                        DokumentFindenControl.totalDocCount = totalDocuments;
                        // The paging menu is set up before the first page is fetched, using the
                        // total count just stored.
                        StartManageDocumentsMenuLayout();
                        docList = DokumentFindenControl.GetDokuments(dokumenteEntry.Text, "", "");
                    }
                }
                else
                {
                    totalDocuments = DokumentFindenControl.GetCount(dokumenteEntry.Text, vonDatePicker.Date.ToString("yyyyMMdd"), bisDatePicker.Date.ToString("yyyyMMdd"));
                    if (totalDocuments > 0)
                    {
                        DokumentFindenControl.totalDocCount = totalDocuments;
                        StartManageDocumentsMenuLayout();
                        docList = DokumentFindenControl.GetDokuments(dokumenteEntry.Text, vonDatePicker.Date.ToString("yyyyMMdd"), bisDatePicker.Date.ToString("yyyyMMdd"));
                    }
                }

                // A first entry whose amount is "0" counts as no hits, even when the list is not
                // empty.
                if (docList.Count > 0 && !docList[0].amount.Equals("0"))
                {
                    docTreeView.RootNodes = TreeViewControl.ProcessDocTreeNodes(docList);
                    docTreeView.IsVisible = true;
                    // The label shows the overall total from GetCount, not the number of rows on
                    // this page.
                    dokErgebnisLabel.Text = DokumentFindenControl.totalDocCount + " Suchergebnisse";
                }
                else
                {
                    docTreeView.IsVisible = false;
                    docTreeView.RootNodes = new List<TreeViewNode>();
                    dokErgebnisLabel.Text = "Keine Suchergebnisse ";
                }
            }
            else
            {
                DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
            }
            // SuchenDokumenteButton_PropertyChanged started the indicator on press. It is stopped
            // here on every path, including the offline branch.
            dokumenteSuchenActivityIndicator.IsRunning = false;
        }
        /// <summary>
        /// Shows the paging menu only when the hits exceed one page. For example, with a limit of
        /// 10 and 35 hits the menu appears with zurück disabled and weiter enabled. With 10 hits or
        /// fewer it stays hidden.
        /// </summary>
        void StartManageDocumentsMenuLayout()
        {
            if (DokumentFindenControl.totalDocCount > DokumentFindenControl.searchLimit)
            {
                menuLayout.IsVisible = true;
                zurueckButton.IsEnabled = false;
                weiterButton.IsEnabled = true;
            }
            else
            {
                menuLayout.IsVisible = false;
            }
        }
        void DateSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // dateLayout.IsEnabled is the flag both document search paths read to decide on date
            // filtering. The colour change only shows that state.
            if (dateSwitch.IsToggled)
            {
                dateLayout.IsEnabled = true;
                vonDateLabel.TextColor = Color.Black;
                vonDatePicker.TextColor = Color.Black;
                bisDateLabel.TextColor = Color.Black;
                bisDatePicker.TextColor = Color.Black;
            }
            else
            {
                dateLayout.IsEnabled = false;
                vonDateLabel.TextColor = Color.Gray;
                vonDatePicker.TextColor = Color.Gray;
                bisDateLabel.TextColor = Color.Gray;
                bisDatePicker.TextColor = Color.Gray;
            }
        }
        void ResetDocLayoutElements()
        {
            mySelectedDoc = new DocTreeNode();
        }
        
        void SuchenDokumenteButton_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Starts the indicator while the search button is held down. The Clicked handler stops
            // it after the results are in.
            if (suchenDokumenteButton.IsPressed)
            {
                dokumenteSuchenActivityIndicator.IsRunning = true;
            }
        }
        /// <summary>
        /// Reloads the current document page after ZurueckButton_Clicked or WeiterButton_Clicked
        /// has already moved DokumentFindenControl.searchStart. The total is not recounted, and the
        /// query is rebuilt from the entry text and date switch as they are now.
        /// </summary>
        void LoadFilteredDocuments()
        {
            List<DocTreeNode> docList = new List<DocTreeNode>();

            if (!dateLayout.IsEnabled)
            {
                docList = DokumentFindenControl.GetDokuments(dokumenteEntry.Text, "", "");
            }
            else
            {
                docList = DokumentFindenControl.GetDokuments(dokumenteEntry.Text, vonDatePicker.Date.ToString("yyyyMMdd"), bisDatePicker.Date.ToString("yyyyMMdd"));
            }

            if (docList.Count > 0 && !docList[0].amount.Equals("0"))
            {
                docTreeView.RootNodes = TreeViewControl.ProcessDocTreeNodes(docList);
                docTreeView.IsVisible = true;
                dokErgebnisLabel.Text = DokumentFindenControl.totalDocCount + " Suchergebnisse";
            }
            else
            {
                docTreeView.IsVisible = false;
                docTreeView.RootNodes = new List<TreeViewNode>();
                // On no hits, the first returned entry's DisplayText becomes the status message.
                dokErgebnisLabel.Text = docList[0].DisplayText;
            }
            dokumenteSuchenActivityIndicator.IsRunning = false;
        }

        /// <summary>
        /// Show Container Layout 
        /// </summary>
        void ContainerButton_Clicked(object sender, EventArgs e)
        {
            // Switches layouts first, then rebuilds the container details for whatever container
            // is currently chosen.
            ToggelButtons(sender);
            ResetContainerInfos();
        }
        void ContainerSearchbar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every keystroke. Only text longer than two characters reaches the server, so
            // "ab" shows "0 Suchergebnisse" without a request while "abc" sends one.
            String search = ((SearchBar)sender).Text;

            containerListView.IsVisible = false;
            containerInfoLabel.Text = "";
            containerInfoLabel.IsVisible = false;

            if (search.Length > 2)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    List<DocTreeNode> containerList = ContainerControl.GetContainer(search);
                    // A first element with ID 0 means no hits, and its DisplayText is shown as the
                    // message instead of the list.
                    if (containerList.ElementAt(0).ID != 0)
                    {
                        containerListView.IsVisible = true;
                        containerListView.ItemsSource = containerList;
                        containerErgebnisLabel.Text = containerList.Count + " Suchergebnisse";
                    }
                    else
                    {
                        containerErgebnisLabel.Text = containerList.ElementAt(0).DisplayText;
                        containerListView.IsVisible = false;
                        containerInfoLabel.IsVisible = false;
                    }
                }
                else
                {
                    DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
                }
            }
            else
            {
                containerErgebnisLabel.Text = "0 Suchergebnisse";
            }
        }
        void ContainerListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Tapping the already chosen container again deselects it. Otherwise the tapped
                // row becomes the choice.
                DocTreeNode row = (DocTreeNode)((ListView)sender).SelectedItem;
                if (mySelectedContainer == row)
                {
                    // An empty-text node is used rather than null, because other code reads
                    // .text.Length on the stored container.
                    mySelectedContainer = new DocTreeNode() { text = "" };
                    selectedContainerFrame.IsVisible = false;
                }
                else
                {
                    selectedContainerFrame.IsVisible = true;
                    mySelectedContainer = row;
                }
                // The shared selectedContainer is updated before ResetContainerInfos, which reads
                // it together with the frame visibility just set.
                DokumentFindenControl.selectedContainer = mySelectedContainer;
                ResetContainerInfos();
            }
            else
            {
                DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
            }
        }
        void SelectedContainerLabel_Tapped(object sender, EventArgs e)
        {
            // Clears both the page's and the shared container choice, using empty-text nodes so
            // later Length checks keep working.
            selectedContainerFrame.IsVisible = false;
            mySelectedContainer = new DocTreeNode() { text = "" };
            DokumentFindenControl.selectedContainer = new DocTreeNode() { text = "" };
        }
        /// <summary>
        /// The frame's visibility serves as the flag for whether a container is chosen. When it is
        /// visible, the label lists name, street, postcode with city, phone and e-mail of the
        /// shared selectedContainer.
        /// </summary>
        void ResetContainerInfos()
        {
            if (selectedContainerFrame.IsVisible)
            {
                containerInfoLabel.Text = "Name:" + "\n\n" + DokumentFindenControl.selectedContainer.text +
                                          "\n\n" + "Adresse" + "\n\n" + DokumentFindenControl.selectedContainer.street +
                                          "\n\n" + DokumentFindenControl.selectedContainer.plz + " " +
                                          DokumentFindenControl.selectedContainer.city + "\n\n" + "Telefonnummer" + "\n\n" +
                                          DokumentFindenControl.selectedContainer.phonenumber + "\n\n" + "E-Mail" +
                                          "\n\n" + DokumentFindenControl.selectedContainer.email;

                containerInfoLabel.IsVisible = true;

            }
            else
            {
                containerInfoLabel.IsVisible = false;
                containerInfoLabel.Text = "";
            }
        }
        void ResetContainerLayoutElements()
        {
            mySelectedContainer = new DocTreeNode() { text = "" };
            DokumentFindenControl.selectedContainer = new DocTreeNode() { text = "" };
            docSearchContainer = new DocTreeNode() { text = "" };

        }

        /// <summary>
        /// Show Maps Layout
        /// </summary>
        void MappenButton_Clicked(object sender, EventArgs e)
        {
            // In picker mode a switch to the folder layout immediately re-runs the search with the
            // entry text.
            ToggelButtons(sender);
            if (MappenControl.inputMappeIsEnable)
            {
                SuchenMappenButton_Clicked(sender, e);
            }
        }
        /// <summary>
        /// Starts a folder search from scratch: it resets paging, clears the tree and breadcrumbs,
        /// and forgets the last chosen folder. It then counts and loads the first page. Also
        /// reached from HauptEbeneButton_Clicked with the Hauptebene button as sender.
        /// </summary>
        void SuchenMappenButton_Clicked(object sender, EventArgs e)
        {
            MappenControl.searchMappenStart = 0;
            MappenControl.totalMappenCount = 0;
            int totalMappen = 0;

            mappenTreeView.RootNodes = new List<TreeViewNode>();
            mappenTreeView.IsVisible = false;
            hauptEbeneButton.IsEnabled = false;
            mappenMenuLayout.IsVisible = false;
            List<MapTreeNode> mappenList = new List<MapTreeNode>();
            // The breadcrumb bookkeeping is emptied together with the buttons removed below, so
            // new breadcrumbs can be built for the fresh results.
            listOfTreeViewButton = new List<TreeViewNode>();
            mappenErgebnisLabel.Text = "Keine Suchergebnisse";

            string searchText = "";

            //remove buttonmenu elements
            for (var i = 1; i < mappenMenuLayout.Children.ToList().Count;)
            {
                // i never advances: each pass removes the child at index 1, so the loop ends when
                // only the first child of mappenMenuLayout is left.
                mappenMenuLayout.Children.Remove(mappenMenuLayout.Children[i]);
            }

            // Only the Hauptebene button takes this branch. It becomes enabled only after a folder
            // has been chosen.
            if (sender.Equals(hauptEbeneButton))
            {
                // A fixed three-character pattern, so it passes the length check below.
                searchText = "%%%";
            }
            else
            {
                searchText = mappenEntry.Text;
            }
            // A new search leaves the folder chosen before, so paging pages this search.
            mappenSearchText = searchText;
            mySelectedMappe = null;
            if (mappenTreeView.SelectedItem != null)
            {
                mappenTreeView.SelectedItem.IsSelected = false;
            }

            // Searches with two characters or fewer send nothing, and the label stays at "Keine
            // Suchergebnisse".
            if (searchText.Length > 2)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    totalMappen = MappenControl.GetMappenCount(searchText);
                    if (totalMappen > 0)
                    {
                        MappenControl.totalMappenCount = totalMappen;
                        // The folder results share menuLayout and the paging buttons with the
                        // document search.
                        if (totalMappen > MappenControl.searchLimit)
                        {
                            menuLayout.IsVisible = true;
                            zurueckButton.IsEnabled = false;
                            weiterButton.IsEnabled = true;
                        }
                        else
                        {
                            menuLayout.IsVisible = false;
                        }
                        mappenList = MappenControl.GetMappen(searchText);
                    }

                    // No tree is shown when the list is null, empty, or starts with an ID 0 entry.
                    // The tree then stays empty from the reset above.
                    if (mappenList != null && mappenList.Count > 0 && mappenList[0].ID != 0)
                    {
                        mappenTreeView.RootNodes = TreeViewControl.ProcessMapTreeNodes(mappenList);
                        mappenTreeView.IsVisible = true;
                        mappenMenuLayout.IsVisible = true;
                        mappenErgebnisLabel.Text = totalMappen + " Suchergebnisse";
                    }
                }
                else
                {
                    DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
                }
            }
            mappenSuchenActivityIndicator.IsRunning = false;
        }
        /// <summary>
        /// Handles two entry points: a tree row selection, and a breadcrumb button click (sender is
        /// a Button). Paging state is reset for the chosen node. In picker mode the node is
        /// returned and the page pops. Otherwise a node of Type 0 has its children listed as a
        /// folder, and Type 1 is opened as a document.
        /// </summary>
        async void MappenTreeView_SelectedItemChanged(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                MappenControl.searchMappenStart = 0;
                MappenControl.totalMappenCount = 0;
                mySelectedButton = null;
                menuLayout.IsVisible = false;
                weiterButton.IsEnabled = false;
                zurueckButton.IsEnabled = false;

                if (mappenTreeView.SelectedItem != null && !(sender is Button))
                {
                    mappenSuchenActivityIndicator.IsRunning = !mappenTreeView.SelectedItem.IsSelected;
                }
                else
                {
                    Button button = (Button)sender;
                    mappenSuchenActivityIndicator.IsRunning = !button.IsPressed;
                }

                MapTreeNode myNode = new MapTreeNode();
                TreeViewNode newNode = new TreeViewNode();

                if (sender is Button)
                {
                    Button button = (Button)sender;
                    String buttonText = button.Text;
                    mappenTreeView.SelectedItem.IsSelected = false;
                    // Finds the clicked button's node by comparing button text with node text; the
                    // first match wins. Nodes checked before the match re-enable the button, so it
                    // ends up disabled if a match is found and enabled if none is.
                    for (var i = 0; i < listOfTreeViewButton.Count; i++)
                    {
                        TreeViewNode treeViewNode = listOfTreeViewButton[i];
                        MapTreeNode tmpMappe = treeViewNode.BindingContext as MapTreeNode;

                        if (tmpMappe.text.Equals(buttonText))
                        {
                            myNode = tmpMappe;
                            mySelectedButton = myNode;
                            mySelectedMappe = myNode;
                            newNode = treeViewNode;
                            button.IsEnabled = false;
                            break;
                        }
                        else
                        {
                            button.IsEnabled = true;
                        }
                    }
                    // j stays fixed and every later child is removed, trimming the breadcrumbs
                    // after the clicked one. For example, children [first, A, B, C] with B clicked
                    // gives j = 3, so C is removed and three children remain.
                    for (var j = mappenMenuLayout.Children.IndexOf(button) + 1; j < mappenMenuLayout.Children.ToList().Count;)
                    {
                        mappenMenuLayout.Children.Remove(mappenMenuLayout.Children[j]);
                    }
                }
                else
                {
                    myNode = mappenTreeView.SelectedItem.BindingContext as MapTreeNode;
                    newNode = mappenTreeView.SelectedItem;
                    // A tree selection clears the breadcrumb folder, so paging falls back to the
                    // tree's selected item in LoadFilteredMappen.
                    mySelectedMappe = null;
                }
                // Any choice enables the Hauptebene button, which restarts the folder search with
                // the fixed pattern.
                hauptEbeneButton.IsEnabled = true;

                // In picker mode no listing or opening happens: the choice is stored, with an
                // empty-text node for ID 0, and the page pops back.
                if (MappenControl.inputMappeIsEnable)
                {
                    if (myNode.ID == 0)
                    {
                        MappenControl.selectedInputMappe = new MapTreeNode() { text = "" };
                    }
                    else
                    {
                        MappenControl.selectedInputMappe = myNode;
                    }
                    Navigation.PopAsync();
                }
                else
                {
                    if (myNode.ID == 0)
                    {
                        return;
                    }

                    if (myNode.Type == 0)
                    {
                        if (!(sender is Button))
                        {
                            // All existing breadcrumb buttons are re-enabled before the new path
                            // is added.
                            foreach (Button butt in mappenMenuLayout.Children.ToList())
                            {
                                butt.IsEnabled = true;
                            }

                            TreeViewNode currentNode;
                            currentNode = newNode;
                            List<Button> tmpChildren = new List<Button>();
                            // Walks from the selected node up to the root. Each ancestor that has
                            // no breadcrumb yet gets a button, collected leaf-first.
                            while (currentNode.ParentTreeViewItem != null)
                            {
                                Button parentNodeButton = new Button()
                                {
                                    //automatically set buttoncolor and textcolor so you will unnderstand they are buttons
                                    CornerRadius = 10,
                                    BorderWidth = 1,
                                    BorderColor = Color.Black,
                                    BackgroundColor = Color.LightGray,
                                    IsEnabled = true,
                                    TextColor = Color.Blue,
                                    Text = (currentNode.ParentTreeViewItem.BindingContext as MapTreeNode).text
                                };
                                // Breadcrumb clicks come back into this same handler, and their
                                // press state drives the folder indicator.
                                parentNodeButton.Clicked += MappenTreeView_SelectedItemChanged;
                                parentNodeButton.PropertyChanged += SuchenMappenButton_PropertyChanged;
                                if (!listOfTreeViewButton.Contains(currentNode.ParentTreeViewItem))
                                {
                                    listOfTreeViewButton.Add(currentNode.ParentTreeViewItem);
                                    tmpChildren.Add(parentNodeButton);
                                }
                                currentNode = currentNode.ParentTreeViewItem;
                            }
                            // Adds the collected buttons in reverse so the root comes first. For C
                            // under B under A, tmpChildren is [B, A], so A then B are added,
                            // followed by C's own button.
                            for (var i = tmpChildren.Count-1; i >= 0 ; i--)
                            {
                                mappenMenuLayout.Children.Add(tmpChildren[i]);
                            }

                            // The current folder's button is added disabled, since clicking it
                            // would reload the level already shown.
                            Button selectedMappeButton = new Button()
                            {
                                //automatically set buttoncolor and textcolor so you will unnderstand they are buttons
                                CornerRadius = 10,
                                BorderWidth = 1,
                                BorderColor = Color.Black,
                                BackgroundColor = Color.LightGray,
                                IsEnabled = false,
                                TextColor = Color.Blue,
                                Text = myNode.text
                            };
                            selectedMappeButton.Clicked += MappenTreeView_SelectedItemChanged;
                            selectedMappeButton.PropertyChanged += SuchenMappenButton_PropertyChanged;
                            // The current node's button is added only once. If the node is already
                            // listed, the existing button is kept.
                            if (!listOfTreeViewButton.Contains(newNode))
                            {
                                mappenMenuLayout.Children.Add(selectedMappeButton);
                                listOfTreeViewButton.Add(newNode);
                            }
                        }

                        List<MapTreeNode> mappenList = new List<MapTreeNode>();
                        // As with a search, the child count is fetched first to set up paging,
                        // then the first page of children is loaded.
                        int totalMappen = MappenControl.GetChildrenCount(myNode);
                        if (totalMappen > 0)
                        {
                            MappenControl.totalMappenCount = totalMappen;
                            if (totalMappen > MappenControl.searchLimit)
                            {
                                menuLayout.IsVisible = true;
                                zurueckButton.IsEnabled = false;
                                weiterButton.IsEnabled = true;
                            }
                            else
                            {
                                menuLayout.IsVisible = false;
                            }
                            mappenList = MappenControl.GetMappeChildren(myNode);
                        }

                        // The label is reset first, so it stays "Keine Suchergebnisse" when the
                        // count is zero or the list has no valid entries.
                        mappenErgebnisLabel.Text = "Keine Suchergebnisse";
                        if (mappenList != null)
                        {
                            if (mappenList.Count > 0 && mappenList[0].ID != 0)
                            {
                                mappenTreeView.RootNodes = TreeViewControl.ProcessMapTreeNodes(mappenList);
                                mappenTreeView.IsVisible = true;
                                mappenErgebnisLabel.Text = MappenControl.totalMappenCount + " Suchergebnisse";
                            }
                            else
                            {
                                mappenTreeView.RootNodes = new List<TreeViewNode>();
                                mappenTreeView.IsVisible = false;
                            }
                        }
                        mappenSuchenActivityIndicator.IsRunning = false;
                    }
                    if (myNode.Type == 1)
                    {
                        mappenSuchenActivityIndicator.IsRunning = false;
                        // Builds a DocTreeNode from the folder entry so the same LoadDokument,
                        // download and WebViewPage steps used for document results apply. The
                        // node's topic becomes the displayed document name.
                        DocTreeNode theDocNode = new DocTreeNode();
                        theDocNode.ID = myNode.ID;
                        theDocNode.topic = myNode.text;
                        String res = DokumentFindenControl.LoadDokument(theDocNode);
                        if (res.Length > 0)
                        {
                            if (res.Equals("NORIGHT"))
                            {
                                DisplayAlert("Kein Zugriff", "Sie haben kein Recht, das Dokument " + theDocNode.DisplayText + " zu öffnen", "OK");
                            }
                            else
                            {
                                String filePath = AppConfiguration.APPLINK + res.Substring(1);
                                String fileExtension = filePath.Substring(filePath.LastIndexOf("."));
                                DokumentFindenControl.isLoadDocPdf = filePath.EndsWith("pdf");

                                try
                                {
                                    byte[] documentBytes = null;
                                    using (WebClient wc = new WebClient())
                                    {
                                        documentBytes = await wc.DownloadDataTaskAsync(filePath);
                                    }

                                    String tempFilePath = "temp.pdf";
                                    if (!DokumentFindenControl.isLoadDocPdf)
                                    {
                                        tempFilePath = "temp" + fileExtension;
                                    }
                                    String path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), tempFilePath);
                                    File.WriteAllBytes(path, documentBytes);

                                    DokumentFindenControl.loadDocUri = path;
                                    DokumentFindenControl.myDocName = theDocNode.topic;
                                    Navigation.PushAsync(new WebViewPage());
                                }
                                catch (Exception ex)
                                {
                                    DisplayAlert("Fehlermeldung!", ex.Message, "OK");
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
            }
        }
        void EbeneClicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Delegates only when online. The handler it calls checks connectivity again and
                // alerts when offline.
                MappenTreeView_SelectedItemChanged(sender, e);
            }
        }
        void HauptEbeneButton_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Passes its own sender, so SuchenMappenButton_Clicked takes the fixed-pattern
                // branch instead of reading mappenEntry.
                SuchenMappenButton_Clicked(sender, e);
            }
            else
            {
                DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
            }
        }
        void SuchenMappenButton_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Starts the folder indicator when the sending button is pressed or a tree item is
            // marked selected. Attached to breadcrumb buttons created in
            // MappenTreeView_SelectedItemChanged.
            if ((sender as Button).IsPressed || (mappenTreeView.SelectedItem != null && mappenTreeView.SelectedItem.IsSelected))
            {
                mappenSuchenActivityIndicator.IsRunning = true;
            }
        }
        void MappenTreeView_PropertyChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e)
        {
            // Stops the indicator when the search button is pressed, a breadcrumb was the last
            // choice, or no folder has been chosen yet. Otherwise it runs only while the tree's
            // selected item is not yet marked selected.
            if (suchenMappenButton.IsPressed || mySelectedButton != null || !hauptEbeneButton.IsEnabled)
            {
                mappenSuchenActivityIndicator.IsRunning = false;
            }
            else
            {
                if (mappenTreeView.SelectedItem != null)
                {
                    if (mappenTreeView.SelectedItem.IsSelected)
                    {
                        mappenSuchenActivityIndicator.IsRunning = false;
                    }
                    else
                    {
                        mappenSuchenActivityIndicator.IsRunning = true;
                    }
                }
            }
        }
        /// <summary>
        /// Sources are checked in order, and an earlier one wins even if a later one is also set.
        /// mySelectedMappe is set by breadcrumb clicks and cleared by every new search or tree
        /// selection.
        /// </summary>
        void LoadFilteredMappen()
        {
            // The count shown comes from MappenControl.totalMappenCount, set by the last search or
            // selection. An empty or invalid page leaves the tree and label as they were.
            List<MapTreeNode> mappenList = new List<MapTreeNode>();

            if (mySelectedMappe != null)
            {
                mappenList = MappenControl.GetMappeChildren(mySelectedMappe);
            }
            else
            {
                if (mappenTreeView.SelectedItem != null && mappenTreeView.SelectedItem.IsSelected)
                {
                    mappenList = MappenControl.GetMappeChildren((mappenTreeView.SelectedItem.BindingContext as MapTreeNode));
                }
                else
                {
                    mappenList = MappenControl.GetMappen(mappenSearchText);
                }
            }

            if (mappenList != null && mappenList.Count > 0 && mappenList[0].ID != 0)
            {
                mappenTreeView.RootNodes = TreeViewControl.ProcessMapTreeNodes(mappenList);
                mappenTreeView.IsVisible = true;
                mappenMenuLayout.IsVisible = true;
                mappenErgebnisLabel.Text = MappenControl.totalMappenCount + " Suchergebnisse";
            }

            mappenSuchenActivityIndicator.IsRunning = false;
        }

        /// <summary>
        /// Show Workflows Layout
        /// </summary>
        void WorkflowsButton_Clicked(object sender, EventArgs e)
        {
            ToggelButtons(sender);
        }
        void wflListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Stores the tapped workflow in WflControl and loads its info before pushing
            // WorkflowsPage, so the new page finds it ready.
            WflTreeNode row = (WflTreeNode)((ListView)sender).SelectedItem;
            WflControl.mySelectedWfl = row;
            WflControl.GetWorkflowInfo(WflControl.mySelectedWfl);
            Navigation.PushAsync(new WorkflowsPage());
        }

        void ToggelButtons(Object sender)
        {
            // Every layout switch hides the paging menu and disables both paging buttons, so no
            // paging state carries over between layouts. A sender that matches none of the three
            // buttons gets only this reset.
            menuLayout.IsVisible = false;
            weiterButton.IsEnabled = false;
            zurueckButton.IsEnabled = false;
            if (sender == FindByName("dokumenteButton"))
            {
                dokumenteLayout.IsVisible = true;
                dokumenteButton.BackgroundColor = Color.LightGray;
                containerLayout.IsVisible = false;
                containerButton.BackgroundColor = Color.White;
                mappenLayout.IsVisible = false;
                mappenButton.BackgroundColor = Color.White;
            }
            else if (sender == FindByName("containerButton"))
            {
                containerLayout.IsVisible = true;
                containerButton.BackgroundColor = Color.LightGray;
                dokumenteLayout.IsVisible = false;
                dokumenteButton.BackgroundColor = Color.White;
                mappenLayout.IsVisible = false;
                mappenButton.BackgroundColor = Color.White;
            }
            else if (sender == FindByName("mappenButton"))
            {
                mappenLayout.IsVisible = true;
                mappenButton.BackgroundColor = Color.LightGray;
                dokumenteLayout.IsVisible = false;
                dokumenteButton.BackgroundColor = Color.White;
                containerLayout.IsVisible = false;
                containerButton.BackgroundColor = Color.White;
            }
        }

        void EnableOnlyMappenLayout()
        {
            // Picker mode leaves only the folder layout reachable.
            dokumenteButton.IsEnabled = false;
            containerButton.IsEnabled = false;
        }

        /// <summary>
        /// page-controll (zurück/weiter)
        /// </summary>
        void ZurueckButton_Clicked(object sender, EventArgs e)
        {
            // Moves back one page. zurück stays enabled only if a full page exists before the new
            // offset. For example, with a limit of 10, an offset of 20 becomes 10 and stays
            // enabled, then 0 and is disabled. weiter is always re-enabled.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                weiterButton.IsEnabled = true;
                // The document layout is checked first, so folder paging runs only when the
                // document layout is hidden.
                if (dokumenteLayout.IsVisible)
                {
                    DokumentFindenControl.searchStart = DokumentFindenControl.searchStart - DokumentFindenControl.searchLimit;
                    zurueckButton.IsEnabled = DokumentFindenControl.searchStart - DokumentFindenControl.searchLimit >= 0;
                    LoadFilteredDocuments();
                }
                else if (mappenLayout.IsEnabled)
                {
                    MappenControl.searchMappenStart = MappenControl.searchMappenStart - MappenControl.searchLimit;
                    zurueckButton.IsEnabled = MappenControl.searchMappenStart - MappenControl.searchLimit >= 0;
                    LoadFilteredMappen();
                }
            }
            else
            {
                DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
            }
        }
        void ZurueckButton_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (zurueckButton.IsPressed)
            {
                // Starts the indicator of whichever layout is visible while the button is pressed.
                // LoadFilteredDocuments or LoadFilteredMappen stops it.
                dokumenteSuchenActivityIndicator.IsRunning = dokumenteLayout.IsVisible;
                mappenSuchenActivityIndicator.IsRunning = mappenLayout.IsVisible;
            }
        }
        /// <summary>
        /// Moves forward one page. weiter is disabled once the new offset reaches the total or at
        /// most one page remains. For example, with a limit of 10 and 35 hits the offset goes 10
        /// and 20 with weiter enabled, then 30, where 5 remain and weiter is disabled.
        /// </summary>
        void WeiterButton_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (dokumenteLayout.IsVisible)
                {
                    DokumentFindenControl.searchStart = DokumentFindenControl.searchStart + DokumentFindenControl.searchLimit;
                    zurueckButton.IsEnabled = DokumentFindenControl.searchStart > 24;
                    weiterButton.IsEnabled = !((DokumentFindenControl.searchStart >= DokumentFindenControl.totalDocCount)
                                               || DokumentFindenControl.totalDocCount - DokumentFindenControl.searchStart <= DokumentFindenControl.searchLimit);
                    LoadFilteredDocuments();

                }
                else if (mappenLayout.IsVisible)
                {
                    // The folder branch uses MappenControl's own offset and total, independent of
                    // the document offset.
                    MappenControl.searchMappenStart = MappenControl.searchMappenStart + MappenControl.searchLimit;
                    zurueckButton.IsEnabled = MappenControl.searchMappenStart > 24;
                    weiterButton.IsEnabled = !((MappenControl.searchMappenStart >= MappenControl.totalMappenCount) ||
                                              (MappenControl.totalMappenCount - MappenControl.searchMappenStart <= MappenControl.searchLimit));
                    LoadFilteredMappen();
                }
            }
            else
            {
                DisplayAlert("Kein Internet!", "Prüfen Sie Ihre Internetverbindung und versuchen Sie noch mal\n", "OK");
            }
        }
        void WeiterButton_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (weiterButton.IsPressed)
            {
                // Same indicator start as for zurück. The matching Load method stops it after the
                // page is shown.
                dokumenteSuchenActivityIndicator.IsRunning = dokumenteLayout.IsVisible;
                mappenSuchenActivityIndicator.IsRunning = mappenLayout.IsVisible;
            }
        }
    }
}
