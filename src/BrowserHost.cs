/*
 * Wraps a WebView2 control so that a caller can start a navigation and await its load, with a
 * timeout.
 */
using System;
using System.Threading.Tasks;

namespace Obsalin
{
    public class BrowserHost
    {
        public Microsoft.Web.WebView2.WinForms.WebView2 WebView { get; } = new Microsoft.Web.WebView2.WinForms.WebView2();

        public async Task NavigateAndWaitAsync(string url, int timeoutMs)
        {
            var completed = new TaskCompletionSource<bool>();
            void OnCompleted(object sender, EventArgs e) => completed.TrySetResult(true);
            WebView.CoreWebView2.NavigationCompleted += OnCompleted;
            try
            {
                WebView.CoreWebView2.Navigate(url);
                // Waits for whichever ends first. A timeout returns without error, so the caller
                // can't tell a finished load from one still running.
                await Task.WhenAny(completed.Task, Task.Delay(timeoutMs));
            }
            finally
            {
                // Unhooks the handler so that handlers don't pile up on the shared core over
                // repeated calls.
                WebView.CoreWebView2.NavigationCompleted -= OnCompleted;
            }
        }
    }
}
