using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Game.Data;
using Missions;
using Scheduling;
using talleno;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace talleno.Tests
{
    /// <summary>
    /// Runs the game server stand-in, reached as the HTTP proxy, and the main window on a UI thread
    /// of its own, logged in behind the login dialog with a cookie header as the dialog gives it.
    /// </summary>
    public class GameFixture
    {
        public readonly GameServer.Server Server = new GameServer.Server(8643);
        internal MainForm Form;
        public bool Started;
        internal List<TimedMission> Queued;
        public readonly List<object> Finished = new List<object>();

        public GameFixture()
        {
            Server.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:8643");
            GameData2.LoadDocuments();
            ServerParse.Initialize(eltadex.Platform.朋友);
            Scheduler.MissionCompleted += (s, e) => { lock (Finished) Finished.Add(s); };
            ManualResetEvent created = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                Form = new MainForm();
                IntPtr handle = Form.Handle;
                created.Set();
                Application.Run();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            created.WaitOne();
            Form.Invoke(new MethodInvoker(() =>
            {
                Started = Form.StartSession("sid=abc; user=hero");
                Queued = Scheduler.GetMissions().ToList();
            }));
        }

        /// <summary>Reads a control of the main window on its UI thread.</summary>
        public T OnForm<T>(string control, Func<Control, T> read)
        {
            return (T)Form.Invoke(new Func<T>(() => read(Form.Controls.Find(control, false)[0])));
        }

        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        /// <summary>
        /// Queues the mission once no equal one is queued, and tells how the worker ended it:
        /// Ready, Waiting or Cancelled.
        /// </summary>
        internal static string Run(TimedMission mission)
        {
            Assert.True(WaitFor(() => { lock (Scheduler.GetMissions()) return !Scheduler.GetMissions().Any(m => m.Equals(mission)); }));
            string result = null;
            EventHandler ready = (s, e) => { if (s == mission) result = "Ready"; };
            EventHandler waiting = (s, e) => { if (s == mission) result = "Waiting"; };
            Scheduler.MissionCompleted += ready;
            Scheduler.MissionFailed += waiting;
            mission.Cancelled += (s, e) => result = "Cancelled";
            Scheduler.Enqueue(mission);
            WaitFor(() => result != null);
            Scheduler.MissionCompleted -= ready;
            Scheduler.MissionFailed -= waiting;
            return result;
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
