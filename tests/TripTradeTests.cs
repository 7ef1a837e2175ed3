/*
 * Integration tests that drive TripTrade pages through a signed-in Browser on the shared
 * SiteFixture. They check rendered HTML, control texts and the URL reached after redirects. One
 * Browser keeps its session across requests, so earlier pages can set up what later pages need.
 */
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace dalbenor.Tests
{
    /// <summary>
    /// Being in the "site" collection keeps these tests from running in parallel with others that
    /// use the same site.
    /// </summary>
    [Collection("site")]
    public class TripTradeTests
    {
        private readonly SiteFixture _site;

        public TripTradeTests(SiteFixture pSite)
        {
            _site = pSite;
        }

        [Fact]
        public void AddActivityListsTheBidPeriodsAndTheUsersPairingsOfTheChosenOne()
        {
            Browser browser = Browser.SignedIn(_site, "jsmith", "cabin1");
            browser.Get("TripTrade/BulletinBoardAddActivity.aspx?bbr_id=6001");
            Assert.Contains("<option selected=\"selected\" value=\"2026-12\">2026-12</option>", browser.Html);
            Assert.Contains("<option value=\"5002\">P102 12/18/2026 FA</option>", browser.Html);
            // Simulates the list's auto postback; the pairings are rebuilt for "2027-01", so the
            // 2026-12 pairing P102 disappears.
            browser.Post("__EVENTTARGET", "lstBidPeriods", "lstBidPeriods", "2027-01");
            Assert.Contains("<option value=\"5101\">P201 01/05/2027 FA</option>", browser.Html);
            Assert.DoesNotContain("P102", browser.Html);
            // Takes the first WebResource.axd script src, HTML-decodes its query string and
            // fetches it, checking that the handler serves it without redirecting.
            browser.Get(HttpUtility.HtmlDecode(Regex.Match(browser.Html, "src=\"(/WebResource.axd[^\"]*)\"").Groups[1].Value));
            Assert.EndsWith("/WebResource.axd", browser.Url.AbsolutePath);
        }

        [Fact]
        public void EmployeeInfoShowsTheEmployeeOnceABidPeriodIsChosen()
        {
            Browser browser = Browser.SignedIn(_site, "jsmith", "cabin1");
            browser.Get("TripTrade/EmployeeInfo.aspx?empid=1002");
            // EmployeeInfo fails in Page_Load until a bid period has been chosen in this session;
            // visiting BulletinBoardAddActivity sets it, so the retry succeeds.
            Assert.StartsWith("Page_Load:[", browser.Text("lbErrorMessage"));
            browser.Get("TripTrade/BulletinBoardAddActivity.aspx?bbr_id=6001");
            browser.Get("TripTrade/EmployeeInfo.aspx?empid=1002");
            Assert.Equal("", browser.Text("lbErrorMessage"));
            Assert.Contains("<b>Mark Brown</b> (1002)", browser.Html);
            Assert.Contains("<td>A320</td><td>Airbus A320 family</td><td>05/31/2027</td>", browser.Html);
            Assert.Contains("<td>MOBILEPHONE</td><td>514-555-0201</td>", browser.Html);
        }

        [Fact]
        public void AddHiddenPeriodTakesOnlyTwoDatesInOrder()
        {
            Browser browser = Browser.SignedIn(_site, "jsmith", "cabin1");
            browser.Get("TripTrade/AddHiddenPeriod.aspx?CmcId=4001");
            // Validation runs in order: missing dates first, then date order, and only valid input
            // closes the window.
            browser.Post("btnOK", "OK");
            Assert.Contains("Please enter both dates.", browser.Html);
            // "dtFrom$DayTextBox" is the posted name of the text box nested inside the date
            // control.
            browser.Post("btnOK", "OK", "dtFrom$DayTextBox", "12/20/2026", "dtTo$DayTextBox", "12/10/2026");
            Assert.Contains("The From date must not be after the To date.", browser.Html);
            browser.Post("btnOK", "OK", "dtFrom$DayTextBox", "12/10/2026", "dtTo$DayTextBox", "12/20/2026");
            Assert.Contains("<script>window.close()</script>", browser.Html);
        }

        [Fact]
        public void PagesWithoutTripTradeDataInTheSessionEndInTheirErrorHandling()
        {
            Browser browser = Browser.SignedIn(_site, "jsmith", "cabin1");
            browser.Get("TripTrade/Trade1.aspx");
            // Trade1 reports the Page_Load failure in its header label but still renders its form,
            // while the next two pages redirect to ctwerror.aspx instead.
            Assert.StartsWith("Page_Load:", browser.Text("header_lblMessage"));
            Assert.Contains("id=\"btnSaveRequestsGroup\"", browser.Html);
            browser.Get("TripTrade/BulletinBoardDetails.aspx?bbr_id=6001");
            Assert.EndsWith("/ctwerror.aspx", browser.Url.AbsolutePath);
            browser.Get("TripTrade/ReqGroupEmpDecisions.aspx?ReqgId=7001");
            Assert.EndsWith("/ctwerror.aspx", browser.Url.AbsolutePath);
        }
    }
}
