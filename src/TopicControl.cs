/*
 * Fetches the classified group for one document right by POSTing the current user's Emuid and the
 * right's iddocright to the classified/get endpoint, then decodes the reply as ISO-8859-1 JSON.
 */
using System.Text;
using RestSharp;
using Newtonsoft.Json;

namespace BribeNo
{
    class TopicControl
    {
        public static ClassifiedGroup GetNumberTopicField(DocRight selectedRight)
        {
            RestRequest request = ClassifiedGetRequest(selectedRight);
            RestClient client = new RestClient(AppConfiguration.APPLINK + "/app/classified/get");
            IRestResponse response = client.Execute(request);
            if (response != null && response.RawBytes != null)
            {
                ClassifiedGroup results = JsonConvert.DeserializeObject<ClassifiedGroup>(Encoding.GetEncoding("iso-8859-1").GetString(response.RawBytes, 0, response.RawBytes.Length));
                // Null is returned both when the body is missing and when it deserializes to null,
                // as a literal null reply does.
                if (results != null)
                {
                    return results;
                }
            }
            return null;
        }

        public static RestRequest ClassifiedGetRequest(DocRight selectedRight)
        {
            var request = new RestRequest("", Method.POST);

            // The Emuid comes from UserControl.myUser, not from an argument, so a user must be set
            // before this is called.
            ClassifiedGetRequest classifiedGetRequest = new ClassifiedGetRequest
            {
                emuid = UserControl.myUser.Emuid,
                iddocright = selectedRight.iddocright
            };

            request.AddJsonBody(classifiedGetRequest);
            request.AddHeader("Tenant-ID", "1");

            return request;
        }
    }
}
