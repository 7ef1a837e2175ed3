/*
 * Runs the master schedule and trade classes inside the test process instead of through the site.
 * The static constructor loads the stub data into NETAllServers.Store once. Request builds an
 * HttpContext whose session holds LoggedUserId 1001, with a form body when one is given; because
 * it replaces HttpContext.Current, each test creates one before the code under test reads the
 * request. Schedule and Mms build the schedule columns from flat values, and Selectable renders
 * them and reads which pairings can be chosen. The remaining tests check request groups, request
 * marks on pairings, the open time cache and employee selection lists.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using dalbenor.Controls.CheckBoxList;
using dalbenor.Controls.MasterSchedule;
using dalbenor.TripTrade;
using dalbenor.TripTrade.Tools;
using Xunit;

namespace dalbenor.Tests
{
    /// <summary>The classes behind Trade1 and the bulletin board, run in the test process with jsmith (1001) signed in.</summary>
    public class MasterScheduleTests
    {
        /// <summary>
        /// Today at the current whole hour. Pieces start at hour offsets from it, so rules measured
        /// from the present, such as PriorToReport, see the same gaps on every run.
        /// </summary>
        private static readonly DateTime dBase = DateTime.Today.AddHours(DateTime.Now.Hour);

        static MasterScheduleTests()
        {
            string sRoot = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the output folder to the first ancestor that holds stubs/data.
            while (!Directory.Exists(Path.Combine(sRoot, "stubs/data")))
            {
                // BaseDirectory ends with a separator, and GetDirectoryName of such a path only
                // strips it, so without TrimEnd the loop would never climb.
                sRoot = Path.GetDirectoryName(sRoot.TrimEnd('/'));
            }
            NETAllServers.Store.Load(Path.Combine(sRoot, "stubs/data"));
            // Sets the application's virtual path to the root, matching the "/" that every Request
            // below is built with.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
        }

        /// <summary>A request (a POST of the form body when one is given) in jsmith's session.</summary>
        private class Request : SimpleWorkerRequest
        {
            private readonly byte[] _body;

            public Request(string psBody)
                : base("/", Path.GetTempPath(), "TripTrade/Trade1.aspx", "", new StringWriter())
            {
                // A null body makes a GET; any other string, even an empty one, is sent as a POST
                // form.
                _body = psBody == null ? null : Encoding.ASCII.GetBytes(psBody);
                // Each new Request replaces the current context, so the latest one is what the
                // code under test reads.
                HttpContext.Current = new HttpContext(this);
                // Gives each request a fresh in-process session with a 20-minute timeout, and only
                // LoggedUserId is put in it.
                SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                HttpContext.Current.Session["LoggedUserId"] = 1001;
            }

            public override string GetHttpVerbName() { return _body == null ? "GET" : "POST"; }
            /// <summary>
            /// The whole body is handed over at once, so form parsing needs no reads from a
            /// connection.
            /// </summary>
            public override byte[] GetPreloadedEntityBody() { return _body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            /// <summary>
            /// Every path maps to the temp folder, which is also the physical root given to the
            /// base constructor.
            /// </summary>
            public override string MapPath(string psPath) { return Path.GetTempPath(); }

            public override string GetKnownRequestHeader(int piIndex)
            {
                // Content type and length are reported only for POSTs, so the body is parsed as
                // url-encoded fields. Every other header is absent.
                return _body == null ? null : piIndex == HeaderContentType ? "application/x-www-form-urlencoded"
                    : piIndex == HeaderContentLength ? _body.Length.ToString() : null;
            }
        }

        /// <summary>
        /// Reads the pieces in groups of four: id, hour offset from dBase, type code and bid period
        /// code. The id is also the pairing id and, prefixed with P, its number. For example, 11,
        /// 48, "PRG" and a period code give piece P11, starting 48 hours after dBase and ending ten
        /// hours later. The values must come in that order and with those types, and the length
        /// must be a multiple of four, or a cast or an index fails.
        /// </summary>
        private static MSDataSet Schedule(int piEmpId, params object[] pPieces)
        {
            MSDataSet ds = new MSDataSet();
            for (int i = 0; i < pPieces.Length; i += 4)
            {
                DateTime dStart = dBase.AddHours((int)pPieces[i + 1]);
                ds.t_tt_time_pieces.Addt_tt_time_piecesRow((int)pPieces[i], piEmpId, (int)pPieces[i], "P" + pPieces[i], (string)pPieces[i + 2], (string)pPieces[i + 3],
                    dStart, dStart.AddHours(10), "YUL", "320", "FA", false, "");
            }
            return ds;
        }

        /// <summary>Trade1's columns: jsmith's schedule, a colleague's, open time and the drops column, over ten days.</summary>
        private static MMS Mms(params object[] pOwnPieces)
        {
            // Columns in order: the signed-in employee (one PRG at +48 h unless pieces are given),
            // employee 1002 at +72 h, open time at +96 h, and an empty drops column, over ten days
            // from today.
            MMS mms = new MMS { ID = "mms" };
            mms.BidPeriod.Code = "2026-12";
            mms.DatesRange.StartAsDate = dBase.Date;
            mms.DatesRange.EndAsDate = dBase.Date.AddDays(9);
            mms.Add(new MMSElementEmployee(Schedule(1001, pOwnPieces.Length > 0 ? pOwnPieces : new object[] { 11, 48, "PRG", "2026-12" }), 1001, "Jane", "Smith", "FA"));
            mms.Add(new MMSElementEmployee(Schedule(1002, 12, 72, "PRG", "2026-12"), 1002, "Mark", "Brown", "FA"));
            mms.Add(new MMSElementOpenTime(Schedule(0, 13, 96, "PRG", "2026-12"), "YUL", "320", "FA"));
            mms.Add(new MMSElementOTForDROPs(new MSDataSet()));
            return mms;
        }

        private static string[] Selectable(MMS pMms, out string psHtml)
        {
            StringWriter writer = new StringWriter();
            pMms.RenderControl(new HtmlTextWriter(writer));
            psHtml = writer.ToString();
            // Returns the values of the inputs named mms$sel, one per pairing that may be chosen,
            // and hands back the html for further checks.
            return Regex.Matches(psHtml, "name=\"mms\\$sel\" value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Theory]
        [InlineData(false, "GIVE")]
        [InlineData(true, "DROP")]
        public void TheChosenPairingsBecomeARequestGroup(bool pbDrop, string psOwnType)
        {
            // A GET is enough to render the control.
            new Request(null);
            string sHtml;
            // The DROP value stands for the drops column. Leaving it out decides whether the own
            // pairing becomes a GIVE or a DROP.
            string[] aChosen = Selectable(Mms(), out sHtml).Where(v => pbDrop || v != "DROP").ToArray();
            // One table row for each day of the ten-day range.
            Assert.Equal(10, Regex.Matches(sHtml, "<tr><td>").Count);
            // The chosen values are posted back url-encoded under mms$sel (%24 being "$"), in a
            // new request that the fresh MMS below reads.
            new Request(string.Join("&", aChosen.Select(v => "mms%24sel=" + HttpUtility.UrlEncode(v))));
            RequestsDataSet ds = new RequestsDataSet();

            // A new control with the same ID reads the posted selection and adds one pending group
            // for the signed-in employee.
            RequestsDataSet.t_tt_request_groupsRow group = new MMS { ID = "mms" }.RequestsGroupCreator.AddRequestGroup(ds);

            Assert.Equal(1001, group.reqg_emp_id);
            Assert.Equal("PEN", group.reqg_status_s);
            // One request for each chosen pairing: the own one as GIVE or DROP, the colleague's as
            // TRADE, and open time as PICKUP with owner 0, all in the new group.
            Assert.Equal(new[] { "1001 " + psOwnType + " 11", "1002 TRADE 12", "0 PICKUP 13" },
                ds.t_tt_requests.Cast<RequestsDataSet.t_tt_requestsRow>().Select(r => r.req_owner_emp_id + " " + r.req_type_s + " " + r.req_prg_id + (r.req_reqg_id == group.reqg_id ? "" : " other group")));
            // The request date is the pairing's start, which for piece 12 is 72 hours after dBase.
            Assert.Equal(dBase.AddHours(72), ds.t_tt_requests[1].req_prg_date_d);
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("mms%24sel=DROP", false)]
        [InlineData("mms%24sel=1002%7c12%7cP12%7c2026-12-20T08%3a00%3a00%7c2026-12-20T18%3a00%3a00", true)]
        public void AChoiceWithoutATradeAddsNothing(string psBody, bool pbOnly2WayTrades)
        {
            // null becomes an empty POST form, that is, no choice at all.
            new Request(psBody ?? "");
            MMS mms = new MMS { ID = "mms" };
            // The last case chooses only another employee's pairing. With two-way trades only,
            // nothing of one's own is given back, so no group is expected.
            mms.MMSContainer.Only2WayTrades = pbOnly2WayTrades;
            RequestsDataSet ds = new RequestsDataSet();

            Assert.Null(mms.RequestsGroupCreator.AddRequestGroup(ds));
            // When the result is null, nothing may be added, not even partly.
            Assert.Equal(0, ds.t_tt_request_groups.Count + ds.t_tt_requests.Count);
        }

        [Fact]
        public void TheRestrictionsLeaveOnlyTheTradablePairingsSelectable()
        {
            new Request(null);
            // Four own pieces: a PRG, a reserve RSV, one in another bid period, and one only two
            // hours after dBase.
            object[] aOwn = { 11, 48, "PRG", "2026-12", 14, 50, "RSV", "2026-12", 15, 52, "PRG", "2027-01", 16, 2, "PRG", "2026-12" };
            string sHtml;
            // Without restrictions, all four own pieces, the colleague's, the open time pairing
            // and DROP are selectable.
            Assert.Equal(7, Selectable(Mms(aOwn), out sHtml).Length);
            MMS mms = Mms(aOwn);
            mms.MMSContainer.SameBidPeriod = true;
            mms.MMSContainer.ReserveDaysTradingDiasabled = true;
            mms.MMSContainer.PriorToReport = 24;
            mms.MMSContainer.Only2WayTrades = true;

            // With all four restrictions set, only own piece 11 and the colleague's 12 remain. The
            // first eight characters of each value are the employee and piece ids.
            Assert.Equal(new[] { "1001|11|", "1002|12|" }, Selectable(mms, out sHtml).Select(v => v.Substring(0, 8)));
            // The reserve pairing is still drawn, only not selectable.
            Assert.Contains("P14 ", sHtml);
        }

        [Fact]
        public void UpdatePairingsMarksThePairingsWithRequests()
        {
            RequestsDataSet ds = new RequestsDataSet();
            // Rows are filled by column position: a pending group of employee 1002, then a TRADE
            // for piece 11 owned by 1001 and a PICKUP for open time piece 13.
            ds.t_tt_request_groups.Rows.Add(null, 1002, "PEN");
            ds.t_tt_requests.Rows.Add(null, -1, 1002, 1001, "TRADE", 11);
            ds.t_tt_requests.Rows.Add(null, -1, 1002, 0, "PICKUP", 13);
            MSDataSet dsEmp = Schedule(1001, 11, 0, "PRG", "2026-12", 13, 0, "PRG", "2026-12");
            MSDataSet dsOpenTime = Schedule(0, 11, 0, "PRG", "2026-12", 13, 0, "PRG", "2026-12");

            // Both data sets hold pieces 11 and 13, so the owner and the overload decide the
            // marks. Piece 11 is expected to be marked in the employee's set, and piece 13 in the
            // open time set.
            MMSRequests2PairingsConverter.UpdatePairings(ds, dsEmp, 1001);
            MMSRequests2PairingsConverter.UpdatePairings(ds, dsOpenTime);

            Assert.Equal(new[] { "True PEN", "False " }, dsEmp.t_tt_time_pieces.Cast<MSDataSet.t_tt_time_piecesRow>().Select(p => p.tp_has_requests_b + " " + p.tp_request_status_s));
            Assert.Equal(new[] { "False ", "True PEN" }, dsOpenTime.t_tt_time_pieces.Cast<MSDataSet.t_tt_time_piecesRow>().Select(p => p.tp_has_requests_b + " " + p.tp_request_status_s));
        }

        [Fact]
        public void OpenTimeCacheGivesACopyOfTheOpenTimeOrNullWhenThereIsNone()
        {
            new Request(null);
            OpenTimeCache cache = new OpenTimeCache();

            // Clearing the returned pieces must not touch the cache, since the next call still
            // expects the stub's open time.
            cache.GetOpenTimeDataSet("2026-12", "YUL", "320", "FA").t_tt_time_pieces.Clear();
            MSDataSet ds = cache.GetOpenTimeDataSet("2026-12", "YUL", "320", "FA");

            Assert.Equal("P104 0", string.Join(",", ds.t_tt_time_pieces.Cast<MSDataSet.t_tt_time_piecesRow>().Select(p => p.tp_prg_number_s + " " + p.tp_emp_id)));
            // A key that has no open time in the stub data gives null.
            Assert.Null(cache.GetOpenTimeDataSet("2026-12", "YYZ", "321", "FP"));
        }

        private static CheckBoxList List(string psChosen, params string[] pCodes)
        {
            // The filter item "ALL" carries the value $ALL$. Text holds the chosen codes,
            // separated by commas.
            CheckBoxList list = new CheckBoxList();
            list.Filter.Items.Add(new CheckBoxListFilterItem("ALL", "$ALL$"));
            foreach (string sCode in pCodes)
            {
                list.Items.Add(sCode);
            }
            list.Text = psChosen;
            return list;
        }

        [Fact]
        public void EmployeesSelectionTakesTheChosenCodesAndExpandsAFilterOnlyWhenAsked()
        {
            EmployeesSelection sel = new EmployeesSelection();
            CheckBoxList positions = List("ALL", "FA", "FP");

            // With the last argument true, the chosen ALL expands to every position in the list.
            sel.SetDataFromLists(List("YYZ", "YUL", "YYZ"), positions, List("320,321", "320", "321", "330"), true);
            Assert.Equal("YYZ|FA,FP|320,321", Codes(sel));

            // With false, ALL stays unexpanded and the positions come out empty. An empty text
            // chooses no equipment.
            sel.SetDataFromLists(List("YUL", "YUL"), positions, List("", "320"), List("DAL", "DAL"), false);
            Assert.Equal("YUL||", Codes(sel));
            Assert.Equal("DAL", (string)sel.Companies.Rows[0][0]);
        }

        private static string Codes(EmployeesSelection pSel)
        {
            // Joins the first column of each table's rows, with the tables separated by "|".
            return string.Join("|", new System.Data.DataTable[] { pSel.Bases, pSel.Positions, pSel.Equipments }.Select(t => string.Join(",", t.Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]))));
        }
    }
}
