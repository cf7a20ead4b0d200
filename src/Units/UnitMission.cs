/*
 * A scheduled building job. When it runs, it asks the session to verify the player at the
 * target campaign, raising Ready on success and Waiting otherwise. Priority is the number of
 * seconds overdue, and two jobs are equal only when they hold the same player and target
 * instances.
 */
using System;
using Game.Players;
using Game.Campaigns;
using GameBot;
using Missions;

namespace Units
{
    class UnitMission : TimedMission
    {
        public PlayerInfo Player;
        public Campaign Target;

        /// <summary>
        /// The parameter order is player first, then target, then due time.
        /// </summary>
        public UnitMission(PlayerInfo player, Campaign target, DateTime d)
        {
            this.Target = target;
            this.Player = player;
            ExpiresAt = d;
        }

        //执行
        public override void Tick()
        {
            base.Tick();
            if (Session.TryVerifyFriend(this.Player, this.Target))
            {
                this.Ready(this, EventArgs.Empty);
            }
            else
            {
                this.Waiting(this, EventArgs.Empty);
            }
        }

        public override string MissionText
        {
            // This reads Player.Details.Name, so the text needs both Player and its Details
            // to be set.
            get { return string.Format("正在建造建筑物 {0} 在位置 {1} ", this.Player.Details.Name, this.Target.GetName()); }
        }

        public override int Prioriry
        {
            get
            {
                return (int)(DateTime.Now - ExpiresAt).TotalSeconds;
            }
        }

        public override bool Equals(object o)
        {
            if (o is UnitMission)
            {
                UnitMission other = o as UnitMission;
                // This is a reference comparison, so separate instances with equal contents count
                // as different jobs.
                if (other.Target == this.Target && other.Player == this.Player)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return this.Player.GetHashCode() ^ this.Target.GetHashCode();
        }
    }
}
