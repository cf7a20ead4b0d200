/*
 * Gives the text of the six reference XML tables that GameData2 loads, embedded from Tables/.
 */
using System.IO;

namespace talleno.Properties {
    internal class Resources {
        internal static string NamesTable() {
            return Read("names");
        }
        internal static string RanksTable() {
            return Read("ranks");
        }
        internal static string CampaignsTable() {
            return Read("campaigns");
        }
        internal static string ProvincesTable() {
            return Read("provinces");
        }
        internal static string RegionsTable() {
            return Read("regions");
        }
        internal static string RulesTable() {
            return Read("rules");
        }
        private static string Read(string name) {
            // The resource name is "talleno.Properties." plus the name plus ".xml"; for example,
            // RanksTable reads talleno.Properties.ranks.xml. A name that is not embedded gives a
            // null stream, and the StreamReader constructor then throws ArgumentNullException.
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("talleno.Properties." + name + ".xml"))
            using (StreamReader reader = new StreamReader(stream)) {
                return reader.ReadToEnd();
            }
        }
    }
}
