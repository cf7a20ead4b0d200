/*
 * The game client. Every request posts "act=" and a ServerParse action code to the gateway with
 * the session's cookies, and every reply is read as a JsonObject; a Try... call succeeds when the
 * reply's ret is 0, so an empty reply, which is what a failed request gives, counts as a failure.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Codec;
using eltadex.Json;
using Game.Campaigns;
using Game.Players;
using Game.Provinces;
using Profile;
using Scheduling;
using talleno;
using talleno.GameData;
using Tasks;
using Towns;
using Training;
using Dispatch;

namespace GameBot
{
    /// <summary>
    /// All members are static, so every caller shares one cookie jar and one CurrentUser. Login has
    /// to run first, because it replaces the jar that each later Post sends.
    /// </summary>
    class Session
    {
        /// <summary>
        /// Passed by ref to every post, so the helper can update or replace the jar that the
        /// following requests send.
        /// </summary>
        static CookieContainer cookies = new CookieContainer();

        public static talleno.Properties.Settings Settings
        {
            get { return talleno.Properties.Settings.Default; }
        }

        /// <summary>
        /// 当前登录玩家的资料
        /// </summary>
        public static ProfileData CurrentUser = new ProfileData();

        static JsonObject Post(int action, string data)
        {
            // The body is "act=" followed by the action code, so data must start with "&" when it
            // adds fields. For example, action 9 with "&target=x" posts "act=9&target=x".
            return new JsonObject(HttpHelper.PostWithCookies(ServerParse.GateWayUrl, "act=" + action + data, ref cookies));
        }

        static bool Succeeded(JsonObject reply)
        {
            // Only a ret that reads exactly "0" counts as success; any other code fails.
            return reply.GetValue("ret") == "0";
        }

        static bool Try(int action, string data)
        {
            return Succeeded(Post(action, data));
        }

        /// <summary>
        /// 用浏览器的Cookie登录，返回自己的玩家信息；失败时返回null
        /// </summary>
        public static PlayerInfo Login(string cookiesHeader)
        {
            // The browser's header is parsed for the gateway's host, which is where every later
            // Post goes.
            cookies = HttpHelper.ParseCookieString(cookiesHeader, new Uri(ServerParse.GateWayUrl).Host);
            JsonObject reply = Post(ServerParse.ActionGetPlayerInfo, "");
            if (!Succeeded(reply))
            {
                return null;
            }
            PlayerInfo player = new PlayerInfo(reply);
            // CurrentUser is set only on success, so a failed login keeps the previous profile,
            // which is an empty one at start.
            CurrentUser = player.Details;
            return player;
        }

        /// <summary>
        /// 探查敌情，取得要处理的玩家
        /// </summary>
        public static List<PlayerInfo> FetchPlayers()
        {
            List<PlayerInfo> players = new List<PlayerInfo>();
            // ret is not checked here. A reply without a list (GetCollection gives null) just
            // yields an empty list.
            JsonObject list = Post(ServerParse.ActionGetRandomPlayer, "").GetCollection("list");
            if (list != null)
            {
                foreach (JsonObject item in list.GetCollection())
                {
                    players.Add(new PlayerInfo(item));
                }
            }
            return players;
        }

        public static bool TrySendFight(string target, FightStatus status, string extra)
        {
            // target and extra are URL-encoded, a null extra goes out as an empty field, and
            // status is sent as the enum's integer value.
            return Try(ServerParse.ActionStartWar, "&target=" + HttpHelper.EncodeUrl(target) + "&status=" + (int)status + "&extra=" + HttpHelper.EncodeUrl(extra ?? ""));
        }

        public static bool TrySendSlaveFight(string name)
        {
            return TrySendFight(name, FightStatus.Slave, null);
        }

        public static bool TryVerifyAccount(PlayerInfo player)
        {
            return Try(ServerParse.ActionGetPlayerArmyInfo, "&target=" + HttpHelper.EncodeUrl(player.Name));
        }

        public static bool TryVerifyFriend(PlayerInfo player, Campaign campaign)
        {
            return Try(ServerParse.ACT_SETUPDEFARMY, "&target=" + HttpHelper.EncodeUrl(player.Name) + "&id=" + campaign.Id);
        }

        public static bool TryCollectReward(Town town)
        {
            return Try(ServerParse.ActionGetOccpuyAward, "&id=" + town.Id);
        }

        public static bool TryVerifyTarget(Campaign campaign)
        {
            return Try(ServerParse.ActionTraceTask, "&id=" + campaign.Id);
        }

        public static bool TryVerifyGrid(Campaign campaign, int level)
        {
            return Try(ServerParse.ACT_USE_ITEMS_BAG, "&id=" + campaign.Id + "&level=" + level);
        }

        public static bool TryVerifyExpand(Campaign campaign, Province province, int level)
        {
            // Uses the same action code as TryVerifyGrid and differs from it only by the added
            // province field.
            return Try(ServerParse.ACT_USE_ITEMS_BAG, "&id=" + campaign.Id + "&level=" + level + "&province=" + province.Id);
        }

        public static void ExpandAllLands()
        {
            // Posts nothing itself; it queues a mission due now, and the scheduler's worker
            // carries it out.
            Scheduler.Enqueue(new ExpandLandMission(DateTime.Now));
        }

        /// <summary>
        /// 训练场的状态；没有回复时返回null
        /// </summary>
        public static DispatchInfo FetchTrainingInfo()
        {
            JsonObject reply = Post(ServerParse.ActionGetTrainInfo, "");
            if (!Succeeded(reply))
            {
                // Unlike FetchTrainingSlots, a failed reply gives null here rather than an empty
                // result.
                return null;
            }
            return new DispatchInfo(reply);
        }

        /// <summary>
        /// 训练场里可以训练的技能
        /// </summary>
        public static List<TrainingSlot> FetchTrainingSlots()
        {
            List<TrainingSlot> slots = new List<TrainingSlot>();
            // Posts the same action as FetchTrainingInfo, so fetching both makes two requests.
            // Since ret is not checked, a reply without slots gives an empty list.
            JsonObject model = Post(ServerParse.ActionGetTrainInfo, "").GetJson("slots");
            if (model != null)
            {
                foreach (JsonObject item in model.GetCollection())
                {
                    slots.Add(new TrainingSlot(item));
                }
            }
            return slots;
        }
    }
}
