/*
 * Loads the document rights available to a user from the doctypes endpoint and caches them in a
 * static list, which later code can read without another request.
 */
using System.Collections.Generic;
using System.Text;
using RestSharp;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace BribeNo
{
    class RightsListControl
    {
        /// <summary>
        /// Stays null until a request returns a body; a skipped request, or one without a body,
        /// leaves the last loaded list in place.
        /// </summary>
        public static  List<DocRight> myRightsList;
        public static List<DocRight> GetRights(User user)
        {         
            // Without an Emuid no request is made, and the cached list, possibly still null, is
            // returned.
            if (user.Emuid != null)
            {
                RestRequest request = DocTypesRequest(user);
                RestClient client = new RestClient(AppConfiguration.APPLINK + "/app/doctypes");
                IRestResponse response = client.Execute(request);
                if (response != null && response.RawBytes != null)
                {
                    myRightsList = JsonConvert.DeserializeObject<List<DocRight>>(Encoding.GetEncoding("iso-8859-1").GetString(response.RawBytes, 0, response.RawBytes.Length));
                }
            }
            return myRightsList;
        }

        public static RestRequest DocTypesRequest(User user)
        {
            var request = new RestRequest("", Method.POST);

            DocTypesRequest docTypesRequest = new DocTypesRequest
            {
                emuid = user.Emuid,
            };

            request.AddJsonBody(docTypesRequest);
            request.AddHeader("Tenant-ID", "1");            
            return request;
        }
    }
}
