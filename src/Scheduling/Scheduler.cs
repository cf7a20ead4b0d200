/*
 * Holds one shared queue of timed missions, kept in priority order, and a background thread that
 * runs them. Enqueue drops duplicates, hooks each mission's events and resorts. The worker, begun
 * by StartWorker, calls Tick on the head mission once it is due. A mission ends itself by raising
 * Ready or Waiting, which removes it and is relayed as MissionCompleted or MissionFailed. Every use
 * of the list, on any thread, holds the lock on the list itself, as a caller of GetMissions does.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Missions;

namespace Scheduling
{
	class Scheduler
	{
		

		static List<TimedMission> missions = new List<TimedMission>();
		static bool paused;

		public static event EventHandler QueueChanged;

		public static List<TimedMission> GetMissions(){return missions;}
		public static bool GetPaused(){return paused;}
		public static void SetPaused(bool value)
		{
			if(paused!=value)
			{
				paused=value;
				if(PausedChanged!=null){PausedChanged(null,EventArgs.Empty);}
			}
		}
		public static event EventHandler MissionProgressed;
		public static event EventHandler MissionCompleted;
		public static event EventHandler MissionFailed;
		public static event EventHandler PausedChanged;
		/// <summary>
		/// When true, Enqueue skips the resort, so new missions stay at the end until Resort runs.
		/// </summary>
		static bool isSorted;
		public static bool GetIsSorted(){return isSorted;}
		public static void SetIsSorted(bool value){isSorted=value;}
		public Scheduler()
		{}
		public static void StartWorker()//开始检查任务
		{ 
			worker=new Thread(WorkerLoop);
			worker.IsBackground=true;
			worker.Start();
		}
		public static void Enqueue(TimedMission mission)//添加任务
		{
			lock(missions)
			{
				// Under the lock the list cannot change while it is walked, and any mission equal
				// under its own Equals override is dropped without being hooked or added.
				foreach (TimedMission existing in missions)
				{
					if (existing.Equals(mission))
					{
						return;
					}
				}
				mission.Updated += new EventHandler(OnMissionUpdated);
				mission.Cancelled += new EventHandler(OnMissionCancelled);
				mission.Ready += new EventHandler(OnMissionReady);
				mission.Waiting += new EventHandler(OnMissionWaiting);
				missions.Add(mission);
			}
			if(!GetIsSorted())
			{
				Resort();
			}
		}
		public static void Remove(TimedMission mission)//移除任务
		{
			lock(missions){missions.Remove(mission);}
			if(QueueChanged!=null){QueueChanged(mission,EventArgs.Empty);}
		}
		public static void Resort()//执行任务排序
		{
			lock(missions)
			{
				missions.Sort(ComparePriority);
				if(QueueChanged!=null){QueueChanged(null,EventArgs.Empty);}
				
			}
		}
		public static int CountOfType(Type type)
		{
			int count=0;
			lock(missions)
			{
				foreach(TimedMission mission in missions)
				{
					if(mission.GetType()==type)
					{
						count++;
					}
				}
			}
			return count;
		}
		static void OnMissionUpdated(object sender,EventArgs e)
		{
			if(MissionProgressed!=null){MissionProgressed(sender,EventArgs.Empty);}
		}
		static void OnMissionCancelled(object sender,EventArgs e)
		{
			lock(missions){missions.Sort(ComparePriority);}
		}
		static void OnMissionReady(object sender,EventArgs e)
		{
			Remove(sender as TimedMission);
			if(MissionCompleted!=null){MissionCompleted(sender,EventArgs.Empty);}
		}
		static void OnMissionWaiting(object sender,EventArgs e)
		{
			Remove(sender as TimedMission);
			if(MissionFailed!=null){MissionFailed(sender,EventArgs.Empty);}
		}
		/// <summary>
		/// A higher Prioriry sorts first; for 30 against 5 it returns -1, so the 30 mission moves
		/// to index 0.
		/// </summary>
		static int ComparePriority(TimedMission first,TimedMission second)
		{
			int left=first.Prioriry;
			int right=second.Prioriry;
			if(left>right)
			{
				return -1;
			}
			if(left<right)
			{
				return 1;
			}
			return 0;
		}
		static Thread worker;
		/// <summary>
		/// Polls every 500 ms and skips while the queue is empty or paused. Only the head is
		/// checked, so a due mission further back waits until the head is due or gone.
		/// </summary>
		static void WorkerLoop()
		{
			while (true)
			{
				Thread.Sleep(500);
				TimedMission next;
				lock (missions)
				{
					if (missions.Count == 0)
					{
						continue;
					}
					if (GetPaused())
					{
						continue;
					}
					next = missions[0];
				}
				if (next.ExpiresAt > DateTime.Now)
				{
					continue;
				}
				next.Tick();
			}
		}
	}
}
