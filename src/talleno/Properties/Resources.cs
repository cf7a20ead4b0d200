/*
 * Gives the text of the six reference XML tables that GameData2 loads, embedded from Tables/.
 */
using System.IO;

namespace talleno.Properties {
    internal class Resources {
        internal static string TextFive() {
            return Read("names");
        }
        internal static string TextNine() {
            return Read("ranks");
        }
        internal static string TextThree() {
            return Read("campaigns");
        }
        internal static string TextSeven() {
            return Read("provinces");
        }
        internal static string TextFifteen() {
            return Read("regions");
        }
        internal static string TextEleven() {
            return Read("rules");
        }
        private static string Read(string name) {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("talleno.Properties." + name + ".xml"))
            using (StreamReader reader = new StreamReader(stream)) {
                return reader.ReadToEnd();
            }
        }
    }
}
