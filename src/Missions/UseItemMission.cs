/*
 * A scheduled mission that, once it runs, asks the session to verify either a grid action or a
 * province expansion for a campaign. On success it queues a follow-up CityMission for the same
 * campaign, delayed by a time derived from the level, and raises Ready; on failure it raises
 * Waiting. Priority grows with how long the mission is overdue, and equality depends on target and
 * province identity.
 */
using System;
using System.Linq;
using Game.Campaigns;
using Tasks;
using Scheduling;
using GameBot;
using Game.Provinces;

namespace Missions
{
    class UseItemMission : TimedMission
    {
        public Campaign Target;

        public Province Item;

        public int Level;

        /// <summary>
        /// The province is optional; null selects the grid path in Tick and the default item name
        /// in MissionText.
        /// </summary>
        public UseItemMission(Campaign target, DateTime time, int level, Province item = null) 
        {
            Target = target;
            Item = item;
            Level = level;
            ExpiresAt = time;
        }

        //执行
        public override void Tick()
        {
            base.Tick();
            bool success;
            TimeSpan speedTime;
            if (Item == null)
            {
                success = Session.TryVerifyGrid(Target, Level);
                // Grid delay is two hours per level plus one: level 2 gives (2 + 1) * 2 = 6 hours.
                speedTime = TimeSpan.FromHours((Level + 1) * 2);
            }
            else
            {
                success = Session.TryVerifyExpand(Target, Item, Level);
                // Expansion delay is level times the province's Order, in minutes: level 3 with
                // Order 5 gives 15 minutes.
                speedTime = TimeSpan.FromMinutes(Level * Item.Order);
            }
            if (success)
            {
                CityMission mission = new CityMission(Target, DateTime.Now + speedTime);
                Scheduler.Enqueue(mission);
                this.Ready(this, EventArgs.Empty);
            }
            else
            {
                this.Waiting(this, EventArgs.Empty);
            }
        }

        public override string MissionText
        {
            get 
            {
                return string.Format("玩家 {0} 使用{1}成功", Target.GetName(), Item == null ? "人参果" : Item.Name);
            }
        }

        public override int Prioriry
        {
            get 
            {
                // Seconds past ExpiresAt, so a mission waiting longer ranks higher; the value is
                // negative before the due time.
                return (int)(DateTime.Now - ExpiresAt).TotalSeconds;
            }
        }

        public override bool Equals(object o)
        {
            if (o is UseItemMission)
            {
                UseItemMission other = o as UseItemMission;
                // References are compared, so two missions match only when they share the same
                // Campaign instance and the same Province instance, or both have a null province.
                if (other.Target == this.Target && other.Item == this.Item)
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
            return this.Target.GetHashCode();
        }
    }
}
