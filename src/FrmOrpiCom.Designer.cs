using System;
using System.Windows.Forms;

namespace Obsalin
{
    partial class FrmOrpiCom
    {
        private ProgressBar Progres;
        private Timer timerSaveSetting;
        private Button BtnOptions;

        public FrmOrpiCom(AppSession session, string sessionFile, Delegate frmMenu) : base(session, sessionFile, frmMenu)
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Progres = new ProgressBar { Dock = DockStyle.Top };
            timerSaveSetting = new Timer();
            BtnOptions = new Button { Text = Translations.Current.Options, AutoSize = true };
            BtnStart.Text = Translations.Current.Start;
            BtnStart.AutoSize = true;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { BtnStart, BtnOptions });
            Browser.WebView.Dock = DockStyle.Fill;
            LstLog.Dock = DockStyle.Bottom;
            LstLog.Height = 160;
            LblStatus.Dock = DockStyle.Bottom;
            Controls.AddRange(new Control[] { Browser.WebView, Progres, buttons, LblStatus, LstLog });
            BtnStart.Click += BtnStart_Click;
            BtnOptions.Click += BtnOptions_Click;
            ClientSize = new System.Drawing.Size(900, 600);
            Text = ToolName + " - " + Session.Name;
        }

        private async void BtnStart_Click(object sender, EventArgs e)
        {
            if (Session.IsProcessing)
            {
                StopScrape();
                return;
            }
            Session.IsProcessing = true;
            BtnStart.Text = Translations.Current.Stop;
            await ScrapeWork();
        }

        private void BtnOptions_Click(object sender, EventArgs e)
        {
            using (var setting = new FrmOrpiComSetting(Session))
                setting.ShowDialog(this);
            SaveSession(false);
        }
    }
}
