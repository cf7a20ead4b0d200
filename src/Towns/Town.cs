/*
 * Describes one map region loaded from game data by id. The constructor stores the id and group,
 * then Load reads level, resource amounts, name, owner, region, faction, an owner id and hero ids
 * from attributes of the region's XML node. BuildDescription turns the positive resources and each
 * hero's config value into one display line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Game.Data;
using Configuration;
using Factions;

namespace Towns
{
    class Town
    {
        public int Id;
        public int Group;
        public string Name;
        public string Owner;
        public string Region;
        public int Level;
        public int Food;
        public int Wood;
        public int Stone;
        public int Gold;
        public talleno.GameData.Factions Faction;
        public XmlNode XmlData;
        public int OwnerId;
        public List<int> HeroIds;
        public Town(int i, int j)
        {
            HeroIds = new List<int>();
            Id = i;
            Group = j;
            Load();
        }
        void Load()
        {
            XmlData = GameData2.FindRegion(Id);
            // TryParse sets the field to 0 when an attribute is missing or not a number, so such
            // resources read as 0 and are left out of BuildDescription.
            int.TryParse(GameData2.GetAttribute(XmlData, "tm"), out Level);
            int.TryParse(GameData2.GetAttribute(XmlData, "jn"), out Food);
            int.TryParse(GameData2.GetAttribute(XmlData, "jpn"), out Stone);
            int.TryParse(GameData2.GetAttribute(XmlData, "zp"), out Wood);
            int.TryParse(GameData2.GetAttribute(XmlData, "dp"), out Gold);
            Name = GameData2.GetAttribute(XmlData, "name");
            Owner = GameData2.GetAttribute(XmlData, "dz");
            Region = GameData2.GetAttribute(XmlData, "nr");
            string factionText = GameData2.GetAttribute(XmlData, "zj");
            Faction = FactionMapper.ParseFaction(factionText);
            // Braces are stripped and the last comma-separated part becomes the owner id: "{5,17}"
            // gives 17 and "{9}" gives 9.
            string ownerText = GameData2.GetAttribute(XmlData, "ym").Replace("{", "").Replace("}", "");
            string[] ownerParts = ownerText.Split(',');
            int.TryParse(ownerParts[ownerParts.Length > 1 ? ownerParts.Length - 1 : 0], out OwnerId);
            HeroIds.Clear();
            // Brackets are stripped and each part is parsed; empty, non-numeric or zero parts are
            // skipped, so "[3,,0,7]" yields 3 and 7.
            string heroText = GameData2.GetAttribute(XmlData, "nd").Replace("[", "").Replace("]", "");
            foreach (string heroPart in heroText.Split(','))
            {
                int t;
                int.TryParse(heroPart, out t);
                if (t != 0)
                {
                    HeroIds.Add(t);
                }
            }
        }
        public string BuildDescription()
        {
            StringBuilder sb = new StringBuilder();
            if (Food > 0)
            {
                sb.Append("粮食:" + Food + " ");
            }
            if (Wood > 0)
            {
                sb.Append("木材:" + Wood + " ");
            }
            if (Stone > 0)
            {
                sb.Append("石料:" + Stone + " ");
            }
            if (Gold > 0)
            {
                sb.Append("金币:" + Gold + " ");
            }
            // A new ConfigLoader is built for each hero id, and its value is appended after the
            // resources.
            foreach (int heroId in HeroIds)
            {
                ConfigLoader loader = new ConfigLoader(heroId);
                sb.Append(string.Format("{0} ", loader.ConfigValue));
            }
            // The fallback text is returned only when no resource is positive and the town has no
            // heroes.
            if (sb.Length > 0)
            {
                return sb.ToString();
            }
            return "无";
        }
        public override string ToString()
        {
            return Name;
        }
    }
}
