/*
 * Schedules a check of one player's account. On each Tick it first raises Updated, then asks
 * Session.TryVerifyAccount about its PlayerInfo and raises Ready on success or Waiting otherwise.
 */
using System;
using System.Runtime.CompilerServices;
using Game.Players;
using GameBot;
using MemoryHooks;

namespace Missions.Players;

internal class PlayerMission : TimedMission
{
	public PlayerInfo Data;

	public override string MissionText
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return string.Format(NativeMemoryHook.DecryptResourceString(0), Data.Details.Name);
		}
	}

	public override int Prioriry
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Grows as the due time falls further into the past: a job due 30 seconds ago gives
			// 30, and one due in 10 seconds gives -10.
			return (int)(DateTime.Now - ExpiresAt).TotalSeconds;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public PlayerMission(PlayerInfo o, DateTime expiresAt)
	{
		Data = o;
		ExpiresAt = expiresAt;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Tick()
	{
		base.Tick();
		if (Session.TryVerifyAccount(Data))
		{
			Ready(this, EventArgs.Empty);
		}
		else
		{
			Waiting(this, EventArgs.Empty);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool Equals(object o)
	{
		if (o is PlayerMission)
		{
			PlayerMission mission = o as PlayerMission;
			// Two missions match only when they hold the same PlayerInfo object, not when its
			// field values merely agree.
			if (mission.Data == Data)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override int GetHashCode()
	{
		return Data.GetHashCode();
	}
}
