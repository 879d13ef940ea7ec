using System.Collections.Generic;
using RestSharp;

namespace BribeNo
{
    /// <summary>
    /// Document search, paged by 25 from searchStart, and loading a found document. The chosen
    /// container and the document to show are shared static fields.
    /// </summary>
    class DokumentFindenControl
    {
        public static DocTreeNode selectedContainer = new DocTreeNode { text = "" };
        public static int totalDocCount = 0;
        public static int searchStart = 0;
        public static int searchLimit = 25;
        public static bool isLoadDocPdf = false;
        public static string loadDocUri = "";
        public static string myDocName = "";

        /// <summary>
        /// Dates are yyyyMMdd, or empty for no bound. No answer or an error page counts as 0.
        /// </summary>
        public static int GetCount(string text, string von, string bis)
        {
            IRestResponse response = ServerRequest.Post("/app/documents/searchcount", DocumentSearchRequest(text, von, bis));
            return int.TryParse(response.Content, out int count) ? count : 0;
        }

        /// <summary>
        /// Never empty: a first row with amount "0" marks no result and carries the message.
        /// </summary>
        public static List<DocTreeNode> GetDokuments(string text, string von, string bis)
        {
            List<DocTreeNode> documents = ServerRequest.Read<List<DocTreeNode>>(ServerRequest.Post("/app/documents/search", DocumentSearchRequest(text, von, bis)));
            if (documents == null || documents.Count == 0)
            {
                documents = new List<DocTreeNode> { new DocTreeNode { ID = 0, amount = "0", DisplayText = "Keine Suchergebnisse " } };
            }
            return documents;
        }

        public static DocumentSearchRequest DocumentSearchRequest(string text, string von, string bis)
        {
            return new DocumentSearchRequest
            {
                emuid = UserControl.myUser.Emuid,
                searchtext = text,
                datefrom = von,
                dateto = bis,
                idcontainer = selectedContainer.ID,
                searchstart = searchStart,
                searchlimit = searchLimit
            };
        }

        /// <summary>
        /// "" when nothing comes back, "NORIGHT" when the user may not open the document, else
        /// the server's path of a copy to download.
        /// </summary>
        public static string LoadDokument(DocTreeNode document)
        {
            IRestResponse response = ServerRequest.Post("/app/documents/load", new DocumentLoadRequest { emuid = UserControl.myUser.Emuid, iddocument = document.ID });
            return response.RawBytes == null ? "" : response.Content;
        }
    }
}
