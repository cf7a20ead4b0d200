/*
 * Maps action keywords to ActionKind values and back, with UNKNOWN as the fallback for text that
 * matches none of the five keywords.
 */
using System;
using talleno.GameData;

namespace Actions
{
    class ActionMapper
    {
        public const string ArmyAction = "army";
        public const string DecorateAction = "dec";
        public const string BuildAction = "build";
        public const string AttackAction = "attack";
        public const string LostCityAction = "lostcity";
        public const string UnknownAction = "unknown";

        // 将字符串转换为相应的路径移动类型
        public static ActionKind ParseAction(string armyOpString)
        {
            // Matching ignores case, and these literals are the same text as the public constants,
            // so ParseAction and ActionName undo each other for the five known kinds; null input
            // throws from ToLower.
            switch (armyOpString.ToLower())
            {
                case "army": return ActionKind.行军;
                case "dec": return ActionKind.驻军;
                case "build": return ActionKind.建造;
                case "attack": return ActionKind.攻占;
                case "lostcity": return ActionKind.占领;
                default: return ActionKind.UNKNOWN;
            }
        }

        // 将ActionKind枚举值转换为相应的字符串
        public static string ActionName(ActionKind armyOp)
        {
            switch (armyOp)
            {
                case ActionKind.行军: return ArmyAction;
                case ActionKind.驻军: return DecorateAction;
                case ActionKind.建造: return BuildAction;
                case ActionKind.攻占: return AttackAction;
                case ActionKind.占领: return LostCityAction;
                // UNKNOWN maps to "unknown", which ParseAction sends back to UNKNOWN through its
                // default case; only values outside the enum's named cases return null.
                case ActionKind.UNKNOWN: return UnknownAction;
                default: break;
            }
            return null;
        }
    }
}
