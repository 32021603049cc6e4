/*
 * Checks pure rules: phone formatting with the initial filter, GetBetween's empty results and the
 * phone-only switch of ScrapeResult.AddData.
 */
using Obsalin;
using Obsalin.Core.Settings;
using Obsalin.OrpiCom.Bot;
using Obsalin.Shared;
using Xunit;

namespace OrpiCom.Tests
{
    public class RuleTests
    {
        [Fact]
        public void FormatPhonePlacesTheLastDigitsAndAppliesTheInitialFilter()
        {
            Assert.Equal("+33612345678", StringHelper.FormatPhone("06 12 34 56 78", "+33#########", ""));
            // The digits are 33612345678. The last nine, 612345678, start with 6, so they pass
            // "6,7" and fill 0#########.
            Assert.Equal("0612345678", StringHelper.FormatPhone("+33 6 12 34 56 78", "0#########", "6,7"));
            // Six digits are fewer than the nine '#' places, so the result is empty.
            Assert.Equal("", StringHelper.FormatPhone("12 34 56", "+33#########", ""));
            // The last nine digits, 142000001, start with 1, which is neither 6 nor 7.
            Assert.Equal("", StringHelper.FormatPhone("01 42 00 00 01", "+33#########", "6,7"));
        }

        [Fact]
        public void GetBetweenIsEmptyWhenAnyPartIsMissing()
        {
            // The first "__" starts at index 1, and the next "_" after it closes 48.87.
            Assert.Equal("48.87", "x__48.87_y__2.30".GetBetween("__", "_"));
            Assert.Equal("", "+33#########".GetBetween("{", "0"));
            Assert.Equal("", "{1234".GetBetween("{", "9"));
            Assert.Equal("", StringHelper.GetBetween(null, "{", "0"));
        }

        [Fact]
        public void AddDataSkipsLeadsWithoutPhoneOnlyWhenAsked()
        {
            var session = new AppSession("orpi", "Test", new AppSettings());
            var result = new ScrapeResult(session);
            result.AddData(new Lead { Name = "no phone" });
            // The flag is read on each call, so the first lead, added before the flag was set,
            // stays.
            session.Cfg.IsSaveOnlyHasPhone = true;
            result.AddData(new Lead { Name = "still no phone" });
            result.AddData(new Lead { Name = "phone", Phone = "+33612345678" });
            Assert.Equal(new[] { "no phone", "phone" }, session.Results.ConvertAll(x => x.Name));
        }
    }
}
