/*
 * Shows details of the selected workflow, all read from static WflControl state that must be set
 * before the page is built. Tapping a document node downloads that document, writes it to a local
 * temp file and stores the file's path in DokumentFindenControl.loadDocUri.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeNo {
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkflowsPage : ContentPage {
        
        public WorkflowsPage()
        {
            InitializeComponent();
            this.Title = WflControl.mySelectedWfl.text;
            this.WriteWorkflowInfos();
        }
        
        private void WriteWorkflowInfos()
        {
            this.statusInfosLabel.Text = WflControl.myWorkflowInfo.aktuellerStatus;
            this.sachbearbeiterInfosLabel.Text = WflControl.myWorkflowInfo.aktuellerSachbearbeiter;
            this.notizInfosLabel.Text = WflControl.myWorkflowInfo.notiz;
        }
        
        private async void dokumentLabel_Tapped(object sender, System.EventArgs e)
        {
            this.showDokViewer.IsVisible = true;
            DocTreeNode docNode = (DocTreeNode)sender;
            WflControl.mySelectedDok = docNode;
            // An ID of 0 stops here, after the node has already been recorded as the selected
            // document.
            if (docNode.ID == 0)
            {
                return;
            }
            string docPath = DokumentFindenControl.LoadDokument(docNode);
            // An empty path skips loading entirely, while "NORIGHT" is a marker meaning the user
            // has no access.
            if (docPath.Length > 0)
            {
                if (docPath.Equals("NORIGHT"))
                {
                    this.DisplayAlert("Kein Zugriff", "Sie haben kein Recht, das Dokument " + docNode.DisplayText + " zu öffnen", "OK");
                    return;
                }
                // The path's first character is dropped before joining, so "/docs/a.pdf" becomes
                // APPLINK + "docs/a.pdf".
                string docLink = AppConfiguration.APPLINK + docPath.Substring(1);
                // The extension keeps its dot, for example ".docx", so it can be appended directly
                // to "temp".
                string extension = docLink.Substring(docLink.LastIndexOf("."));
                DokumentFindenControl.isLoadDocPdf = docLink.EndsWith("pdf");
                try
                {
                    byte[] byteArray = null;
                    using (var client = new System.Net.WebClient())
                    {
                        byteArray = await client.DownloadDataTaskAsync(docLink);
                    }
                    // The fixed names mean each download overwrites the previous temp file with
                    // the same extension.
                    string fileName = "temp.pdf";
                    if (DokumentFindenControl.isLoadDocPdf == false)
                    {
                        fileName = "temp" + extension;
                    }
                    string targetPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), fileName);
                    System.IO.File.WriteAllBytes(targetPath, byteArray);
                    // This is set only after the file write succeeds, so a failed download leaves
                    // the earlier value in place.
                    DokumentFindenControl.loadDocUri = targetPath;
                }
                catch (System.Exception exception)
                {
                    this.DisplayAlert("Fehlermeldung!", exception.Message, "OK");
                }
            }
        }
        
        private void containerLabel_Tapped(object sender, System.EventArgs e)
        {
        }
        
        private void okButton_Clicked(object sender, System.EventArgs e)
        {
        }
        
        private void nichtOkButton_Clicked(object sender, System.EventArgs e)
        {
        }
        
        private void historieButton_Clicked(object sender, System.EventArgs e)
        {
        }
    }
}
