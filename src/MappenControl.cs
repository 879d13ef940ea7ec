/*
 * Searches folder trees and their children on the server and counts the matches, each by POSTing a
 * JSON body to an endpoint under AppConfiguration.APPLINK. Each fetch gets its request from a
 * builder method. The builder reads the user's Emuid from UserControl.myUser and the paging window
 * from the shared static fields. Replies are decoded from raw bytes as ISO-8859-1 and then
 * deserialized with Json.NET. The count calls reuse the same builders, so a list and its count are
 * requested with identical bodies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RestSharp;
using Newtonsoft.Json;

namespace BribeNo
{
    class MappenControl
    {
        public static string inputMappeSearchText = "";
        public static bool inputMappeIsEnable = false;
        /// <summary>
        /// Starts as a node with empty text rather than null, so code that reads its text before
        /// any choice is made gets an empty string.
        /// </summary>
        public static MapTreeNode selectedInputMappe = new MapTreeNode { text = "" };
        /// <summary>
        /// Offset and page size are read by both request builders at the moment a request is built,
        /// so set them before calling a fetch or a count; with the defaults 0 and 25, the first
        /// call asks for items 0 to 24.
        /// </summary>
        public static int searchMappenStart = 0;
        public static int searchLimit = 25;
        public static int totalMappenCount = 0;
        public static int searchChildStart = 0;
        public static int totalChildCount = 0;
        public static List<MapTreeNode> GetMappen(String input)
        {
            // Input shorter than three characters sends nothing and returns null: "ab" returns
            // null at once, while "abc" goes to the server.
            if (input.Length > 2)
            {
                RestRequest request = MappenSearchRequest(input);
                RestClient client = new RestClient(AppConfiguration.APPLINK + "/app/mappen/treeSearch");

                IRestResponse response = client.Execute(request);
                if (response != null && response.RawBytes != null)
                {
                    // Decoding RawBytes with ISO-8859-1 maps each byte to exactly one character,
                    // whatever charset the response declares.
                    List<MapTreeNode> resultNodes = JsonConvert.DeserializeObject<List<MapTreeNode>>(Encoding.GetEncoding("iso-8859-1").GetString(response.RawBytes, 0, response.RawBytes.Length));
                    // An empty list is folded into null, the same result as no reply, so callers
                    // need only one check.
                    if (resultNodes != null && resultNodes.Count > 0)
                    {
                        return resultNodes;
                    }
                }
            }
            return null;
        }

        public static RestRequest MappenSearchRequest(String input)
        {
            var request = new RestRequest("", Method.POST);

            MappenSearchRequest mappenSearchRequest = new MappenSearchRequest
            {
                emuid = UserControl.myUser.Emuid,
                searchtext = input,
                searchstart = searchMappenStart,
                searchlimit = searchLimit
            };

            request.AddJsonBody(mappenSearchRequest);
            request.AddHeader("Tenant-ID", "1");
            return request;
        }

        public static int GetMappenCount(String input)
        {
            // Builds the same body as GetMappen, so the count covers the same text, Emuid and
            // window; the text length is not checked here.
            RestRequest request = MappenSearchRequest(input);
            RestClient client = new RestClient(AppConfiguration.APPLINK + "/app/mappen/searchcount");

            IRestResponse response = client.Execute(request);
            // A body that is not a plain integer, such as an error page or none, counts as 0.
            if (int.TryParse(response.Content, out int count))
            {
                return count;
            }
            return 0;

        }

        public static bool IsMappeLinkedContainer()
        {
            return false;
        }
        public static List<MapTreeNode> GetMappeChildren(MapTreeNode mappe)
        {
            RestRequest request = MappenChildrenRequest(mappe);
            // There is no length guard here; the node's ID picks the folder whose children are
            // listed.
            RestClient client = new RestClient(AppConfiguration.APPLINK + "/app/mappen/children");
            IRestResponse response = client.Execute(request);
            if (response != null && response.RawBytes != null)
            {
                List<MapTreeNode> resultNodes = JsonConvert.DeserializeObject<List<MapTreeNode>>(Encoding.GetEncoding("iso-8859-1").GetString(response.RawBytes, 0, response.RawBytes.Length));
                if (resultNodes != null && resultNodes.Count > 0)
                {
                    return resultNodes;
                }
            }
            return null;
        }

        public static RestRequest MappenChildrenRequest(MapTreeNode mappe)
        {
            var request = new RestRequest("", Method.POST);

            // The window comes from searchMappenStart and searchLimit, the same fields the tree
            // search uses.
            MappenChildrenRequest mappenChildrenRequest = new MappenChildrenRequest
            {
                emuid = UserControl.myUser.Emuid,
                idmappe = mappe.ID,
                searchstart = searchMappenStart,
                searchlimit = searchLimit
            };

            request.AddJsonBody(mappenChildrenRequest);
            request.AddHeader("Tenant-ID", "1");
            return request;
        }

        public static int GetChildrenCount(MapTreeNode mappe)
        {
            RestRequest request = MappenChildrenRequest(mappe);
            // Same body as GetMappeChildren, posted to the count endpoint; a reply that is not an
            // integer yields 0, as in GetMappenCount.
            RestClient client = new RestClient(AppConfiguration.APPLINK + "/app/mappen/childrencount");
            IRestResponse response = client.Execute(request);
            if (int.TryParse(response.Content, out int count))
            {
                return count;
            }
            return 0;

        }
    }
}
