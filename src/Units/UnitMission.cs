/*
 * A scheduled building job. When it runs, it asks the session to verify the structure at the
 * target campaign, raising Ready on success and Waiting otherwise. Priority is the number of
 * seconds overdue, and two jobs are equal only when they hold the same structure and target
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
        public PlayerInfo Structure;
        public Campaign Target;

        /// <summary>
        /// The parameter order is structure first, then position, then due time.
        /// </summary>
        public UnitMission(PlayerInfo type, Campaign pos, DateTime d)
        {
            this.Target = pos;
            this.Structure = type;
            ExpiresAt = d;
        }

        //执行
        public override void Tick()
        {
            base.Tick();
            if (Session.TryVerifyFriend(this.Structure, this.Target))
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
            // This reads Structure.Details.Name, so the text needs both Structure and its Details
            // to be set.
            get { return string.Format("正在建造建筑物 {0} 在位置 {1} ", this.Structure.Details.Name, this.Target.GetName()); }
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
                // The object casts make this a reference comparison, so separate instances with
                // equal contents count as different jobs.
                if ((object)other.Target == (object)this.Target && (object)other.Structure == (object)this.Structure)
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
            return this.Structure.GetHashCode() ^ this.Target.GetHashCode();
        }
    }
}
