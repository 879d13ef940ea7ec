using System.Text;
using RestSharp;
using Newtonsoft.Json;

namespace BribeNo
{
    /// <summary>
    /// One call to the server in the shape all controls use: a JSON POST with the tenant header.
    /// </summary>
    class ServerRequest
    {
        public static IRestResponse Post(string path, object body)
        {
            var request = new RestRequest("", Method.POST);
            request.AddJsonBody(body);
            return Send(path, request);
        }

        /// <summary>
        /// Sends a request that carries its own body (ArchivControl's multipart upload).
        /// </summary>
        public static IRestResponse Send(string path, RestRequest request)
        {
            RestClient client = new RestClient(AppConfiguration.APPLINK + path);
            request.AddHeader("Tenant-ID", "1");
            return client.Execute(request);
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
