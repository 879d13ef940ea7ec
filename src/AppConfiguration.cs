using System;
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BribeNo
{
    /// <summary>
    /// The settings of the scanned QR code ({"AppKey": "...", "AppLink": "http://host:port"}),
    /// kept in appconfig.json in the app's data folder. Deserializing a QR code sets and stores
    /// them; a new instance reads the stored ones back into APPKEY and APPLINK.
    /// </summary>
    public class AppConfiguration
    {
        public static string APPKEY = "";
        public static string APPLINK = "";
        public static AppConfiguration myInstance;

        static string ConfigFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "appconfig.json");

        public AppConfiguration()
        {
            if (File.Exists(ConfigFile))
            {
                JObject stored = JObject.Parse(File.ReadAllText(ConfigFile));
                APPKEY = (string)stored["AppKey"];
                APPLINK = (string)stored["AppLink"];
            }
        }

        public string AppKey
        {
            get { return APPKEY; }
            set { APPKEY = value; }
        }

        public string AppLink
        {
            get { return APPLINK; }
            set { APPLINK = value; }
        }

        [OnDeserialized]
        internal void Store(StreamingContext context)
        {
            File.WriteAllText(ConfigFile, JsonConvert.SerializeObject(this));
        }
    }
}
