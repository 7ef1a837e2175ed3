/*
 * Drives the session administration page through signed-in Browser sessions against the shared
 * running site, and adds one in-memory test of ResponseWhiteSpacesRemover. Admin signs in as the
 * administrator and opens Admin.aspx. Boxes scrapes the sessions grid for one user's row check
 * boxes, and Selecting turns those into ticked fields followed by the fields a test posts. Every
 * sign-in adds a row to the grid, so tests compare counts rather than expect fixed ones, and a
 * block that would hit other tests is undone in a finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using dalbenor.Tools;
using Xunit;

namespace dalbenor.Tests
{
    /// <summary>
    /// The "site" collection runs these tests one at a time against the single SiteFixture shared
    /// with the other members, so sessions left by earlier tests stay in the grid.
    /// </summary>
    [Collection("site")]
    public class AdminTests
    {
        private readonly SiteFixture _site;

        public AdminTests(SiteFixture pSite)
        {
            _site = pSite;
        }

        /// <summary>
        /// Each call signs in anew, which adds one more session row for the administrator.
        /// </summary>
        private Browser Admin()
        {
            Browser admin = Browser.SignedIn(_site, "admin", "admin1");
            admin.Get("Admin.aspx");
            return admin;
        }

        /// <summary>The names of the check boxes of the user's rows in the sessions grid.</summary>
        private static List<string> Boxes(Browser pAdmin, string psUser)
        {
            List<string> names = new List<string>();
            // A match needs the check box name, then a span, then the very next cell holding
            // exactly the user name. The name is put into the pattern as is, so it must hold no
            // regex metacharacters. A user signed in several times yields several names.
            foreach (Match m in Regex.Matches(pAdmin.Html, "name=\"(grdSessionsInfo\\$ctl\\d+\\$cbSelected)\"[^<]*<span[^>]*>[^<]*</span></td><td>" + psUser + "</td>"))
            {
                names.Add(m.Groups[1].Value);
            }
            return names;
        }

        /// <summary>The user's rows ticked, then the given fields.</summary>
        private static string[] Selecting(Browser pAdmin, string psUser, params string[] psFields)
        {
            List<string> fields = new List<string>();
            foreach (string sName in Boxes(pAdmin, psUser))
            {
                fields.Add(sName);
                // "on" is what a browser sends for a ticked box that has no value.
                fields.Add("on");
            }
            // The extra pairs come last so that a single Post carries both the ticks and the
            // button, and they override any same-named field scraped from the page.
            fields.AddRange(psFields);
            return fields.ToArray();
        }

        [Fact]
        public void ABroadcastShowsInTheSelectedUsersHeader()
        {
            Browser crew = Browser.SignedIn(_site, "mbrown", "cabin2");
            Browser admin = Admin();
            admin.Post(Selecting(admin, "mbrown", "butBroadcast", "Broadcast", "txtMessage", "Briefing at 10"));
            crew.Get("ctwcmainmenu.aspx");
            Assert.StartsWith("Briefing at 10", crew.Text("Header1_lblMessage"));
        }

        [Fact]
        public void AShutdownWarnsTheUserThenEndsTheSession()
        {
            Browser crew = Browser.SignedIn(_site, "lgreen", "cabin3");
            Browser admin = Admin();
            // Counted before the shutdown because other tests may have left sessions of this user.
            int iSessions = Boxes(admin, "lgreen").Count;
            admin.Post(Selecting(admin, "lgreen", "butShutdown", "Shutdown", "txtMessage", "Maintenance", "txtShutdownTimeout", "0"));
            crew.Get("ctwcmainmenu.aspx");
            Assert.StartsWith("Maintenance", crew.Text("Header1_lblMessage"));
            // With a zero timeout, the first request only shows the warning and the second is
            // already sent to AdminMessage.aspx.
            crew.Get("ctwcmainmenu.aspx");
            Assert.EndsWith("/AdminMessage.aspx", crew.Url.AbsolutePath);
            Assert.Equal("Your session has been shutdown by Administrator.", crew.Text("lbMessage"));
            admin.Post("butRefresh", "Refresh");
            // Every row of the user was ticked, yet exactly one row is expected to go: the session
            // that kept browsing.
            Assert.Equal(iSessions - 1, Boxes(admin, "lgreen").Count);
        }

        [Fact]
        public void BlockingSendsNewSessionsToAdminMessageUntilUnblocked()
        {
            Browser admin = Admin();
            admin.Post("butBlockCW", "Block");
            try
            {
                Browser other = new Browser(_site);
                other.Get("TripTrade/TradeParameters.aspx");
                Assert.EndsWith("/AdminMessage.aspx", other.Url.AbsolutePath);
                Assert.Equal("Application has been blocked by Administrator.", other.Text("lbMessage"));
            }
            finally
            {
                // Unblocking in finally keeps a failed assertion from leaving the shared site
                // blocked for every later test.
                admin.Post("butUnblockCW", "Unblock");
            }
            Browser.SignedIn(_site, "jsmith", "cabin1");
        }

        [Fact]
        public void ACrewMemberIsNotAuthorized()
        {
            Browser crew = Browser.SignedIn(_site, "jsmith", "cabin1");
            crew.Get("Admin.aspx");
            Assert.EndsWith("/AdminMessage.aspx", crew.Url.AbsolutePath);
            Assert.StartsWith("You are not authorized to visit this page.", crew.Text("lbMessage"));
        }

        [Fact]
        public void ANonNumericTimeoutIsRefused()
        {
            Browser admin = Admin();
            // Posted with nothing ticked, so the integer check on the timeout is expected to
            // refuse the request before anything else.
            admin.Post("butShutdown", "Shutdown", "txtMessage", "Maintenance", "txtShutdownTimeout", "soon");
            Assert.Contains("Shutdown timeout is required and must be integer value.", admin.Text("lbInformation"));
        }

        [Theory]
        [InlineData("TripTrade/TripTradeCrewMemberCfg.aspx")]
        [InlineData("ctwc.aspx%5C")]
        public void SwitchedOffPagesAndBackslashesLandOnThe404Page(string psPath)
        {
            Browser browser = new Browser(_site);
            // Both a switched-off page and a path ending in an encoded backslash are expected to
            // end on ctw404.aspx.
            browser.Get(psPath);
            Assert.EndsWith("/ctw404.aspx", browser.Url.AbsolutePath);
        }
    }

    public class ResponseWhiteSpacesRemoverTests
    {
        [Fact]
        public void WhiteSpaceBetweenTagsGoesAlsoAcrossWrites()
        {
            MemoryStream inner = new MemoryStream();
            ResponseWhiteSpacesRemover filter = new ResponseWhiteSpacesRemover(inner);
            foreach (string sPart in new[] { "\r\n<p>\r\n  <b>a  b</b> ", "\t\n</p>\r\n" })
            {
                byte[] aPart = Encoding.UTF8.GetBytes(sPart);
                filter.Write(aPart, 0, aPart.Length);
            }
            // Nothing reaches the inner stream until Close, so whitespace at the end of one write
            // can still be dropped when the next write starts with a tag.
            Assert.Equal(0, inner.Length);
            filter.Close();
            // Whitespace between tags goes, including the space after </b> that is split from the
            // newline of the next write, while the double space inside the text stays.
            Assert.Equal("<p><b>a  b</b></p>", Encoding.UTF8.GetString(inner.ToArray()));
        }
    }
}
