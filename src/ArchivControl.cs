using System.Collections.Generic;
using RestSharp;
using Xamarin.Forms;

namespace BribeNo
{
    class ArchivControl
    {
        public static bool isConvertToPDF = false;

        /// <summary>
        /// Archiving needs at least one photo, a right and a topic: the simple topic, or the
        /// first field for a right with fields. The container is optional.
        /// </summary>
        public static bool EnableArchivieren(DocTreeNode container, DocRight right, string topic, string first, string second, string third, StackLayout imageLayout)
        {
            return imageLayout.Children.Count > 0
                && right != null && !string.IsNullOrEmpty(right.bezeichnung)
                && (!string.IsNullOrEmpty(topic) || !string.IsNullOrEmpty(first));
        }

        /// <summary>
        /// Uploads the photos with their topics, right, container and folders; with
        /// isConvertToPDF the server joins them into one PDF. True when the server stored it.
        /// </summary>
        public static bool ArchivDocument(List<string> paths, string topic1, string topic2, string topic3, DocTreeNode container, DocRight right, List<int> mappeIds)
        {
            var request = new RestRequest("", Method.POST);
            request.AddParameter("emuid", UserControl.myUser.Emuid);
            request.AddParameter("topic1", topic1);
            request.AddParameter("topic2", topic2);
            request.AddParameter("topic3", topic3);
            request.AddParameter("idcontainer", container.ID);
            request.AddParameter("iddocright", right.iddocright);
            request.AddParameter("idmappen", string.Join(",", mappeIds));
            request.AddParameter("topdf", isConvertToPDF);
            foreach (string path in paths)
            {
                request.AddFile("files", path);
            }
            return "1".Equals(ServerRequest.Send("/app/archiv", request).Content);
        }
    }
}
