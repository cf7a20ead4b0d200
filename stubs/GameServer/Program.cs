/*
 * Stand-in for the game's server and the licence server, which cannot be had here. The program
 * reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT), so no request leaves this
 * machine. Gateway requests (m=gateway) are answered from a small world kept in memory, in the
 * reply format that eltadex.Json.JsonObject reads, with the placeholder names of the hidden-string
 * stand-in; every other request, the licence check, time and report among them, is refused.
 * Run: mono GameServer.exe [port], port 8642 by default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        const string Level = "I1411ILl111IllII1I11I1I1lIIlIlll8rFcFYLlJLu5QhyoJy";
        const string Count = "I1411ILl111IllII1I11I1I1lIlllllllmZ1Wepg02c0ITQc8tb";
        const string Time = "I1411ILl111IllII1I11I1I1lIlllIllXrfzcxPLqERx1bhvQr";
        const string Remaining = "I1411ILl111IllII1I11I1I1lIIlIl1lln7DfEC";
        const string Priority = "I1411ILl111IllII1I11I1I1IilI1llllly5WUQ6r39Dk0Gl1Wv6";
        const string Amount = "I1411ILl111IllII1I11I1I1lIIl1llllhcKvjN4e6RA0ecwmFsS";
        const string Duration = "I1411ILl111IllII1I11I1I1lIIlIllllwK5mNUbXxOw37K9HkH";

        readonly HttpListener listener = new HttpListener();
        readonly object worldLock = new object();
        // the world: players by name with their owners, own towns, campaigns, free lands, training
        readonly Dictionary<string, string> owners = new Dictionary<string, string> { { "hero", "hero" }, { "bob", "bob" }, { "carl", "dave" } };
        readonly List<int> towns = new List<int> { 1 };
        readonly List<int> campaigns = new List<int> { 1, 2 };
        public int FreeLands = 3;
        public int TrainingSeconds = 90;

        public Server(int port)
        {
            listener.Prefixes.Add("http://*:" + port + "/");
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
            new Server(port).Start();
            Console.WriteLine("game server stand-in on port " + port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { Answer(listener.GetContext()); }
                    catch (Exception) { }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        void Answer(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            if (!context.Request.Url.Query.Contains("m=gateway"))
            {
                context.Response.StatusCode = 403;
                context.Response.Close();
                return;
            }
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                form[parts[0]] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
            }
            string reply;
            lock (worldLock)
            {
                reply = context.Request.Cookies.Count == 0 ? "{ret:-1}" : Gateway(form);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        string Gateway(Dictionary<string, string> form)
        {
            string act, target, extra, id, status;
            form.TryGetValue("act", out act);
            form.TryGetValue("target", out target);
            form.TryGetValue("extra", out extra);
            form.TryGetValue("id", out id);
            form.TryGetValue("status", out status);
            int number;
            int.TryParse(id, out number);
            switch (act)
            {
                case "7": // ActionGetPlayerInfo
                    return "{ret:0," + Player("hero", "英雄", "u1001", Campaign(1, 3, 9, "") + "," + Campaign(2, 3, 0, "")).Substring(1);
                case "12": // ActionGetRandomPlayer
                    return "{ret:0,list:[" + Player("bob", "鲍勃", "u2002", Campaign(1, 3, 9, "")) + "," + Player("carl", "卡尔", "u3003", Campaign(2, 3, 9, "s6652u1001")) + "]}";
                case "9": // ActionStartWar
                    return Fight(target, status, extra);
                case "13": // ActionGetPlayerArmyInfo
                    return Ret(owners.ContainsKey(target));
                case "15": // ACT_SETUPDEFARMY
                    return Ret(owners.ContainsKey(target) && campaigns.Contains(number));
                case "25": // ActionGetOccpuyAward
                    return Ret(towns.Contains(number));
                case "16": // ActionTraceTask
                case "37": // ACT_USE_ITEMS_BAG
                    return Ret(campaigns.Contains(number));
                case "30": // ActionGetTrainInfo
                    return "{ret:0," + Remaining + ":" + TrainingSeconds + ",slots:{train_a:[1,{" + Priority + ":3," + Amount + ":2," + Duration + ":60}],train_b:[2,{" + Priority + ":1," + Amount + ":1," + Duration + ":30}]}}";
                default:
                    return Ret(false);
            }
        }

        string Fight(string target, string status, string extra)
        {
            switch (status)
            {
                case "2": // ExpandLand: one free land a fight
                    if (target != "player_build" || FreeLands <= 0) return Ret(false);
                    FreeLands--;
                    return Ret(true);
                case "-1": // Train: each fight lowers the training time
                    if (!target.StartsWith("train_") || TrainingSeconds <= 0) return Ret(false);
                    TrainingSeconds = Math.Max(0, TrainingSeconds - 30);
                    return Ret(true);
                default: // Slave, FightFriend: a known player or owner
                    return Ret(owners.ContainsKey(target) || owners.ContainsValue(target));
            }
        }

        static string Ret(bool ok)
        {
            return ok ? "{ret:0}" : "{ret:1}";
        }

        string Player(string name, string shownName, string uid, string items)
        {
            return "{s21972:" + name + ",s21982:5,s22004:骑士,s22016:2,s22030:10,s22150:s22180,s22194:" + owners[name] + ",s22214:1700000000,s22240:{g1:{" + items + "}},s22262:{name:" + shownName + ",uid:" + uid + "}}";
        }

        static string Campaign(int id, int bonusId, int bonusValue, string tags)
        {
            return "c" + id + ":{s6558:" + id + ",s6568:矿场,s6584:2,s6602:1,s6616:{" + bonusId + ":" + bonusValue + "," + Level + ":4," + Count + ":5," + Time + ":1700000000},s6632:[" + tags + "]}";
        }
    }
}
