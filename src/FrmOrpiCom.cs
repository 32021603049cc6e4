/*
 * Walks a copy of the session's pending targets one at a time. For each target it opens the detail
 * page in the embedded browser, reads contact, location, photo and rating fields from page
 * elements into a new Lead, and normalises the phone numbers. Records whose URL or name is already
 * in the results are dropped. Every saved record is removed from Session.Targets, added to Result
 * and persisted right away. The loop pauses between targets and stops early when
 * Session.IsProcessing turns false; after the last target it stops the scrape, saves, waits
 * briefly for result processing and reports completion.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Mapster;
using Newtonsoft.Json;
using Sunny.UI;
using WebView2.DevTools.Dom;
using Obsalin.Shared;
namespace Obsalin
{
    public partial class FrmOrpiCom : FrmWithCallBack
    {
        public async Task ScrapeWork()
        {
            // Records the last stage reached so the catch block can log where a failure happened;
            // the numbers do not run in order (12 comes before 9), so read them as labels.
            var step = 0;
            Session.LastProcess = "";
            // Declared outside the loop so it still holds the last target's URL when the browser
            // is navigated back after the loop.
            string? url = "";
            try
            {
                step = 1;
                var index = 0;
                var total = Session.Targets.Count;
                // Progress bar properties are set through Invoke, which runs the lambda on the
                // form's UI thread; later updates after awaits do the same.
                this.Invoke(new Action(() =>
                {
                    Progres.Maximum = total;
                    Progres.Value = 0;
                    Progres.Minimum = 0;
                }));
                step = 2;
                // Iterates a snapshot because Session.Targets is shrunk with RemoveAll inside the
                // loop; changing a List while enumerating it directly would throw
                // InvalidOperationException.
                var targets = Session.Targets.ToList();


                foreach (var target in targets)
                {
                    // This check is repeated after each long await; returning here skips
                    // StopScrape, the final save and the completion dialog.
                    if (!Session.IsProcessing) return;

                    step = 3;
                    // Mapster builds a new Lead from the target, so the page values written below
                    // change only data, not the target.
                    var data = target.Adapt<Lead>();
                    index += 1;
                    url = data.Url;
                    AddLog(string.Format("{0} ({1}/{2}) {3}", BaseConfig<Translations>.Current.GetDetail, index, total, data.Name), ObsalinKey.SUCCESS, true);

                    // Navigate to detail page
                    await Browser.NavigateAndWaitAsync(data.Url, 30000);

                    await Task.Delay(500);
                    if (!Session.IsProcessing) return;


                    step = 12;
                    // A URL already in the results counts as a duplicate. It is removed from the
                    // pending list by Sku, while saved records are removed by Url. Either way the
                    // loop still reaches the random delay below.
                    var duplicate = Result.Datas.Where(x => x.Url == data.Url).FirstOrDefault();
                    if (duplicate is not null)
                    {
                        AddLog(string.Format("{0} - {1}#{2}", step, data.Url, BaseConfig<Translations>.Current.DuplicateData), ObsalinKey.ERROR, true);
                        Session.Targets.RemoveAll(x => x.Sku == data.Sku);
                    }
                    else
                    {
                        // Get phone number
                        step = 9;
                        // A null result leaves the field as it was mapped from the target.
                        var elmPhone = await WebView2Helper.FindElementSafe(Driver,"________ ________ _____ __________ ________ _____ _",true);
                        if (elmPhone is not null)
                        {
                            data.Phone = await elmPhone.GetAttributeAsync("__ ____ _________");
                            data.Phone = data.Phone.ReplaceByEmpty("____");
                        }

                        step = 11;
                        var elmShop = await WebView2Helper.FindElementSafe(Driver, "________ ________ __________ _",true);
                        if (elmShop is not null)
                        {
                            data.Name = await elmShop.GetInnerTextAsync();
                        }
                        else
                        {
                            // When no shop name is found the name becomes empty, so the name check
                            // below treats it as a duplicate of any earlier record that also has
                            // an empty name.
                            data.Name = "";
                        }

                        // A second duplicate rule: an equal Name also rejects the record, even
                        // when its URL is new.
                        var duplicateName = Result.Datas.Where(x => x.Name == data.Name).FirstOrDefault();
                        if (duplicateName is not null)
                        {
                            AddLog(string.Format("{0} - {1}#{2}", step, data.Url, BaseConfig<Translations>.Current.DuplicateData), ObsalinKey.ERROR, true);
                            Session.Targets.RemoveAll(x => x.Url == data.Url);
                        }
                        else
                        {
                            var elmPostal = await WebView2Helper.FindElementSafe(Driver, "________ ________ _______ _", true);
                            if (elmPostal is not null)
                            {
                                var postalRaw = await elmPostal.GetAttributeAsync("______");
                                // All four values are cut from the same attribute text between
                                // fixed literal markers. Latitude and Longitude set here are
                                // overwritten if the geo element below is found.
                                data.Postal = StringHelper.GetBetween(postalRaw, "@context\":\"", "\",\"geo");
                                data.Longitude = StringHelper.GetBetween(postalRaw, "longitude\":", ",\"telephone");
                                data.Email = StringHelper.GetBetween(postalRaw, "email\":\"", "\",\"");
                                data.Latitude = StringHelper.GetBetween(postalRaw, "latitude\":", ",\"");

                            }

                            var elmPhoto = await WebView2Helper.FindElementSafe(Driver, "other css selector", true);
                            if (elmPhoto is not null)
                            {
                                // The getAttribute call runs in the page, so the src is read
                                // exactly as written in the markup.
                                data.Photo = await elmPhoto.EvaluateFunctionAsync<string>("e => e.getAttribute('src')", elmPhoto);
                            }

                            var elmGeo = await WebView2Helper.FindElementSafe(Driver, "other css selector", true);
                            if (elmGeo is not null)
                            {
                                var geoRaw = await elmGeo.GetAttributeAsync("___");
                                data.Latitude = StringHelper.GetBetween(geoRaw, "__", "_");
                                data.Longitude = geoRaw.SplitLast("__", false);
                            }

                            var elmAddress = await WebView2Helper.FindElementSafe(Driver, "other css selector", true);
                            if (elmAddress is not null)
                            {
                                data.Address = await elmAddress.GetInnerTextAsync();
                                // Newlines are removed first, then the postal text if there is
                                // any, so the address does not repeat it.
                                data.Address = data.Address.ReplaceByEmpty("\n");
                                if (data.Postal.IsNotNullOrEmpty())
                                {
                                    data.Address = data.Address.ReplaceByEmpty(data.Postal).Trim();
                                }

                            }

                            var elmCity = await WebView2Helper.FindElementSafe(Driver, "other css selector", true);
                            if (elmCity is not null)
                            {
                                data.City = await elmCity.GetInnerTextAsync();
                            }

                            var elmRating = await WebView2Helper.FindElementSafe(Driver, "other css selector", true);
                            if (elmRating is not null)
                            {
                                data.Rating = await elmRating.EvaluateFunctionAsync<string>("e => e.getAttribute('aria-label')", elmRating);
                            }

                            var elmReview = await WebView2Helper.FindElementSafe(Driver, "other css selector", true);
                            if (elmReview is not null)
                            {
                                data.Reviews = await elmReview.GetInnerTextAsync();
                            }
                            // Country is always blank; search keyword and category come from the
                            // session, not the page.
                            data.Country = "";
                            step = 15;
                            data.Search = Session.SearchKeyword;
                            data.Category = Session.Category;
                            step = 16;
                            // The prefix is whatever lies between "{" and "0" in the configured
                            // PhoneFormat, and both phone numbers are normalised against it.
                            var prefix = StringHelper.GetBetween(Session.Cfg.PhoneFormat, "{", "0");
                            step = 17;
                            if (!string.IsNullOrEmpty(data.Phone))
                            {
                                // A number that does not match the prefix-based pattern is rebuilt
                                // as the prefix followed by what remains after the pattern's
                                // matches are removed. The pattern includes the prefix length with
                                // one character stripped.
                                if (!Regex.IsMatch(data.Phone, "_____" + prefix + "__" + prefix))
                                {
                                    var pattern = "_____" + prefix.Replace("_", "").Length + "_";
                                    var digits = Regex.Replace(data.Phone, pattern, "");
                                    data.Phone = prefix + digits;
                                }
                                data.Phone = data.Phone.ReplaceByEmpty("_", "_", "_", "_", "_", "_");
                                var prefixPattern = "_" + prefix;
                                data.Phone = Regex.Replace(data.Phone, prefixPattern, "_");
                            }

                            step = 18;
                            // Same normalisation for Phone2. Nothing on the page sets Phone2, so
                            // it only has a value if the target mapping supplied one.
                            if (!string.IsNullOrEmpty(data.Phone2))
                            {
                                if (!Regex.IsMatch(data.Phone2, "_____" + prefix + "__" + prefix))
                                {
                                    var pattern = "_____" + prefix.Replace("_", "").Length + "_";
                                    var digits = Regex.Replace(data.Phone2, pattern, "");
                                    data.Phone2 = prefix + digits;
                                }
                                data.Phone2 = data.Phone2.ReplaceByEmpty("_", "_", "_", "_", "_", "_");
                                var prefixPattern = "_" + prefix;
                                data.Phone2 = Regex.Replace(data.Phone2, prefixPattern, "_");
                            }

                            step = 21;

                            // Final formatting uses the configured format and initial-digit
                            // filter, and runs only on non-empty numbers.
                            if (!string.IsNullOrEmpty(data.Phone))
                                data.Phone = StringHelper.FormatPhone(data.Phone, Session.Cfg.PhoneFormat, Session.Cfg.FilterPhoneInitial);
                            if (!string.IsNullOrEmpty(data.Phone2))
                                data.Phone2 = StringHelper.FormatPhone(data.Phone2, Session.Cfg.PhoneFormat, Session.Cfg.FilterPhoneInitial);
                            // After formatting, an identical second number is dropped. An empty
                            // first number is then replaced by the second, so Phone is filled
                            // whenever either number was.
                            if (data.Phone == data.Phone2){
                                data.Phone2 = null;
                            }
                            if (string.IsNullOrEmpty(data.Phone))
                            {
                                data.Phone = data.Phone2;
                                data.Phone2 = null;
                            }

                            // Numbers longer than 13 characters are discarded; for example, a
                            // 14-character result becomes null instead of being stored.
                            if (data.Phone.IsNotNullOrEmpty() && data.Phone.Length > 13)
                            {
                                data.Phone = null;
                            }
                            if (data.Phone2.IsNotNullOrEmpty() && data.Phone2.Length > 13)
                            {
                                data.Phone2 = null;
                            }


                            step = 19;
                            // Removing the target and saving the session right after AddData means
                            // the persisted session no longer lists a target whose record is in
                            // the results.
                            Session.Targets.RemoveAll(x => x.Url == data.Url);
                            Result.AddData(data);
                            Session.LastUpdate = DateTime.UtcNow;
                            SaveSession(false);
                            // Passes the account and the current result count to the menu form.
                            FrmMenu.DynamicInvoke(Account, Result.Datas.Count.ToString());
                            step = 20;
                            // Only saved records advance the bar, so skipped duplicates leave it
                            // below Maximum.
                            this.Invoke(new Action(() =>
                            { Progres.Value += 1; }));
                            step = 21;

                            if (Session.IsDebug)
                            {
                                // In debug mode the full record is logged as JSON.
                                AddLog(JsonConvert.SerializeObject(data), ObsalinKey.WARNING, true);
                            }
                            if (!Session.IsProcessing)
                                return;
                        }
                    }

                    step = 22;
                    // The interval is in seconds, drawn between the configured minimum and
                    // maximum, and is shown to the user before the wait. For example, 4 gives a
                    // 4000 ms delay.
                    var delay = new RandomGenerator().RandomNumber(Session.Cfg.IntervalDetailMin, Session.Cfg.IntervalDetailMax);
                    ShowWaiting(delay);
                    await Task.Delay(delay*1000);
                }

                step = 23;
                // Runs only when the loop ends normally, not on an early return or an exception.
                StopScrape();
                timerSaveSetting.Enabled = false;
                Session.LastProcess = "";
                Session.LastUpdate = DateTime.UtcNow;
                SaveSession(false);
                step = 24;

                // Polls every 100 ms for at most 100 rounds (about 10 seconds), leaving early once
                // no record has Progres below 2.
                var timeout = 10000;
                var waited = 0;
                while (waited < timeout / 100)
                {
                    if (Result.Datas.Count(x => x.Progres < 2) == 0)
                        break;
                    await Task.Delay(100);
                    waited++;
                }
                step = 25;
                // Sends the browser back to the last target's URL; Navigate is not awaited here.
                Browser.WebView.CoreWebView2.Navigate(url);

                // The tool name is put into the translated completion text in place of "{0}".
                var strComplete = BaseConfig<Translations>.Current.Completed.Replace("{0}", this.ToolName);

                AddLog(strComplete, ObsalinKey.SUCCESS, true);
                ShowSuccessDialog(strComplete, true);
            }
            catch (Exception exp)
            {
                // An exception ends the whole run; the log line shows the step label and the
                // message, and none of the completion steps run.
                AddLog(string.Format("{0} - {1}", step, exp.Message), ObsalinKey.ERROR, true);
            }
        }
    }
}
