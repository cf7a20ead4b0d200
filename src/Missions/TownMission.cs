/*
 * A timed mission tied to one town: each Tick asks the session to collect the town's reward and
 * raises Ready on success or Waiting otherwise. Equality and hash code depend on the town alone,
 * so two missions for the same town are equal whatever their expiry.
 */
using System;
using Towns;
using GameBot;

namespace Missions
{
    class TownMission : TimedMission
    {
        public Town town;

        public TownMission(Town k, DateTime t)
        {
            town = k;
            ExpiresAt = t;
        }
        public override void Tick()
        {
            base.Tick();
            if (Session.TryCollectReward(town))
                Ready(this, EventArgs.Empty);
            else
                Waiting(this, EventArgs.Empty);
        }
        public override string MissionText
        {
            get { return "支线完成前往拉黑地[" + town.Name + "]"; }
        }
        public override int Prioriry
        {
            // Grows by one for each second past ExpiresAt and is negative before it; 90 seconds
            // overdue gives 90.
            get { return (int)(DateTime.Now - ExpiresAt).TotalSeconds; }
        }
        public override bool Equals(object obj)
        {
            if (obj is TownMission)
            {
                TownMission a = obj as TownMission;
                return a.town == this.town;
            }
            return false;
        }
        public override int GetHashCode()
        {
            return this.town.GetHashCode();
        }
    }
}
