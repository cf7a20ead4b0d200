/*
 * A scheduled mission that, when it runs, keeps sending the land-expansion fight request until the
 * session reports failure, then always raises Ready.
 */
using System;
using GameBot;
using Missions;
using talleno.GameData;

namespace Tasks
{
    class ExpandLandMission : TimedMission
    {
        public ExpandLandMission(DateTime d)
        {
            this.ExpiresAt = d;
        }

        //执行
        public override void Tick()
        {
            base.Tick();

            // The empty loop repeats until TrySendFight returns false, so land is expanded as many
            // times as the server accepts; if the call never fails, Tick never returns.
            while (Session.TrySendFight("player_build", FightStatus.ExpandLand, null))
            { }
            this.Ready(this, EventArgs.Empty);
        }

        public override string MissionText
        {
            get { return "扩建占领领地"; }
        }

        public override int Prioriry
        {
            get
            {
                return (int)(DateTime.Now - ExpiresAt).TotalSeconds;
            }
        }
        /// <summary>
        /// Every ExpandLandMission equals every other one, so any two instances count as duplicates
        /// wherever Equals is used.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o is ExpandLandMission)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            return typeof(ExpandLandMission).GetHashCode();
        }
    }
}
