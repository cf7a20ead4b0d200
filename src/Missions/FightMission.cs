/*
 * Queues a timed friend-fight task for one player. Each Tick sends a fight request for the
 * player's owner naming the player, then one for the player itself. It raises Ready when both
 * succeed and Waiting otherwise, so the task can be retried.
 */
using talleno.GameData;
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Missions
{
	internal class FightMission : TimedMission
	{
		private Game.Players.PlayerInfo player;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FightMission(Game.Players.PlayerInfo player, DateTime expiresAt)
		{
			this.player = player;
			this.ExpiresAt = expiresAt;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Tick()
		{
			base.Tick();
			// The player's own request is sent only if the owner's request succeeded.
			bool sent = GameBot.Session.TrySendFight(this.player.Owner, FightStatus.FightFriend, this.player.Name);
			if (sent)
			{
				sent = GameBot.Session.TrySendFight(this.player.Name, FightStatus.FightFriend, null);
			}
			if (sent)
			{
				this.Ready(this, EventArgs.Empty);
				return;
			}
			this.Waiting(this, EventArgs.Empty);
		}
		public override string MissionText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The message is a decoded format string filled with the player's detail name.
				return string.Format(Encoding.UTF8.GetString(Convert.FromBase64String("5Y+D5oiY6YC76L6ROlwyMjlbezB9XTIyOyjniannkIbkv67mraPkvb/nlKjnjrDlrp4p")), new object[]
				{
					this.player.Details.Name
				});
			}
		}
		public override int Prioriry
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Negative before expiry and rising afterwards. A task that expired 30 seconds ago
				// scores 30.
				return (int)(DateTime.Now - this.ExpiresAt).TotalSeconds;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			if (obj is FightMission)
			{
				FightMission other = obj as FightMission;
				// Two tasks are equal only when they hold the same player reference.
				if (other.player == this.player)
				{
					return true;
				}
			}
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			return this.player.GetHashCode();
		}
	}
}
