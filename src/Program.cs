/*
 * Starts the app on the session file named by the first argument. It builds the main form on that
 * file with a menu callback that writes "account: count" to the console.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Obsalin
{
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(CreateForm(args[0]));
        }

        /// <summary>The main form on the session in sessionFile, which SaveSession writes back to.</summary>
        public static FrmOrpiCom CreateForm(string sessionFile)
        {
            var session = JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(sessionFile));
            // The count arrives as text: account orpi and count 3 print "orpi: 3", which
            // ScrapeTests reads back.
            var frmMenu = new Action<string, string>((account, count) => Console.WriteLine(account + ": " + count));
            return new FrmOrpiCom(session, sessionFile, frmMenu);
        }
    }
}
