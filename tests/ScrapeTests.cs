/*
 * Runs a full scrape from Start against example pages served locally, then checks the saved
 * session. Every target must be consumed and the lead already stored must be logged as a
 * duplicate. The menu callback must run once per new lead, and the stored leads must carry the
 * expected fields, including phone formatting and the Phone2 fallback.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Obsalin;
using Obsalin.Core.Settings;
using Obsalin.OrpiCom.Bot;
using Xunit;

namespace OrpiCom.Tests
{
    public class ScrapeTests
    {
        [Fact]
        public void StartStoresEachNewLeadLogsTheDuplicateAndSavesTheSession()
        {
            Process server = null;
            var stdout = Console.Out;
            try
            {
                // Each target URL points at a page in the example folder.
                var root = ServeExamplePages(out server);
                // Filter "1,4,6,7" passes the 01 and 04 numbers but not 0800 00 00 00, whose last
                // nine digits, 800000000, start with 8. Zero detail intervals keep the run short.
                var session = new AppSession("orpi", "Test", new AppSettings { FilterPhoneInitial = "1,4,6,7", IntervalDetailMin = 0, IntervalDetailMax = 0 });
                session.SearchKeyword = "agence";
                session.Category = "Real estate";
                // This lead has the same URL as the "old" target, so that target counts as a
                // duplicate.
                session.Results.Add(new Lead { Url = root + "old.xml", Name = "Agence Old" });
                session.Targets.Add(new LeadTarget { Sku = "etoile", Url = root + "etoile.xml", Phone = "01 42 00 00 01" });
                session.Targets.Add(new LeadTarget { Sku = "old", Url = root + "old.xml" });
                session.Targets.Add(new LeadTarget { Sku = "bellecour", Url = root + "bellecour.xml", Phone = "0800 00 00 00", Phone2 = "04 78 00 00 02" });
                var file = Ui.WriteSession(session);
                var output = new StringWriter();
                // Captures the console, where the menu callback writes.
                Console.SetOut(output);

                // The run ends with a dialog reading "OrpiCom completed", which Ui.Run checks and
                // then closes.
                Ui.Run(Program.CreateForm(file), "BtnStart", dialog =>
                    Assert.Contains(dialog.Controls.Cast<Control>(), x => x.Text == Translations.Current.Completed.Replace("{0}", "OrpiCom")));

                var saved = JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(file));
                Assert.Empty(saved.Targets);
                Assert.Contains(saved.Logs, x => x.Key == ObsalinKey.ERROR && x.Text == "12 - " + root + "old.xml#" + Translations.Current.DuplicateData);
                // One line per stored lead, with the count including the lead stored before the
                // run: 2 after etoile, then 3 after bellecour.
                Assert.Equal("orpi: 2" + Environment.NewLine + "orpi: 3" + Environment.NewLine, output.ToString());
                Assert.Equal(3, saved.Results.Count);
                // Index 0 is the lead stored before the run, so the new leads follow in target
                // order.
                var etoile = saved.Results[1];
                Assert.Equal(
                    new[] { "Agence Etoile", "75008", "etoile@example.org", "etoile.jpg", "48.87", "2.30", "Etoile, 12 avenue Foch  Paris", "Etoile, 12 avenue Foch 75008 Paris", "4.5", "Etoile, 12 avenue Foch 75008 Paris", "agence", "Real estate", "+33142000001" },
                    new[] { etoile.Name, etoile.Postal, etoile.Email, etoile.Photo, etoile.Latitude, etoile.Longitude, etoile.Address, etoile.City, etoile.Rating, etoile.Reviews, etoile.Search, etoile.Category, etoile.Phone });
                var bellecour = saved.Results[2];
                // Its own phone fails the initial filter, so Phone2 moves up.
                Assert.Equal(new[] { "Agence Bellecour", "69002", "+33478000002", null }, new[] { bellecour.Name, bellecour.Postal, bellecour.Phone, bellecour.Phone2 });
            }
            finally
            {
                Console.SetOut(stdout);
                // Stops the page server even when an assertion has failed.
                server?.Kill();
            }
        }

        /// <summary>Serves the example pages with Python's http.server on a free port of 127.0.0.1, as the README does.</summary>
        static string ServeExamplePages(out Process server)
        {
            // Port 0 asks the system for a free port. The listener is stopped so that the server
            // can bind that port, though another process could take it in between.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example");
            server = Process.Start(new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 -d \"{folder}\"") { UseShellExecute = false, RedirectStandardError = true });
            // Polls up to 100 times, 100 ms apart (about ten seconds), until the server accepts a
            // connection. If it never does, the loop ends quietly and the scrape fails later.
            for (var i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            return $"http://127.0.0.1:{port}/";
        }
    }
}
