/*
 * Base for a scheduled job: it holds a due time and reports how long remains until then. Each Tick
 * raises Updated, and derived jobs decide whether to raise their other events.
 */
using System;
using System.Runtime.CompilerServices;

namespace Missions;

internal abstract class TimedMission
{
	public DateTime ExpiresAt;

	public EventHandler Updated;

	public EventHandler Cancelled;

	public EventHandler Waiting;

	public EventHandler Ready;

	public abstract string MissionText { get; }

	public abstract int Prioriry { get; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected TimedMission()
	{
		ExpiresAt = DateTime.Now;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TimeSpan GetRemainingTime()
	{
		if (ExpiresAt > DateTime.Now)
		{
			return ExpiresAt - DateTime.Now;
		}
		// A job that is already past due reports zero, never a negative span.
		return TimeSpan.Zero;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Tick()
	{
		if (Updated != null)
		{
			Updated(this, EventArgs.Empty);
		}
	}
}
