/*
 * Runs one mission of each kind through GameFixture.Run against the fixture's server and checks
 * the status string it ends in. "Ready" is expected for known players, campaigns and towns, and
 * "Waiting" or "Cancelled" for unknown ones. Tests that leave missions in Scheduler's shared queue
 * remove them. The last two tests cover failed sends and logins, empty replies after the gateway
 * URL is pointed elsewhere, and the licence server's replies.
 */
using System;
using System.Linq;
using Expeditions;
using Game.Campaigns;
using Game.Players;
using GameBot;
using Launcher;
using Missions;
using Missions.Players;
using Scheduling;
using talleno.GameData;
using Tasks;
using Towns;
using TrainingMissions;
using Units;
using Xunit;

namespace talleno.Tests
{
    [Collection("game")]
    public class MissionTests
    {
        readonly GameFixture game;

        public MissionTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Single throws unless the fetched list holds exactly one player with this name.
        /// </summary>
        static PlayerInfo Player(string name)
        {
            return Session.FetchPlayers().Single(p => p.Name == name);
        }

        /// <summary>
        /// Built from inline text instead of the fetched list; the tests expect every mission for
        /// this player to end "Waiting".
        /// </summary>
        static PlayerInfo Unknown()
        {
            return new PlayerInfo(new eltadex.Json.JsonObject("{s21972:zed,s22194:zed}"));
        }

        [Fact]
        public void PlayerMissionVerifiesKnownAccounts()
        {
            Assert.Equal("Ready", GameFixture.Run(new PlayerMission(Player("bob"), DateTime.Now)));
            Assert.Equal("Waiting", GameFixture.Run(new PlayerMission(Unknown(), DateTime.Now)));
        }

        [Fact]
        public void ExpeditionMissionSendsASlaveFight()
        {
            Assert.Equal("Ready", GameFixture.Run(new ExpeditionMission(Player("bob"), DateTime.Now)));
            Assert.Equal("Waiting", GameFixture.Run(new ExpeditionMission(Unknown(), DateTime.Now)));
        }

        [Fact]
        public void FightMissionFightsOwnerAndPlayer()
        {
            PlayerInfo carl = Player("carl");
            Assert.True(carl.IsOtherOwner);
            Assert.Equal("Ready", GameFixture.Run(new FightMission(carl, DateTime.Now)));
            Assert.Equal("Waiting", GameFixture.Run(new FightMission(Unknown(), DateTime.Now)));
        }

        [Fact]
        public void UnitMissionSetsUpDefenceAtKnownCampaigns()
        {
            PlayerInfo bob = Player("bob");
            Assert.Equal("Ready", GameFixture.Run(new UnitMission(bob, bob.Items[0], DateTime.Now)));
            Assert.Equal("Waiting", GameFixture.Run(new UnitMission(bob, new Campaign(99), DateTime.Now)));
            // Two missions for the same player and item compare equal, so the set keeps one.
            Assert.Single(new System.Collections.Generic.HashSet<TimedMission> { new UnitMission(bob, bob.Items[0], DateTime.Now), new UnitMission(bob, bob.Items[0], DateTime.Now) });
        }

        [Fact]
        public void TownMissionCollectsOwnTownsOnly()
        {
            Assert.Equal("Ready", GameFixture.Run(new TownMission(new Town(1, 0), DateTime.Now)));
            Assert.Equal("Waiting", GameFixture.Run(new TownMission(new Town(5, 0), DateTime.Now)));
        }

        [Fact]
        public void CityMissionExpandsAllLandsOrRetriesInAnHour()
        {
            // With 3 free lands the follow-up ExpandLandMission has to fight more than once before
            // it leaves the queue.
            game.Server.FreeLands = 3;
            Assert.Equal("Ready", GameFixture.Run(new CityMission(new Campaign(1), DateTime.Now)));
            // ExpandAllLands queued an ExpandLandMission, which fights until no free land is left
            Assert.True(GameFixture.WaitFor(() => game.Server.FreeLands == 0 && Scheduler.CountOfType(typeof(ExpandLandMission)) == 0));
            lock (game.Finished) Assert.Contains(game.Finished, m => m is ExpandLandMission);

            CityMission failing = new CityMission(new Campaign(99), DateTime.Now);
            // Campaign 99 is unknown, so the mission ends "Cancelled" but stays queued with its
            // expiry moved about an hour ahead; it is removed so the shared queue is left clean.
            Assert.Equal("Cancelled", GameFixture.Run(failing));
            Assert.Contains(failing, Scheduler.GetMissions());
            Assert.True(failing.ExpiresAt > DateTime.Now.AddMinutes(59));
            Scheduler.Remove(failing);
        }

        [Fact]
        public void GridMissionQueuesItsCityMission()
        {
            Campaign campaign = new Campaign(1);
            // Using the item with count 2 queues a CityMission for the same campaign, due in about
            // six hours (5.9 to 6 allows for the time the run takes).
            Assert.Equal("Ready", GameFixture.Run(new UseItemMission(campaign, DateTime.Now, 2)));
            CityMission city = Scheduler.GetMissions().OfType<CityMission>().Single(m => m.city == campaign);
            Assert.InRange((city.ExpiresAt - DateTime.Now).TotalHours, 5.9, 6);
            Scheduler.Remove(city);
            Assert.Equal("Waiting", GameFixture.Run(new UseItemMission(new Campaign(99), DateTime.Now, 2, new Game.Provinces.Province(1))));
        }

        [Fact]
        public void TrainingMissionTrainsUntilTheTimeIsUsed()
        {
            // The mission keeps training until the server's 90 seconds reach 0, and its text then
            // reports 0 seconds left.
            game.Server.TrainingSeconds = 90;
            TrainingMission training = new TrainingMission(DateTime.Now);
            Assert.Equal("Ready", GameFixture.Run(training));
            Assert.Equal(0, game.Server.TrainingSeconds);
            Assert.Equal("努力训练中...还要0秒", training.MissionText);
        }

        [Fact]
        public void UnknownTargetsAndEmptyRepliesFail()
        {
            // Sends to an unknown target or with the training status fail, and an empty cookie
            // string gives no login.
            Assert.False(Session.TrySendFight("zed", FightStatus.FightFriend, null));
            Assert.False(Session.TrySendFight("player_build", FightStatus.Train, null));
            Assert.Null(Session.Login(""));
            string gateway = ServerParse.GateWayUrl;
            try
            {
                // the stand-in refuses anything but the gateway, so every reply comes back empty
                ServerParse.GateWayUrl = gateway.Replace("m=gateway", "m=none");
                Assert.Null(Session.FetchTrainingInfo());
                Assert.Empty(Session.FetchTrainingSlots());
                Assert.Empty(Session.FetchPlayers());
                Assert.False(Session.TryVerifyTarget(new Campaign(1)));
                Assert.Equal("Ready", GameFixture.Run(new TrainingMission(DateTime.Now)));
                Assert.Null(Session.Login("sid=abc"));
            }
            finally
            {
                // Restored in finally so later tests in the collection reach the gateway even if
                // an assert fails.
                ServerParse.GateWayUrl = gateway;
            }
            // The failed logins leave the current user as u1001.
            Assert.Equal("u1001", Session.CurrentUser.UserId);
        }

        [Fact]
        public void LicenceServerRefuses()
        {
            // The licence server refuses, so the time falls back to Unix time 0, which
            // FromUnixTime gives as 08:00 on 1 January 1970.
            Assert.Equal(Codec.HttpHelper.FromUnixTime(0), LicenseGuard.GetServerTime());
            Assert.Equal("设置您的拉力技能目标", LicenseGuard.GetServerStatus());
        }
    }
}
