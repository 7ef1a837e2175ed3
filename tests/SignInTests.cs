/*
 * Signs in through the login page ctwc.aspx and checks what follows: the menu each user group
 * sees, the reasons given for a wrong or empty password, the remembered user name, signing out by
 * returning to the login page, the refill of a cleared menu cache, and the 404 page.
 */
using Xunit;

namespace dalbenor.Tests
{
    [Collection("site")]
    public class SignInTests
    {
        private readonly SiteFixture _site;

        public SignInTests(SiteFixture pSite)
        {
            _site = pSite;
        }

        [Fact]
        public void GoodCredentialsShowTheGroupsMenu()
        {
            Browser cabin = Browser.SignedIn(_site, "jsmith", "cabin1");
            // Cabin crew see the lead and hotel links but not session administration. Pilots see
            // the flight locator but not the lead link, and the admin user sees session
            // administration.
            Assert.Contains(">Flight Attendant Lead</a>", cabin.Html);
            Assert.Contains("href=\"/HotelsInfo.aspx?hotelvendor=HOTELNET&appcaption=Hotels\"", cabin.Html);
            Assert.DoesNotContain("Session Administration", cabin.Html);

            Browser pilot = Browser.SignedIn(_site, "pjones", "pilot1");
            Assert.Contains(">Flight Locator</a>", pilot.Html);
            Assert.DoesNotContain("Flight Attendant Lead", pilot.Html);

            Browser admin = Browser.SignedIn(_site, "admin", "admin1");
            Assert.Contains(">Session Administration</a>", admin.Html);
        }

        [Theory]
        [InlineData("jsmith", "wrong", "Invalid user name or password.")]
        [InlineData("jsmith", "", "Please enter your user name and password.")]
        public void AMistakeReturnsToTheLoginPageWithItsReason(string psUser, string psPassword, string psReason)
        {
            Browser browser = new Browser(_site);
            browser.Get("ctwc.aspx");
            // A failed login is expected to stay on ctwc.aspx with the reason shown in red.
            browser.Post("loginButton", "Login", "userName", psUser, "password", psPassword);
            Assert.EndsWith("/ctwc.aspx", browser.Url.AbsolutePath);
            Assert.Contains("<font color='#FF0000'>" + psReason + "</font>", browser.Html);
        }

        [Fact]
        public void TheLoginFormRemembersTheUserName()
        {
            Browser browser = Browser.SignedIn(_site, "mbrown", "cabin2");
            // Back on the login page after signing in, the user name field is filled in.
            browser.Get("ctwc.aspx");
            Assert.Contains("value=\"mbrown\" name=\"userName\"", browser.Html);
        }

        [Fact]
        public void SignOutSendsPagesBehindSignInToTheLoginPage()
        {
            Browser browser = Browser.SignedIn(_site, "jsmith", "cabin1");
            browser.Get("HotelsInfo.aspx?hotelvendor=HOTELNET&appcaption=Hotels");
            Assert.EndsWith("/HotelsInfo.aspx", browser.Url.AbsolutePath);
            // Opening the login page signs the session out, so the same protected page then
            // redirects to it.
            browser.Get("ctwc.aspx");
            browser.Get("HotelsInfo.aspx?hotelvendor=HOTELNET&appcaption=Hotels");
            Assert.EndsWith("/ctwc.aspx", browser.Url.AbsolutePath);
        }

        [Fact]
        public void AClearedMenuCacheIsRefilledThroughSignInForTheSignedInUser()
        {
            Browser admin = Browser.SignedIn(_site, "admin", "admin1");
            Browser crew = Browser.SignedIn(_site, "jsmith", "cabin1");
            admin.Get("Admin.aspx");
            // Refreshing the cache while the crew user is signed in must not break their next menu
            // page, which is expected to come back with its items.
            admin.Post("btnRefreshCache", "Refresh cache");
            crew.Get("ctwcmainmenu.aspx");
            Assert.EndsWith("/ctwcmainmenu.aspx", crew.Url.AbsolutePath);
            Assert.Contains(">Flight Attendant Lead</a>", crew.Html);

            Browser stranger = new Browser(_site);
            // Passing a user id in the query without a session signs no one in.
            stranger.Get("ctwcvalidate.aspx?userName=1001");
            Assert.Contains("Please sign in.", stranger.Html);
        }

        [Fact]
        public void AMissingPageLandsOnThe404Page()
        {
            Browser browser = new Browser(_site);
            browser.Get("NoSuchPage.aspx");
            Assert.EndsWith("/ctw404.aspx", browser.Url.AbsolutePath);
        }
    }
}
