/*
 * Queries the page DOM by CSS selector and can turn a failing query into null.
 */
using System;
using System.Threading.Tasks;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public static class WebView2Helper
    {
        public static async Task<HtmlElement> FindElementSafe(WebView2DevToolsContext context, string selector, bool silent)
        {
            try
            {
                return await context.QuerySelectorAsync(selector);
            }
            catch (Exception) when (silent)
            {
                return null;
            }
        }
    }
}
