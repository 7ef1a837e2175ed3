/*
 * Checks the crew-facing pages through signed-in Browser sessions: hotel stays by vendor, lead
 * choices per bid period, the reserve call-me order, the flight locator and its crew report,
 * fatigue units and the date picker. Count and Surnames read the last page's Html, and Surnames
 * gives the crew's row order so that sorting can be checked. Postbacks of links and auto-posting
 * lists are simulated by posting __EVENTTARGET with the control's name. Tests that save choices
 * put the default back at their end, because the site and its saved data are shared by the whole
 * collection.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace dalbenor.Tests
{
    [Collection("site")]
    public class CrewTests
    {
        /// <summary>
        /// The flight report address reused below. DeptDate is in dash form, so replacing "=" plus
        /// the slash-form date touches only DisplayDeptDate.
        /// </summary>
        private const string sAC101 = "ctw4130report.aspx?FltNo=AC101&DeptDate=2026-12-03&DeptCity=YUL&ArrvCity=YYZ&DisplayDeptDate=12/03/2026";
        private readonly SiteFixture _site;

        public CrewTests(SiteFixture pSite)
        {
            _site = pSite;
        }

        private static int Count(Browser pBrowser, string psText)
        {
            // Escape makes the text match literally. The count covers the whole page, so it relies
            // on no other markup holding the same text.
            return Regex.Matches(pBrowser.Html, Regex.Escape(psText)).Count;
        }

        private static string Surnames(Browser pBrowser)
        {
            // Takes each cell of the form "Surname, Given" in page order and keeps the surname, so
            // the joined string shows the grid's row order.
            return string.Join(" ", Regex.Matches(pBrowser.Html, "<td>(\\w+), \\w+</td>").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void HotelsShowTheVendorsTimeFormatAndTheUsersStaysInTheRange()
        {
            Browser browser = Browser.SignedIn(_site, "jsmith", "cabin1");
            browser.Get("HotelsInfo.aspx?hotelvendor=ACCOM&appcaption=Hotels");
            Assert.Equal("12H", browser.Text("lblTimeFormat"));
            // Only stays inside the posted range are expected to be listed, and their times follow
            // the vendor's 12-hour format shown above.
            browser.Post("btnGetHotelsInfo", "Get hotels", "dtFrom$DayTextBox", "12/01/2026", "dtTo$DayTextBox", "12/31/2026");
            Assert.Contains("<td>P101</td><td>YVR</td><td>Airport Suites</td><td>604-555-0130</td><td>12/03/2026 03:30 PM</td>", browser.Html);

            browser.Get("HotelsInfo.aspx?hotelvendor=NOSUCH&appcaption=Hotels");
            // An unknown vendor is reported in the header label instead of failing the page.
            Assert.Equal("Unknown hotel vendor 'NOSUCH'.", browser.Text("header_lblMessage"));
        }

        [Fact]
        public void HotelsRefuseAFromDateAfterTheToDate()
        {
            Browser browser = Browser.SignedIn(_site, "jsmith", "cabin1");
            browser.Get("HotelsInfo.aspx?hotelvendor=HOTELNET&appcaption=Hotels");
            browser.Post("btnGetHotelsInfo", "Get hotels", "dtFrom$DayTextBox", "12/31/2026", "dtTo$DayTextBox", "12/01/2026");
            // The validator shows its message, and the absent hotel name shows that no stays were
            // listed.
            Assert.Equal("The From date must not be after the To date.", browser.Text("valDates"));
            Assert.DoesNotContain("Harbour Inn", browser.Html);
        }

        [Fact]
        public void LeadsAreSavedBySubmitUndoneByCancelAndLockedInALockedPeriod()
        {
            Browser browser = Browser.SignedIn(_site, "mbrown", "cabin2");
            browser.Get("FlightAttendantLOD.aspx?appcaption=Flight%20Attendant%20Lead");
            // Posting the list's name as __EVENTTARGET stands for its auto-postback. In this
            // locked period the flight cells and both check boxes come back disabled.
            browser.Post("__EVENTTARGET", "lstBidPeriods", "lstBidPeriods", "2027-01");
            Assert.Contains("<td class=\"aspNetDisabled\">AC501</td>", browser.Html);
            Assert.Equal(2, Count(browser, "chkLODForFlight\" disabled=\"disabled\""));

            browser.Post("__EVENTTARGET", "lstBidPeriods", "lstBidPeriods", "2026-12");
            // Opens the first pairing's flights through the postback of its link.
            browser.Post("__EVENTTARGET", "dgPairings$ctl02$ctl00");
            Assert.Contains("<td>AC301</td>", browser.Html);
            browser.Post("dgFlights$ctl00$btnLODForAllFlights", "LOD for all flights");
            // "LOD for all flights" ticks every flight of the pairing, here both.
            Assert.Equal(2, Count(browser, "checked=\"checked\""));
            // Cancel drops the ticks without saving them, so reopening the pairing shows none.
            browser.Post("btnCancel", "Cancel");
            browser.Post("__EVENTTARGET", "dgPairings$ctl02$ctl00");
            Assert.Equal(0, Count(browser, "checked=\"checked\""));

            browser.Post("dgFlights$ctl01$chkLODForFlight", "on", "btnSubmit", "Submit");
            // A plain Get reloads the page without the posted state, which proves the tick was
            // saved rather than echoed back.
            browser.Get("FlightAttendantLOD.aspx");
            browser.Post("__EVENTTARGET", "dgPairings$ctl02$ctl00");
            Assert.Contains("chkLODForFlight\" checked=\"checked\"", browser.Html);
            Assert.Equal(1, Count(browser, "checked=\"checked\""));

            // A null value removes the box from the form, as an unticked box would be left out.
            // This submit therefore clears the saved lead and leaves the data as the test found
            // it.
            browser.Post("dgFlights$ctl01$chkLODForFlight", null, "btnSubmit", "Submit");
            browser.Get("FlightAttendantLOD.aspx");
            browser.Post("__EVENTTARGET", "dgPairings$ctl02$ctl00");
            Assert.Equal(0, Count(browser, "checked=\"checked\""));
        }

        [Fact]
        public void APilotIsSentAwayFromTheLeadPage()
        {
            Browser browser = Browser.SignedIn(_site, "pjones", "pilot1");
            browser.Get("FlightAttendantLOD.aspx");
            // Pilots go to Message.aspx with the notice that the function is for cabin crew only.
            Assert.EndsWith("/Message.aspx", browser.Url.AbsolutePath);
            Assert.Equal("Function only valid for cabin crew", browser.Text("lblMessage"));
        }

        [Fact]
        public void TheCallMeOrderIsPresetAndAChangedChoiceIsSaved()
        {
            Browser browser = Browser.SignedIn(_site, "lgreen", "cabin3");
            browser.Get("CrewInformationReserveCallMeOrder.aspx");
            Assert.Contains("value=\"NOPREF\" checked=\"checked\"", browser.Html);
            // LAST is saved and preset on the next visit. The final Post restores NOPREF for the
            // other tests.
            browser.Post("rbReserveCallMeOrder", "LAST", "Submit", "Submit");
            browser.Get("CrewInformationReserveCallMeOrder.aspx");
            Assert.Contains("value=\"LAST\" checked=\"checked\"", browser.Html);
            browser.Post("rbReserveCallMeOrder", "NOPREF", "Submit", "Submit");
        }

        [Fact]
        public void TheFlightLocatorOpensTheSortableCrewReport()
        {
            Browser browser = Browser.SignedIn(_site, "jsmith", "cabin1");
            browser.Get("ctw4130.aspx");
            browser.Post("btnSearch", "Search", "txtFltNo", "AC101", "dtDeptDate$DayTextBox", "12/03/2026", "txtDeptCity", "YUL", "txtArrvCity", "YYZ");
            // The search redirects to the report with the flight's query. Comparing the decoded
            // query also checks that the display date is carried over.
            Assert.Equal("/" + sAC101, browser.Url.AbsolutePath + HttpUtility.UrlDecode(browser.Url.Query));
            Assert.Contains("Flight Locator Report</span> | <a href=\"/ctw4130.aspx\">Flight Locator</a>", browser.Html);
            Assert.Equal("12/03/2026", browser.Text("lblDeptDate"));
            Assert.Equal("Smith Brown Jones Diaz", Surnames(browser));
            // Crew rows show a script link labelled Lead.
            Assert.Contains("&#39;)\">Lead</a>", browser.Html);
            // Posting the header link's name sorts the crew by surname.
            browser.Post("__EVENTTARGET", "dgFlightCrew$ctl00$ctl00");
            Assert.Equal("Brown Diaz Jones Smith", Surnames(browser));
        }

        [Fact]
        public void TheReportHidesADisabledLeadColumnWarnsOfAnInactiveFlightAndOpensModal()
        {
            Browser browser = Browser.SignedIn(_site, "jsmith", "cabin1");
            browser.Get("ctw4130report.aspx?FltNo=AC102&DeptDate=2026-12-03&DeptCity=YYZ&ArrvCity=YVR&DisplayDeptDate=12/03/2026");
            // For this flight the Lead column is hidden, and the sorting postback keeps it hidden.
            Assert.DoesNotContain(">Lead<", browser.Html);
            browser.Post("__EVENTTARGET", "dgFlightCrew$ctl00$ctl00");
            Assert.Equal("Brown Diaz Jones Smith", Surnames(browser));
            Assert.DoesNotContain(">Lead<", browser.Html);

            browser.Get("ctw4130report.aspx?FltNo=AC201&DeptDate=2026-12-18&DeptCity=YUL&ArrvCity=YYZ&DisplayDeptDate=12/18/2026");
            // For an inactive flight and date on the city pair, the page emits a confirm script
            // that can send the browser back to the search page.
            Assert.Contains("window.confirm('Flight number/date inactive for city pair. Continue?'))document.location = 'ctw4130.aspx'", browser.Html);

            // %26 decodes to "&", so DisplayDeptDate holds an ampersand, and the label must show
            // it encoded.
            browser.Get(sAC101.Replace("=12/03/2026", "=12/03 %26 12/04"));
            Assert.Contains("id=\"lblDeptDate\">12/03 &amp; 12/04</span>", browser.Html);

            // Modal=1 gives the same crew list without the sign-out and Home links.
            browser.Get(sAC101 + "&Modal=1");
            Assert.Equal("Smith Brown Jones Diaz", Surnames(browser));
            Assert.DoesNotContain("Sign out", browser.Html);
            Assert.DoesNotContain(">Home<", browser.Html);
        }

        [Fact]
        public void FatigueUnitsAreThoseOfTheSignInPeriodUpToTheDate()
        {
            Browser browser = Browser.SignedIn(_site, "jsmith", "cabin1");
            browser.Get("ctwmsfatigue.aspx?SelDate=2026-12-14");
            // The expected value comes from the stub data for the signed-in user.
            Assert.Equal("15.0", browser.Text("Label1"));
        }

        [Fact]
        public void TheDatePickerOpensTheMonthOfTheDateWhoseDaysSetTheTextBox()
        {
            Browser browser = Browser.SignedIn(_site, "jsmith", "cabin1");
            browser.Get("ctw4130.aspx");
            // The picker button's postback reads the box's current text and answers with a script
            // that opens the popup on that date at the given size.
            browser.Post("__EVENTTARGET", "dtDeptDate$btnDatePicker", "dtDeptDate$DayTextBox", "01/20/2027");
            Assert.Contains("<SCRIPT>PopupPicker('/Controls/','dtDeptDate_DayTextBox','01/20/2027',250,250);</SCRIPT>", browser.Html);
            Assert.Contains("function PopupPicker(", browser.Get("Controls/PopupCalendar.js"));
            // The calendar page takes the target box's client id and the date. Each day link calls
            // SetDate with that day and that id.
            browser.Get("Controls/PopupCalendar.aspx?Ctl=dtDeptDate_DayTextBox&Date=01%2F20%2F2027");
            Assert.Contains("2027 January", browser.Html);
            Assert.Contains("javascript:SetDate(&#39;01/31/2027&#39;,&#39;dtDeptDate_DayTextBox&#39;);\">31</a>", browser.Html);
        }
    }
}
