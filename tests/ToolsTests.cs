/*
 * Unit tests for shared helpers and session bookkeeping, each building its own objects so nothing
 * is shared between tests. They cover app-relative link rooting, CDATA wrapping of chosen DataSet
 * columns and reading that XML back, loading XML into a DataSet whose name differs from the XML
 * root, and conversion between "h:mm" text and minutes. They also cover splitting fixed-width code
 * strings into list items, the SessionInfo shutdown countdown, and tag lookup in "tag:value;"
 * strings.
 */
using System;
using dalbenor.Tools;
using dalbenor.TripTrade;
using dalbenor.TripTrade.Tools;
using Xunit;

namespace dalbenor.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void CreateLinkRootsAnAppRelativePathOnceOnly()
        {
            string sLink = Tools.Tools.CreateLink("TripTrade/BulletinBoard.aspx");
            Assert.Equal("/TripTrade/BulletinBoard.aspx", sLink);
            // Feeding an already rooted link back in must leave it unchanged, and an absolute URL
            // must pass through as is.
            Assert.Equal(sLink, Tools.Tools.CreateLink(sLink));
            Assert.Equal("http://example.com/x", Tools.Tools.CreateLink("http://example.com/x"));
        }

        [Fact]
        public void InsertCDATASectionsWrapsOnlyTheNamedColumns()
        {
            RequestsDataSet ds = new RequestsDataSet();
            RequestsDataSet.t_tt_request_groupsRow row = ds.t_tt_request_groups.Newt_tt_request_groupsRow();
            row.reqg_crew_comments_s = "swap <P103> & more";
            row.reqg_status_s = "PEN";
            ds.t_tt_request_groups.Addt_tt_request_groupsRow(row);

            string sXml = Tools.Tools.InsertCDATASections(ds, new string[] { "reqg_crew_comments_s" });

            Assert.Contains("<reqg_crew_comments_s><![CDATA[swap <P103> & more]]></reqg_crew_comments_s>", sXml);
            Assert.Contains("<reqg_status_s>PEN</reqg_status_s>", sXml);
            Assert.Equal("swap <P103> & more", ((RequestsDataSet)Tools.Tools.FillDataSet(sXml, new RequestsDataSet())).t_tt_request_groups[0].reqg_crew_comments_s);
        }

        [Fact]
        public void FillDataSetReadsServerXmlIntoADataSetOfAnotherName()
        {
            EmployeeListDataSet ds = new EmployeeListDataSet();
            // The name "dsMMS" differs from the XML root "EmployeeListDataSet", so this checks
            // that rows still load when the names do not match.
            ds.DataSetName = "dsMMS";
            Tools.Tools.FillDataSet("<EmployeeListDataSet xmlns=\"http://tempuri.org/EmployeeListDataSet.xsd\"><t_tt_employees>"
                + "<emp_id>1002</emp_id><emp_last_name_s>Brown</emp_last_name_s><emp_unknown_s>x</emp_unknown_s></t_tt_employees></EmployeeListDataSet>", ds);
            Assert.Equal("Brown", ds.t_tt_employees.FindByemp_id(1002).emp_last_name_s);
            // The unknown emp_unknown_s element is dropped instead of adding a column to the typed
            // table.
            Assert.False(ds.t_tt_employees.Columns.Contains("emp_unknown_s"));
        }

        [Theory]
        [InlineData("2:30", 150, "2:30")]
        [InlineData("0:05", 5, "0:05")]
        [InlineData("48", 2880, "48:00")]
        public void TimeConversions(string psTime, int piMinutes, string psFormatted)
        {
            Assert.Equal(piMinutes, Tools.Tools.ConvertFormattedTime2TotalMinutes(psTime));
            Assert.Equal(psFormatted, Tools.Tools.ConvertTotalMinutes2HoursMinutes(piMinutes));
        }

        [Fact]
        public void SetItemsByTextSplitsFixedWidthCodes()
        {
            Controls.DropDownList.DropDownList periods = new Controls.DropDownList.DropDownList();
            // Width 7 cuts "2026-122027-01" into "2026-12" and "2027-01"; reading Value of one
            // item and Text of the other shows both hold the code.
            periods.SetItemsByText("2026-122027-01", 7);
            Assert.Equal(new[] { "2026-12", "2027-01" }, new[] { periods.Items[0].Value, periods.Items[1].Text });

            Controls.CheckBoxList.CheckBoxList positions = new Controls.CheckBoxList.CheckBoxList();
            // "CAFO  F" cuts into "CA", "FO", a blank chunk and "F"; the expected third item "F"
            // shows the blank chunk is skipped and the short last chunk kept.
            positions.SetItemsByText("CAFO  F", 2);
            Assert.Equal(new[] { "CA", "FO", "F" }, new[] { positions.Items[0].Value, positions.Items[1].Value, positions.Items[2].Value });
        }
    }

    public class SessionInfoTests
    {
        [Fact]
        public void ReadingTheMessageStartsTheShutdownCountdownAndClearsIt()
        {
            SessionInfo info = new SessionInfo("s1");
            info.Message = "Maintenance at noon";
            info.Shutdown(600);
            // Calling Shutdown alone leaves the status unchanged; the countdown starts only when
            // the message is read.
            Assert.Equal(SessionStatus.ShutdownNotStarted, info.Status);

            string sFirst = info.Message;
            // 600 seconds is ten minutes, so by the time of reading the countdown shows "0:9:"
            // plus seconds, in h:m:s form without padding.
            Assert.StartsWith("Maintenance at noon<br>Shutdown time left: 0:9:", sFirst);
            Assert.Equal(SessionStatus.WaitingForShutdown, info.Status);
            // The second read has lost the original text, so reading Message consumes it and
            // leaves only the countdown.
            Assert.StartsWith("Shutdown time left: 0:9:", info.Message);
        }

        [Fact]
        public void AnExpiredCountdownMakesTheSessionReadyForShutdown()
        {
            SessionInfo info = new SessionInfo("s1");
            // A zero countdown is already expired, so there is no countdown text and the session
            // goes straight to ReadyForShutdown.
            info.Shutdown(0);
            Assert.Equal("", info.Message);
            Assert.Equal(SessionStatus.ReadyForShutdown, info.Status);
            Assert.Equal("User has been shutdown", info.StatusString);
        }

        [Fact]
        public void GetInfoFromExtraReadsATagsValue()
        {
            Assert.Equal("1", Utils.String.GetInfoFromExtra("a:1;b:2", "a"));
            Assert.Equal("2", Utils.String.GetInfoFromExtra("a:1;b:2", "b"));
            Assert.Null(Utils.String.GetInfoFromExtra("a:1;b:2", "c"));
            Assert.Equal("2", Utils.String.GetInfoFromExtra("a:1;b:2;c:3", "b"));
            Assert.Equal("3", Utils.String.GetInfoFromExtra("a:1;b:2;c:3", "c"));
            Assert.Equal("2", Utils.String.GetInfoFromExtra("a:1;b:2;", "b"));
            Assert.Equal("2", Utils.String.GetInfoFromExtra("a;b:2", "b"));
        }
    }
}
