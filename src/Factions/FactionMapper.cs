/*
 * Converts faction keywords to and from the Factions enum, matching keywords without regard to
 * case.
 */
using System;

namespace Factions
{
    class FactionMapper
    {
        const string human = "human";
        const string elf = "elf";
        const string orc = "orc";
        const string unknown = "unknown";

        // 将字符串转换为相应的种族的枚举
        public static talleno.GameData.Factions ParseFaction(string FactionString)
        { 
            // Lower-casing lets "Elf" and "ELF" match; any other text, including an empty string,
            // gives the unknown faction, while a null argument throws from ToLower.
            switch (FactionString.ToLower())
            {
                case human: return talleno.GameData.Factions.人类;
                case elf: return talleno.GameData.Factions.精灵;
                case orc: return talleno.GameData.Factions.兽人;
                default: return talleno.GameData.Factions.未知种族;
            }
        }

        // 将枚举值转换为对应的字符串
        public static string FactionName(talleno.GameData.Factions faction)
        {
            switch (faction)
            { 
                case talleno.GameData.Factions.精灵: return elf;
                case talleno.GameData.Factions.人类: return human;
                case talleno.GameData.Factions.兽人: return orc;
                case talleno.GameData.Factions.未知种族: return unknown;
                // A value outside the four named cases reaches this branch and the method returns
                // null.
                default: break;
            }
            return null;
        }
    }
}
