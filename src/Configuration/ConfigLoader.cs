/*
 * Loads one configuration entry by id at construction: ConfigNode is the node GameData2.FindRank
 * returns for that id, and ConfigValue is that node's attribute named by Macro.Name.
 */
using Game.Data;

namespace Configuration
{
    class ConfigLoader
    {
        public int ConfigId;
        public string ConfigValue;
        public System.Xml.XmlNode ConfigNode;

        public ConfigLoader(int id)
        {
            ConfigId = id;
            LoadConfig();
        }

        public void LoadConfig()
        {
            ConfigNode = GameData2.FindRank(ConfigId);
            ConfigValue = GameData2.GetAttribute(ConfigNode, Macro.Name);
        }
    }
}
