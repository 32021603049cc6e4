/*
 * Base form for a scrape run: it holds the session, its file, the browser and the result list,
 * logs to a list box and saves the session as JSON. OnLoad builds Driver from the browser's core,
 * so DOM queries need the form loaded first. SaveSession copies Result.Datas and the logs into the
 * session and then writes the whole session over SessionFile.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Sunny.UI;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public class FrmWithCallBack : UIForm
    {
        // Called with Account and the lead count each time a lead is stored.
        public Delegate FrmMenu;
        public string Account;
        public AppSession Session;
        public string SessionFile;
        public string ToolName = "OrpiCom";
        public BrowserHost Browser = new BrowserHost();
        public WebView2DevToolsContext Driver;
        public ScrapeResult Result;
        protected ListBox LstLog = new ListBox();
        protected Label LblStatus = new Label();
        protected Button BtnStart = new Button();

        public FrmWithCallBack(AppSession session, string sessionFile, Delegate frmMenu)
        {
            Session = session;
            // A session saved during a run opens stopped, so that Start starts it.
            Session.IsProcessing = false;
            Account = session.Code;
            SessionFile = sessionFile;
            FrmMenu = frmMenu;
            Result = new ScrapeResult(session);
        }

        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Driver = await Browser.WebView.CoreWebView2.CreateDevToolsContextAsync();
        }

        public void AddLog(string text, ObsalinKey key, bool save)
        {
            LstLog.Items.Add(string.Format("{0:HH:mm:ss} {1} {2}", DateTime.Now, key, text));
            // Only saved entries reach Session.Logs and so the session file; the list box shows
            // every entry.
            if (save) Session.Logs.Add(new Log { Time = DateTime.Now, Text = text, Key = key });
        }

        public void SaveSession(bool showMessage)
        {
            Session.SetData(Result.Datas, Session.Logs);
            File.WriteAllText(SessionFile, JsonConvert.SerializeObject(Session, Formatting.Indented));
        }

        public void ShowWaiting(int seconds)
        {
            // With the default text, 5 shows as "5 seconds".
            LblStatus.Text = string.Format("{0} {1}", seconds, Translations.Current.Seconds);
        }

        public void StopScrape()
        {
            // Clears the flag that BtnStart_Click checks, so the next click starts a new run
            // instead of stopping.
            Session.IsProcessing = false;
            BtnStart.Text = Translations.Current.Start;
        }
    }
}
