using System.Text;
using RestSharp;
using Newtonsoft.Json;

namespace BribeNo
{
    /// <summary>
    /// One call to the server in the shape all controls use: a JSON POST with the tenant header,
    /// followed by the DELETE of the same request.
    /// </summary>
    class ServerRequest
    {
        public static IRestResponse Post(string path, object body)
        {
            RestClient client = new RestClient(AppConfiguration.APPLINK + path);
            var request = new RestRequest("", Method.POST);
            request.AddJsonBody(body);
            request.AddHeader("Tenant-ID", "1");
            IRestResponse response = client.Execute(request);
            client.Delete(request);
            return response;
        }

        /// <summary>
        /// The server answers in ISO-8859-1; default when it could not be reached.
        /// </summary>
        public static T Read<T>(IRestResponse response)
        {
            if (response.RawBytes == null)
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(Encoding.GetEncoding("iso-8859-1").GetString(response.RawBytes, 0, response.RawBytes.Length));
        }
    }
}
