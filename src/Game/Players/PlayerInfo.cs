/*
 * Parses one player's JSON reply into typed fields and derives totals and lists from its nested
 * parts. The constructor reads the flat values first. It then sums over every campaign in each
 * nested group, takes profile details if present, and finally pulls town number pairs out of a
 * collection's text with a regular expression. GetFreeSlots and GetNextCount look up the GameData2
 * rule for the current and next Slot level.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml;
using Profile;
using eltadex.Json;
using Game.Campaigns;
using Game.Data;
using Towns;
using Game.Provinces;
using Codec;
using MemoryHooks;

namespace Game.Players;

internal class PlayerInfo
{
	public string Name;

	public int Rank;

	public string Title;

	public int Slot;

	public int Capacity;

	public int Reserve;

	public int Bonus;

	public int TotalNeeded;

	public int TotalReward;

	public int Duration;

	public int Cooldown;

	public int Version;

	public int Limit;

	public bool IsActive;

	public string Owner;

	public bool IsOtherOwner;

	public DateTime Deadline;

	public ProfileData Details;

	public List<Campaign> Items;

	public List<Town> Positions;

	public Dictionary<Province, int> Counts;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetFreeSlots()
	{
		XmlNode xmlNode = GameData2.FindRule(Slot);
		if (xmlNode != null)
		{
			int.TryParse(GameData2.GetAttribute(xmlNode, NativeMemoryHook.DecryptResourceString(21952)), out var result);
			// Capacity minus the rule's attribute value: a capacity of 10 and an attribute of 7
			// give 3. An unparseable attribute yields 0, so Capacity comes back unchanged.
			return Capacity - result;
		}
		// When no rule exists for the current Slot, the answer is 0, not Capacity.
		return 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetNextCount()
	{
		// Reads the rule one level above the current Slot, and returns 0 when that rule is
		// missing.
		XmlNode xmlNode = GameData2.FindRule(Slot + 1);
		if (xmlNode != null)
		{
			int.TryParse(GameData2.GetAttribute(xmlNode, NativeMemoryHook.DecryptResourceString(21962)), out var result);
			return result;
		}
		return 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public PlayerInfo(JsonObject o)
	{
		// The collections and Details start out non-null, so callers can use them even when the
		// JSON lacks those parts.
		Details = new ProfileData();
		Items = new List<Campaign>();
		Positions = new List<Town>();
		Counts = new Dictionary<Province, int>();
		Name = o.GetSateValue(NativeMemoryHook.DecryptResourceString(21972));
		// A failed parse leaves the numeric field at 0.
		int.TryParse(o.GetSateValue(NativeMemoryHook.DecryptResourceString(21982)), out Rank);
		Title = o.GetSateValue(NativeMemoryHook.DecryptResourceString(22004));
		int.TryParse(o.GetSateValue(NativeMemoryHook.DecryptResourceString(22016)), out Slot);
		int.TryParse(o.GetSateValue(NativeMemoryHook.DecryptResourceString(22030)), out Capacity);
		int.TryParse(o.GetSateValue(NativeMemoryHook.DecryptResourceString(22040)), out Reserve);
		int.TryParse(o.GetSateValue(NativeMemoryHook.DecryptResourceString(22052)), out Bonus);
		int.TryParse(o.GetSateValue(NativeMemoryHook.DecryptResourceString(22070)), out Duration);
		int.TryParse(o.GetSateValue(NativeMemoryHook.DecryptResourceString(22090)), out Cooldown);
		int.TryParse(o.GetSateValue(NativeMemoryHook.DecryptResourceString(22110)), out Version);
		int.TryParse(o.GetSateValue(NativeMemoryHook.DecryptResourceString(22136)), out Limit);
		IsActive = o.GetSateValue(NativeMemoryHook.DecryptResourceString(22150)) == NativeMemoryHook.DecryptResourceString(22180);
		Owner = o.GetSateValue(NativeMemoryHook.DecryptResourceString(22194));
		// True whenever the owner string differs from the player's own Name, compared
		// case-sensitively.
		IsOtherOwner = Owner != Name;
		int.TryParse(o.GetSateValue(NativeMemoryHook.DecryptResourceString(22214)), out var seconds);
		// Deadline is converted from a Unix timestamp; an unparseable value becomes 0 before the
		// conversion.
		Deadline = HttpHelper.FromUnixTime(seconds);
		JsonObject groups = o.GetJson(NativeMemoryHook.DecryptResourceString(22240));
		if (groups != null)
		{
			foreach (JsonObject group in groups.GetCollection())
			{
				// Each group's Value is parsed again as its own object, and that object's children
				// are the campaigns.
				JsonObject campaigns = new JsonObject(group.Value);
				if (campaigns == null)
				{
					continue;
				}
				foreach (JsonObject entry in campaigns.GetCollection())
				{
					Campaign campaign = new Campaign(entry);
					Items.Add(campaign);
					// TotalNeeded sums the campaigns' Reward values and TotalReward sums their
					// Capacity values; for example, rewards of 5 and 7 give 12.
					TotalNeeded += campaign.Reward;
					TotalReward += campaign.Capacity;
				}
			}
		}
		JsonObject profile = o.GetJson(NativeMemoryHook.DecryptResourceString(22262));
		if (profile != null)
		{
			Details = new ProfileData(profile);
		}
		JsonObject towns = o.GetCollection(NativeMemoryHook.DecryptResourceString(22280));
		if (towns == null)
		{
			// Without this collection, Positions stays empty.
			return;
		}
		string text = towns.ToString();
		Regex regex = new Regex(NativeMemoryHook.DecryptResourceString(22298));
		foreach (Match match in regex.Matches(text))
		{
			int.TryParse(match.Result(NativeMemoryHook.DecryptResourceString(22366)), out var townId);
			int.TryParse(match.Result(NativeMemoryHook.DecryptResourceString(22380)), out var townGroup);
			// Matches whose first number is zero or unparseable are skipped.
			if (townId > 0)
			{
				Positions.Add(new Town(townId, townGroup));
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return string.Format(NativeMemoryHook.DecryptResourceString(22396), Details.Name, Slot, Name);
	}
}
