using System.Collections.Generic;

namespace BribeNo
{
    class ContainerControl
    {
        /// <summary>
        /// Never empty: the matching containers, or one row with ID 0 whose text says why there
        /// are none.
        /// </summary>
        public static List<DocTreeNode> GetContainer(string searchText)
        {
            List<DocTreeNode> containers = ServerRequest.Read<List<DocTreeNode>>(ServerRequest.Post("/app/container/search", new ContainerSearchRequest
            {
                emuid = UserControl.myUser.Emuid,
                searchtext = searchText
            }));
            if (containers == null || containers.Count == 0)
            {
                containers = new List<DocTreeNode> { new DocTreeNode { ID = 0, text = "Keine Suchergebnisse", DisplayText = "Keine Suchergebnisse" } };
            }
            return containers;
        }
    }
}
