/*
 * Plain request objects that ServerRequest.Post hands to RestSharp's AddJsonBody; every one of
 * them except UserGetRequest carries the caller's emuid, which the controls take from
 * UserControl.myUser.
 */
namespace BribeNo
{
    // Request bodies, sent as JSON with the field names the server expects.
    public class MappenSearchRequest
    {
        public string emuid { get; set; }
        public string searchtext { get; set; }
        public int searchstart { get; set; }
        public int searchlimit { get; set; }
    }

    public class MappenChildrenRequest
    {
        public string emuid { get; set; }
        public int idmappe { get; set; }
        public int searchstart { get; set; }
        public int searchlimit { get; set; }
    }

    public class DocTypesRequest
    {
        public string emuid { get; set; }
    }

    public class ClassifiedGetRequest
    {
        public string emuid { get; set; }
        public int iddocright { get; set; }
    }

    public class WorkflowSearchRequest
    {
        public string emuid { get; set; }
    }

    public class WorkflowInfoRequest
    {
        public string emuid { get; set; }
        public int workflowId { get; set; }
    }

    public class UserGetRequest
    {
        /// <summary>
        /// UserNameControl.GetUser sends the initials and the app key together; with empty initials
        /// the user is looked up by the key.
        /// </summary>
        public string initialen { get; set; }
        public string appkey { get; set; }
    }

    public class UserLoginRequest
    {
        public string emuid { get; set; }
        public string password { get; set; }
        /// <summary>
        /// IsUser fills this from AppConfiguration.APPKEY, the key stored from the scanned QR code.
        /// </summary>
        public string appkey { get; set; }
        /// <summary>
        /// Taken from UserControl.myMacAdress; logout sends the same value.
        /// </summary>
        public string macadress { get; set; }
    }

    public class UserLogoutRequest
    {
        public string emuid { get; set; }
        public string macadress { get; set; }
    }

    public class UserSummaryRequest
    {
        public string emuid { get; set; }
    }

    public class ContainerSearchRequest
    {
        public string emuid { get; set; }
        public string searchtext { get; set; }
    }

    public class DocumentSearchRequest
    {
        public string emuid { get; set; }
        public string searchtext { get; set; }
        /// <summary>
        /// Both dates are yyyyMMdd strings, or empty for no bound.
        /// </summary>
        public string datefrom { get; set; }
        public string dateto { get; set; }
        /// <summary>
        /// DokumentFindenControl fills this from selectedContainer.ID, which is 0 until another
        /// container is chosen.
        /// </summary>
        public int idcontainer { get; set; }
        /// <summary>
        /// Offset of the first row; with searchlimit it pages results, e.g. start 25 and limit 25
        /// ask for rows 26 to 50.
        /// </summary>
        public int searchstart { get; set; }
        public int searchlimit { get; set; }
    }

    public class DocumentLoadRequest
    {
        public string emuid { get; set; }
        public int iddocument { get; set; }
    }
}
