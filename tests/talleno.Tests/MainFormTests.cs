/*
 * Checks the main window and the scheduler queue against the shared GameFixture: the missions
 * queued after login and run by the worker, the pause checkbox kept in step with Scheduler, the
 * mission list mirroring the queue, and every queue operation blocking while the queue collection
 * is locked. Form controls are changed through Form.Invoke, and reads go through the fixture's
 * OnForm helper.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Expeditions;
using Missions;
using Missions.Players;
using Scheduling;
using Towns;
using TrainingMissions;
using Units;
using Xunit;

namespace talleno.Tests
{
    /// <summary>
    /// xUnit runs the classes in the "game" collection one after another and hands each the same
    /// GameFixture, so queue and server state left by one test is seen by the next.
    /// </summary>
    [Collection("game")]
    public class MainFormTests
    {
        readonly GameFixture game;

        public MainFormTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Compares exact runtime types, so a subclass of T is not counted.
        /// </summary>
        int Queued<T>()
        {
            return game.Queued.Count(m => m.GetType() == typeof(T));
        }

        [Fact]
        public void LoginQueuesTheFetchedMissionsAndTheWorkerRunsThem()
        {
            Assert.True(game.Started);
            Assert.Equal(2, Queued<PlayerMission>());
            Assert.Equal(1, Queued<ExpeditionMission>());
            Assert.Equal(1, Queued<FightMission>());
            Assert.Equal(1, Queued<UnitMission>());
            Assert.Equal(1, Queued<UseItemMission>());
            Assert.Equal(1, Queued<TrainingMission>());
            Assert.Equal(0, Queued<TownMission>());
            // 2 player missions plus one each of the five other kinds gives 7, so no other mission
            // types are queued.
            Assert.Equal(7, game.Queued.Count);
            // The worker adds to Finished on its own thread, so each check takes Finished's lock
            // before testing that every queued mission has run.
            Assert.True(GameFixture.WaitFor(() => { lock (game.Finished) return game.Queued.All(game.Finished.Contains); }));
        }

        [Fact]
        public void PauseBoxFollowsTheScheduler()
        {
            // The checkbox belongs to the UI thread, so it is set through Invoke.
            game.Form.Invoke(new MethodInvoker(() => ((CheckBox)game.Form.Controls.Find("chkPause", false)[0]).Checked = true));
            Assert.True(Scheduler.GetPaused());
            Scheduler.SetPaused(false);
            Assert.False(game.OnForm("chkPause", c => ((CheckBox)c).Checked));
        }

        [Fact]
        public void ListShowsTheQueue()
        {
            // Due an hour from now, so the worker does not run it while the test looks at the
            // list.
            TimedMission town = new TownMission(new Town(1, 0), DateTime.Now.AddHours(1));
            Scheduler.Enqueue(town);
            Assert.Contains("支线完成前往拉黑地[青石镇]", game.OnForm("lstMissions", c => ((ListBox)c).Items.Cast<string>().ToList()));
            Scheduler.Remove(town);
            Assert.DoesNotContain("支线完成前往拉黑地[青石镇]", game.OnForm("lstMissions", c => ((ListBox)c).Items.Cast<string>().ToList()));
        }

        [Fact]
        public void EveryUseOfTheQueueWaitsForItsLock()
        {
            TimedMission town = new TownMission(new Town(1, 0), DateTime.Now.AddHours(1));
            Action[] uses =
            {
                () => Scheduler.Enqueue(town),
                () => town.Cancelled(town, EventArgs.Empty),
                () => Scheduler.CountOfType(typeof(TownMission)),
                () => Scheduler.Remove(town),
            };
            // Each use starts on another thread while this thread holds the queue's lock; it must
            // still be blocked after 300 ms and must not have changed membership, then finish
            // within 5 s once the lock is released.
            foreach (Action use in uses)
            {
                Thread thread = new Thread(() => use());
                lock (Scheduler.GetMissions())
                {
                    bool queued = Scheduler.GetMissions().Contains(town);
                    thread.Start();
                    Assert.False(thread.Join(300));
                    Assert.Equal(queued, Scheduler.GetMissions().Contains(town));
                }
                Assert.True(thread.Join(5000));
            }
        }
    }
}
