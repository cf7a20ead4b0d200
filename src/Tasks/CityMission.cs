/*
 * A timed mission for one campaign. Tick verifies the target through the session; on success it
 * expands all lands and raises Ready, otherwise it moves the expiry an hour ahead and raises
 * Cancelled. Equality and hash code depend only on the campaign.
 */
using System;
using Missions;
using GameBot;
using Game.Campaigns;

namespace Tasks
{
    class CityMission : TimedMission
    {
        public Campaign city;

        public CityMission(Campaign c, DateTime t)
        {
            city = c;
            ExpiresAt = t;
        }
        public override void Tick()
        {
            base.Tick();
            if (Session.TryVerifyTarget(city))
            {
                Session.ExpandAllLands();
                Ready(this, EventArgs.Empty);
            }
            else
            {
                // After a failed check Prioriry is about -3600 and climbs back to zero over the
                // next hour.
                ExpiresAt = DateTime.Now + new TimeSpan(1, 0, 0);
                Cancelled(this, EventArgs.Empty);
            }

        }
        public override string MissionText
        {
            get { return "采矿挖金完成前往拉黑地[" + city.GetName() + "]"; }
        }
        public override int Prioriry
        {
            get { return (int)(DateTime.Now - ExpiresAt).TotalSeconds; }
        }
        public override bool Equals(object obj)
        {
            if (obj is CityMission)
            {
                CityMission a = obj as CityMission;
                return a.city == this.city;
            }
            else
                return false;
        }
        public override int GetHashCode()
        {
            return this.city.GetHashCode();
        }
    }
}
