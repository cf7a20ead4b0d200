/*
 * A queued job that, once due, tries to send one player on an expedition and raises Ready on
 * success or Waiting on failure; either one makes the scheduler drop it.
 */
using System;
using Missions;

namespace Expeditions
{
	class ExpeditionMission:TimedMission
	{
		Game.Players.PlayerInfo player;
		public ExpeditionMission(Game.Players.PlayerInfo o,DateTime expiresAt)
		{
            player = o;
			ExpiresAt=expiresAt;
		}
        public override void Tick()
        {
			base.Tick();
			bool sent= GameBot.Session.TrySendSlaveFight(player.Name);
			if(sent)
			{
				Ready(this,EventArgs.Empty);
			}
			else
			{
				Waiting(this,EventArgs.Empty);
			}
        }
        public override string MissionText
        {
            get { return string.Format("探险: {0}", player.Details.Name); }
        }
        public override int Prioriry
        {
            // Gives the seconds overdue, so a job due 10 s ago scores 10 and one due in 10 s
            // scores -10, which puts older jobs first.
            get { return (int)(DateTime.Now - ExpiresAt).TotalSeconds; }
        }
        public override bool Equals(object o)
        {
			if(o is ExpeditionMission)
			{
				ExpeditionMission other=o as ExpeditionMission;
				// Two missions match only when they hold the same player object.
				if(other.player == player)
				{
					return true;
				}
			}
			return false;
        }
        public override int GetHashCode()
        {
            return player.GetHashCode();
        }
	}
}
