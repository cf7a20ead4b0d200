/*
 * A single queued training job. Once due, it loops: it fetches the dispatch state and sends the
 * training slot with the highest priority. It stops when no data comes back, time runs out or no
 * slots are left, then raises Ready so the scheduler removes it.
 */
using System;
using System.Collections.Generic;
using Missions;
using Training;
using talleno.GameData;
using Dispatch;

namespace TrainingMissions
{
	class TrainingMission:TimedMission
	{
		int remainingSeconds;
		public TrainingMission(DateTime o)//任务构造
		{
			// int.MaxValue marks that no profile has been read yet, and MissionText shows its
			// placeholder line until then.
			remainingSeconds=int.MaxValue;
			ExpiresAt=o;
		}
		public override void Tick()//检查开始
		{
			base.Tick();
			while (true)
			{
				DispatchInfo info=GameBot.Session.FetchTrainingInfo();
				if(info==null){break;}//空值
				remainingSeconds=info.Remaining+info.Delay;
				if(remainingSeconds<=0){break;}//完成
				List<TrainingSlot> slots=GameBot.Session.FetchTrainingSlots();
				if(slots.Count==0){break;}//没有技能
				slots.Sort((x,y)=>{return y.Priority-x.Priority;});//降序排列
				GameBot.Session.TrySendFight(slots[0].Key,FightStatus.Train,null);
			}
			Ready(this,EventArgs.Empty);
		}
        public override string MissionText
        {
            get
            {
					if(remainingSeconds==int.MaxValue)
					{
						return "嘶～我脑子里有包！";
					}
					return string.Format("努力训练中...还要{0}秒",remainingSeconds);
            }
        }
        public override int Prioriry
        {
			get { return (int)(DateTime.Now - ExpiresAt).TotalSeconds; }
		}
        public override bool Equals(object o)
        {
			// Any two training missions count as equal, so Enqueue keeps at most one.
			if(o is TrainingMission)
			{
				return true;
			}
			return false;
        }
        public override int GetHashCode()
        {
            return typeof(TrainingMission).GetHashCode();
        }
    }
}
