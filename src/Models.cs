using System.Collections.Generic;

namespace BribeNo
{
    /// <summary>
    /// The shapes the server answers with. A user the server does not know comes back with every
    /// field null.
    /// </summary>
    public class User
    {
        public string Emuid { get; set; }
        public string Initialen { get; set; }
        public string UserFirstname { get; set; }
        public string Username { get; set; }
        public bool WebClassified { get; set; }
    }

    /// <summary>
    /// The day's counts shown on the start page.
    /// </summary>
    public class UserSummary
    {
        public int AnzahLWFL { get; set; }
        public int AnzahlTermine { get; set; }
        public int AnzahlWiedervorlagen { get; set; }
        public int AnzahlArchiviert { get; set; }
        public int AnzahlGesehen { get; set; }
        public int AnzahlWFLBearbeitet { get; set; }
        public int AnzahlWFLBeendet { get; set; }
    }

    /// <summary>
    /// A container row (address fields) or a document row (topic, file and the line the tree
    /// shows). A row with ID 0 carries the server's "nothing found" message.
    /// </summary>
    public class DocTreeNode
    {
        public int ID { get; set; }
        public string text { get; set; }
        public string street { get; set; }
        public string plz { get; set; }
        public string city { get; set; }
        public string phonenumber { get; set; }
        public string email { get; set; }
        public string topic { get; set; }
        public string fullName { get; set; }
        public string fileExt { get; set; }
        public string DisplayText { get; set; }
        public string DisplayContainer { get; set; }
        public string amount { get; set; }
        public List<DocTreeNode> nodes { get; set; }
    }

    /// <summary>
    /// A folder (Type 0) or a document in a folder (Type 1, ID is then the document's).
    /// </summary>
    public class MapTreeNode
    {
        public int ID { get; set; }
        public string text { get; set; }
        public string fullText { get; set; }
        public int Type { get; set; }
        public string extension { get; set; }
        public int ContainerID { get; set; }
        public string ContainerText { get; set; }
        public List<MapTreeNode> nodes { get; set; }
    }

    public class DocRight
    {
        public int iddocright { get; set; }
        public string bezeichnung { get; set; }
    }

    /// <summary>
    /// The topic fields of a right: Amount (0 to 3) fields, each with its header and its rows.
    /// </summary>
    public class ClassifiedGroup
    {
        public int Amount { get; set; }
        public List<Eingabefeld> Eingabefelder { get; set; }
    }

    public class Eingabefeld
    {
        public string Header { get; set; }
        public List<string> Zeilen { get; set; }
    }

    public class WflTreeNode
    {
        public int ID { get; set; }
        public string text { get; set; }
    }

    public class WorkflowInfo
    {
        public string aktuellerStatus { get; set; }
        public string aktuellerSachbearbeiter { get; set; }
        public string notiz { get; set; }
    }
}
