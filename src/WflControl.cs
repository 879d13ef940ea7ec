/*
 * Loads a user's workflow list and the details of one workflow from the server. Both results are
 * kept in static fields rather than returned. Requests are JSON POSTs carrying an Emuid and
 * Tenant-ID 1, and replies are decoded as ISO-8859-1 and deserialized with Json.NET. mySelectedWfl
 * and mySelectedDok start as empty, non-null instances until a selection is stored.
 */
using System.Collections.Generic;
using System.Text;
using RestSharp;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace BribeNo
{
    class WflControl
    {
        public static List<WflTreeNode> myWflList = new List<WflTreeNode>();
        public static  WflTreeNode mySelectedWfl = new WflTreeNode();
        public static  DocTreeNode mySelectedDok = new DocTreeNode();
        public static  WorkflowInfo myWorkflowInfo = new WorkflowInfo();
        public static void GetWflList(User user)
        {
            RestRequest request = WorkflowSearchRequest(user);
            RestClient client = new RestClient(AppConfiguration.APPLINK + "/app/workflow/search");
            IRestResponse response = client.Execute(request);
            // Without a body the previous list stays; a literal null reply sets myWflList to null.
            if (response != null && response.RawBytes != null)
            {
                myWflList = JsonConvert.DeserializeObject<List<WflTreeNode>>(Encoding.GetEncoding("iso-8859-1").GetString(response.RawBytes, 0, response.RawBytes.Length));
            }
        }

        public static RestRequest WorkflowSearchRequest(User user)
        {
            var request = new RestRequest("", Method.POST);

            WorkflowSearchRequest workflowSearchRequest = new WorkflowSearchRequest
            {
                emuid = user.Emuid,
            };

            request.AddJsonBody(workflowSearchRequest);
            request.AddHeader("Tenant-ID", "1");
            return request;
        }

        public static void GetWorkflowInfo(WflTreeNode wflTreeNode)
        {

            RestRequest request = WorkflowInfoRequest(wflTreeNode);
            RestClient client = new RestClient(AppConfiguration.APPLINK + "/app/workflow/info");
            IRestResponse response = client.Execute(request);
            // The shared info is replaced only when a body arrives; otherwise callers keep reading
            // the previous workflow's info.
            if (response != null && response.RawBytes != null)
            {
                myWorkflowInfo = JsonConvert.DeserializeObject<WorkflowInfo>(Encoding.GetEncoding("iso-8859-1").GetString(response.RawBytes, 0, response.RawBytes.Length));
            }
        }

        public static RestRequest WorkflowInfoRequest(WflTreeNode wflTreeNode)
        {
            var request = new RestRequest("", Method.POST);

            // Unlike WorkflowSearchRequest, the Emuid comes from UserControl.myUser rather than
            // from a parameter.
            WorkflowInfoRequest workflowInfoRequest = new WorkflowInfoRequest
            {
                emuid = UserControl.myUser.Emuid,
                workflowId = wflTreeNode.ID
            };

            request.AddJsonBody(workflowInfoRequest);
            request.AddHeader("Tenant-ID", "1");
            return request;
        }
    }
}
