/*
 * The main window. When first shown it loads the game data, opens the login page, and once the
 * login page closes on its return address, logs the session in with the page's cookies, starts the
 * licence check, queues the missions for the fetched players and starts the scheduler's worker.
 * The list shows the queued missions, the status line the last mission that ran, and the pause box
 * stops and restarts the worker.
 */
using System;
using System.Windows.Forms;
using eltadex;
using eltadex.Forms;
using Expeditions;
using Game.Campaigns;
using Game.Data;
using Game.Players;
using GameBot;
using Launcher;
using Missions;
using Missions.Players;
using Scheduling;
using Towns;
using TrainingMissions;
using Units;

namespace talleno
{
    public class MainForm : Form
    {
        private ListBox lstMissions;
        private Label lblStatus;
        private CheckBox chkPause;

        public MainForm()
        {
            InitializeComponent();
            // The scheduler handlers go through OnUiThread because they may be raised off the UI
            // thread. QueueChanged rebuilds the whole list each time.
            Scheduler.QueueChanged += (s, e) => OnUiThread(RefreshMissions);
            // Writing Checked raises CheckedChanged only when the value actually changes. That
            // handler then calls SetPaused with the value just read.
            Scheduler.PausedChanged += (s, e) => OnUiThread(() => chkPause.Checked = Scheduler.GetPaused());
            // ShowStatus casts the sender to TimedMission, so these events must be raised with the
            // mission as sender.
            Scheduler.MissionProgressed += (s, e) => ShowStatus("执行", s);
            Scheduler.MissionCompleted += (s, e) => ShowStatus("完成", s);
            Scheduler.MissionFailed += (s, e) => ShowStatus("失败", s);
        }

        private void MainFormShown(object sender, EventArgs e)
        {
            GameData2.LoadDocuments();
            // ServerParse has to be initialized before its LoginUrl and CloseUrl are read just
            // below.
            ServerParse.Initialize(Platform.朋友);
            WebLoginForm login = new WebLoginForm();
            login.LoginUrl = ServerParse.LoginUrl;
            login.CloseUrl = ServerParse.CloseUrl;
            // The dialog is modal and blocks until the login page closes. A null ReturnUrl means
            // it closed without reaching the return address. Either that or a failed login closes
            // the main window.
            login.ShowDialog(this);
            if (login.ReturnUrl == null || !StartSession(login.GetCookiesHeader()))
            {
                Close();
            }
        }

        /// <summary>
        /// 登录后开始检查授权、添加任务并启动任务线程；登录失败时返回false
        /// </summary>
        internal bool StartSession(string cookiesHeader)
        {
            // Login fills Session.CurrentUser, whose UserId the licence check reads next.
            PlayerInfo me = Session.Login(cookiesHeader);
            if (me == null)
            {
                MessageBox.Show("登录失败！");
                return false;
            }
            LicenseGuard.Start(Session.CurrentUser.UserId, Platform.朋友, Soft.talleno);
            // Every mission is queued due now, and the worker is started only after all of them
            // are queued.
            foreach (Town town in me.Positions)
            {
                Scheduler.Enqueue(new TownMission(town, DateTime.Now));
            }
            foreach (Campaign campaign in me.Items)
            {
                // Only campaigns that pass IsValid get a mission, at the campaign's own level.
                if (campaign.IsValid())
                {
                    Scheduler.Enqueue(new UseItemMission(campaign, DateTime.Now, campaign.Level));
                }
            }
            foreach (PlayerInfo player in Session.FetchPlayers())
            {
                Scheduler.Enqueue(new PlayerMission(player, DateTime.Now));
                // Each fetched player gets a PlayerMission, plus a FightMission when another
                // player owns it, or an ExpeditionMission otherwise.
                if (player.IsOtherOwner)
                {
                    Scheduler.Enqueue(new FightMission(player, DateTime.Now));
                }
                else
                {
                    Scheduler.Enqueue(new ExpeditionMission(player, DateTime.Now));
                }
                foreach (Campaign campaign in player.Items)
                {
                    if (campaign.CanJoin())
                    {
                        Scheduler.Enqueue(new UnitMission(player, campaign, DateTime.Now));
                    }
                }
            }
            Scheduler.Enqueue(new TrainingMission(DateTime.Now));
            Scheduler.StartWorker();
            return true;
        }

        private void RefreshMissions()
        {
            lstMissions.BeginUpdate();
            lstMissions.Items.Clear();
            TimedMission[] queued;
            // The list object itself is locked only while it is copied. The ListBox is then filled
            // from the copy outside the lock.
            lock (Scheduler.GetMissions())
            {
                queued = Scheduler.GetMissions().ToArray();
            }
            foreach (TimedMission mission in queued)
            {
                lstMissions.Items.Add(mission.MissionText);
            }
            lstMissions.EndUpdate();
        }

        private void ShowStatus(string state, object mission)
        {
            // The text is built on the raising thread; only the label update is sent to the UI
            // thread.
            string text = state + ": " + ((TimedMission)mission).MissionText;
            OnUiThread(() => lblStatus.Text = text);
        }

        private void OnUiThread(MethodInvoker action)
        {
            if (InvokeRequired)
            {
                // BeginInvoke does not wait, so the raising thread is never blocked by the UI.
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private void chkPauseCheckedChanged(object sender, EventArgs e)
        {
            Scheduler.SetPaused(chkPause.Checked);
        }

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.lstMissions = new System.Windows.Forms.ListBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.chkPause = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lstMissions
            // 
            this.lstMissions.Location = new System.Drawing.Point(12, 12);
            this.lstMissions.Name = "lstMissions";
            this.lstMissions.Size = new System.Drawing.Size(460, 280);
            this.lstMissions.TabIndex = 0;
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 300);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(380, 20);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "等待登录";
            // 
            // chkPause
            // 
            this.chkPause.Location = new System.Drawing.Point(400, 298);
            this.chkPause.Name = "chkPause";
            this.chkPause.Size = new System.Drawing.Size(72, 24);
            this.chkPause.TabIndex = 2;
            this.chkPause.Text = "暂停";
            this.chkPause.CheckedChanged += new System.EventHandler(this.chkPauseCheckedChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 332);
            this.Controls.Add(this.lstMissions);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.chkPause);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "任务队列";
            this.Shown += new System.EventHandler(this.MainFormShown);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
