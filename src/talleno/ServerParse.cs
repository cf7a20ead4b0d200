/*
 * Holds the numeric action codes sent to the game server and the static service URLs. Initialize
 * fills the URLs according to the platform and the Qzone setting, so they stay null until it runs.
 */
using GameBot;

namespace talleno
{
    public class ServerParse
    {
        /// <summary>
        /// The codes are not contiguous: several numbers are skipped and ActionGetRandomSlave jumps
        /// to 112. Check a new code against the existing values rather than taking the next number
        /// in sequence.
        /// </summary>
        public const int ACT_SAVEMAP = 1;
        public const int ACT_LOADMAP = 2;
        public const int ACT_MAKESOLDIER = 3;
        public const int ACT_SPEEDUPSOLDIER = 4;
        public const int ACT_SPEEDUPBUILD = 5;
        public const int ACT_DELIVERY = 6;
        public const int ActionGetPlayerInfo = 7;
        public const int ACT_STOCKS = 8;
        /// <summary>
        /// 开始战争
        /// </summary>
        public const int ActionStartWar = 9;
        /// <summary>
        /// 结束战争
        /// </summary>
        public const int ActionEndWar = 10;
        /// <summary>
        /// 收获军力
        /// </summary>
        public const int ACT_COLLECT = 11;
        /// <summary>
        /// 探查敌情
        /// </summary>
        public const int ActionGetRandomPlayer = 12;
        public const int ActionGetPlayerArmyInfo = 13;
        public const int ACT_HEROLVUP = 14;

        /// <summary>
        /// 为玩家设置防卫部队
        /// </summary>
        public const int ACT_SETUPDEFARMY = 15;
        public const int ActionTraceTask = 16;
        public const int ActionFinishTask = 17;
        public const int ACT_REBORN = 18;
        public const int ACT_KILLLOOK = 19;

        public const int ActionSteal = 22;
        public const int ActionGetOccpuyAward = 25; // 获取占领的战斗奖励
        public const int ActionGetTrainInfo = 30; // 武士训练场
        public const int ACT_HERO_SKILLS_LEVEL_UP = 33;     //英雄技能升级

        // 网络竞技场
        public const int ACT_TRAIN_WIN_AWARD = 34;  // 领地夺取领获取奖励
        public const int ACT_ARENA_INFO = 35; // 获取竞技场对手列表信息
        public const int ACT_USE_ITEMS_BAG = 37;   //网络背包使用	

        /// <summary>
        /// This is declared after 37, but its value 36 falls between the arena-list and bag codes;
        /// declaration order has no effect on the values.
        /// </summary>
        public const int ACT_ARENA_OPP_INFO = 36;   // 获取竞技场对手的详细信息

        public const int ACT_FRIEND_BOX_AWARD = 38;   //领取好友礼品

        public const int ACT_CHANGE_EQUIPMENT = 46; // 更换装备

        public const int ACT_GET_INVITE_PRESENT = 49;   // 成功招揽
        public const int ACT_GET_INVITE_AWARD = 50;   // 领取好友赠奖励

        public const int ActionGetRandomSlave = 112;   // 获取偷随机玩家

        /// <summary>
        /// 登录服务URL
        /// </summary>
        public static string LoginUrl;

        /// <summary>
        /// 心跳检测服务
        /// </summary>
        public static string CloseUrl;

        /// <summary>
        /// 正常数据处理服务
        /// </summary>
        public static string GateWayUrl;

        /// <summary>
        /// 代理服务URL
        /// </summary>
        public static string ProxyUrl;

        public static string Proxy2Url;

        /// <summary>
        /// 初始化服务端连接URL
        /// </summary>
        public static void Initialize(eltadex.Platform platform)
        {
            // Only this platform sets any URL; calling Initialize with another platform leaves
            // every URL at its previous value, which is null on first use.
            if (platform == eltadex.Platform.朋友)
            {
                LoginUrl = "http://login.game.example/?g=Login&m=Login&a=xiaonei_login";
                CloseUrl = "http://s1-cn.game.example/?g=guest&m=gateway&a=close";
                // The Qzone setting chooses the server for the proxy and gateway endpoints, while
                // the login and close URLs are the same either way.
                if (Session.Settings.IsQzone)
                {
                    ProxyUrl = "http://s1-cn.game.example/?g=guest&m=gateway&a=base_proxy";
                    GateWayUrl = "http://%1-cn.game.example/?g=guest&m=gateway&a=op_proxy";
                }
                else
                {
                    ProxyUrl = "http://s2-cn.game.example/?g=guest&m=gateway&a=base_proxy";
                    GateWayUrl = "http://s2-cn.game.example/?g=guest&m=gateway&a=op_proxy";
                }
            }
        }
    }
}
