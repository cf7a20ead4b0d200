/*
 * Checks that the embedded tables and the JSON reply parsers build campaigns, towns, provinces,
 * ranks and players with the expected values. The constructor loads the tables before every test,
 * since xUnit creates a new instance for each one. The Campaign helper wraps a status body and a
 * tag list into the single-campaign reply that the Campaign constructor reads. One join case reads
 * Session.CurrentUser, so it depends on whatever profile the last login left there.
 */
using System;
using System.Collections.Generic;
using eltadex.Json;
using Game.Campaigns;
using Game.Data;
using Game.Players;
using Game.Provinces;
using GameBot;
using Actions;
using Towns;
using Xunit;

namespace talleno.Tests
{
    public class GameDataTests
    {
        /// <summary>
        /// Status keys for level and count, written into status bodies as they appear in replies.
        /// </summary>
        const string Level = "I1411ILl111IllII1I11I1I1lIIlIlll8rFcFYLlJLu5QhyoJy";
        const string Count = "I1411ILl111IllII1I11I1I1lIlllllllmZ1Wepg02c0ITQc8tb";

        public GameDataTests()
        {
            GameData2.LoadDocuments();
        }

        static Campaign Campaign(string status, string tags = "")
        {
            // A null status leaves the s6616 entry out altogether, whereas an empty string gives
            // an empty object. For example, Campaign("3:9") builds
            // c1:{s6558:1,s6568:矿场,s6584:2,s6602:1,s6616:{3:9},s6632:[]}.
            string json = "c1:{s6558:1,s6568:矿场,s6584:2,s6602:1" + (status == null ? "" : ",s6616:{" + status + "}") + ",s6632:[" + tags + "]}";
            return new Campaign(new JsonObject(json));
        }

        [Fact]
        public void TablesGiveCampaignTownProvinceAndRank()
        {
            Campaign campaign = new Campaign(1);
            Assert.Equal("采矿场", campaign.ToString());
            Assert.Equal(talleno.GameData.Factions.精灵, campaign.GetFaction());
            Assert.Equal(ActionKind.建造, campaign.GetAction());
            Assert.Equal(12, campaign.Capacity);
            Assert.Equal(30, campaign.Reward);

            Town town = new Town(1, 0);
            Assert.Equal("青石镇", town.ToString());
            Assert.Equal(talleno.GameData.Factions.人类, town.Faction);
            Assert.Equal(7, town.OwnerId);
            Assert.Equal(new List<int> { 2, 3 }, town.HeroIds);
            Assert.Equal("粮食:100 木材:80 石料:60 骑士 骑士 ", town.BuildDescription());

            Province province = new Province(1);
            Assert.Equal("人参果园", province.ToString());
            Assert.Equal(5, province.Order);
            Assert.Equal("骑士", new Configuration.ConfigLoader(2).ConfigValue);
            Assert.Equal("拉黑地", GameData2.GetAttribute(GameData2.FindByKey("x"), "name"));
            // Both a null node and a missing attribute give an empty string, not null.
            Assert.Equal("", GameData2.GetAttribute(null, "name"));
            Assert.Equal("", GameData2.GetAttribute(GameData2.FindRule(1), "missing"));
        }

        [Fact]
        public void PlayerReplyIsParsedWithCampaignsAndProfile()
        {
            PlayerInfo player = new PlayerInfo(new JsonObject("{s21972:bob,s21982:5,s22004:骑士,s22016:2,s22030:10,s22150:s22180,s22194:dave,s22214:86400,"
                + "s22240:{g1:{c1:{s6558:1,s6616:{3:9," + Level + ":4}},c2:{s6558:2}},g2:{c3:{s6558:3}}},s22262:{name:鲍勃,uid:u2002}}"));
            Assert.Equal("bob", player.Name);
            Assert.Equal(5, player.Rank);
            Assert.Equal("骑士", player.Title);
            Assert.True(player.IsActive);
            Assert.True(player.IsOtherOwner);
            // The raw value 86400 seconds is one day after the epoch. The expected 08:00 shows
            // that an eight-hour offset is added on top.
            Assert.Equal(new DateTime(1970, 1, 2, 8, 0, 0), player.Deadline);
            // Items collects campaigns from every group: c1 and c2 in g1 plus c3 in g2 make 3.
            Assert.Equal(3, player.Items.Count);
            Assert.Equal(9, player.Items[0].Status.Value);
            Assert.Equal(4, player.Items[0].Status.Level);
            Assert.True(player.Items[1].IsEmpty());
            Assert.Equal(90, player.TotalNeeded);
            Assert.Equal(36, player.TotalReward);
            Assert.Equal("鲍勃", player.Details.Name);
            Assert.Equal("u2002", player.Details.UserId);
            Assert.Empty(player.Positions);
            Assert.Equal(3, player.GetFreeSlots());
            Assert.Equal(9, player.GetNextCount());

            // An empty reply still builds a player, with an empty profile and no items.
            PlayerInfo empty = new PlayerInfo(new JsonObject(""));
            Assert.Equal("", empty.Details.Name);
            Assert.Empty(empty.Items);
            Assert.False(empty.IsOtherOwner);
        }

        [Fact]
        public void CampaignStatusDecidesJoinAndValidity()
        {
            Campaign none = Campaign(null);
            Assert.True(none.IsEmpty());
            Assert.False(none.IsValid());
            Assert.False(none.CanJoin());
            Assert.Equal(DateTime.MaxValue, none.GetExpiry());

            // Status 3:9 can join, but not with a tag of s6652 followed by the current user's id,
            // with five tags, or with value 5 instead of 9.
            Assert.True(Campaign("3:9").CanJoin());
            Assert.False(Campaign("3:9", "s6652" + Session.CurrentUser.UserId).CanJoin());
            Assert.False(Campaign("3:9", "a,b,c,d,e").CanJoin());
            Assert.False(Campaign("3:5").CanJoin());
            // With key 0 at zero, level 3 with count 3 is refused, while level 2 with count 4 can
            // join.
            Assert.False(Campaign("0:0," + Level + ":3," + Count + ":3").CanJoin());
            Assert.True(Campaign("0:0," + Level + ":2," + Count + ":4").CanJoin());

            // A nonzero value makes a campaign valid, and with 0:0 a count of 1 is enough.
            Assert.True(Campaign("3:1").IsValid());
            Assert.False(Campaign("3:0").IsValid());
            Assert.False(Campaign("0:0").IsValid());
            Assert.True(Campaign("0:0," + Count + ":1").IsValid());
        }
    }
}
