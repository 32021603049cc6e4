// Stand-in for the WebView2 browser and WebView2.DevTools.Dom (no Edge runtime here): AngleSharp loads and queries the pages; nothing is rendered and no script runs.
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Xml;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        /// <summary>
        /// Set at construction here; in the real control CoreWebView2 stays null until
        /// EnsureCoreWebView2Async finishes.
        /// </summary>
        public CoreWebView2 CoreWebView2 { get; }

        public WebView2() { CoreWebView2 = new CoreWebView2(this); }
    }
}

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        readonly Control owner;
        public IDocument Document { get; private set; }
        public event EventHandler NavigationCompleted;

        public CoreWebView2(Control owner) { this.owner = owner; }

        public async void Navigate(string uri)
        {
            var context = BrowsingContext.New(Configuration.Default.WithDefaultLoader().WithXml());
            Document = await context.OpenAsync(uri);
            owner.BeginInvoke(new Action(() => NavigationCompleted?.Invoke(this, EventArgs.Empty)));
        }
    }
}

namespace WebView2.DevTools.Dom
{
    public static class DevToolsContextExtensions
    {
        public static Task<WebView2DevToolsContext> CreateDevToolsContextAsync(this CoreWebView2 core) =>
            Task.FromResult(new WebView2DevToolsContext(core));
    }

    public class WebView2DevToolsContext
    {
        readonly CoreWebView2 core;

        public WebView2DevToolsContext(CoreWebView2 core) { this.core = core; }

        public Task<HtmlElement> QuerySelectorAsync(string selector)
        {
            var element = core.Document?.QuerySelector(selector);
            return Task.FromResult(element == null ? null : new HtmlElement(element));
        }
    }

    public class HtmlElement
    {
        readonly IElement element;

        public HtmlElement(IElement element) { this.element = element; }

        public Task<string> GetAttributeAsync(string name) => Task.FromResult(element.GetAttribute(name));

        public Task<string> GetInnerTextAsync() => Task.FromResult(element.TextContent);

        public Task<T> EvaluateFunctionAsync<T>(string script, params object[] args)
        {
            var match = Regex.Match(script, @"^e => e\.getAttribute\('([^']+)'\)$");
            // Only the e => e.getAttribute('name') form is understood and any other script throws,
            // whereas the real library runs the script in the page.
            if (!match.Success) throw new NotSupportedException(script);
            return Task.FromResult((T)(object)element.GetAttribute(match.Groups[1].Value));
        }
    }
}
