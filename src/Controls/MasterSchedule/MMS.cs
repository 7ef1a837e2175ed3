using System;
using System.Collections;
using System.Globalization;
using System.Web;
using System.Web.UI;
using dalbenor.Tools;
using dalbenor.TripTrade.Tools;

namespace dalbenor.Controls.MasterSchedule
{
    /// <summary>
    /// Multiple master schedule: one column per element (an employee's schedule, an open time
    /// selection, the open time drops column), one row per day of DatesRange. Each pairing that the
    /// trading restrictions allow has a check box; the chosen pairings are posted with the form
    /// and turned into a request group by RequestsGroupCreator.
    /// </summary>
    public class MMS : Control
    {
        private readonly ArrayList _elements = new ArrayList();
        private readonly MMSDatesRange _datesRange = new MMSDatesRange();
        private readonly MMSBidPeriod _bidPeriod = new MMSBidPeriod();
        private readonly MMSContainerRestrictions _container = new MMSContainerRestrictions();
        private readonly MMSRequestsGroupCreator _requestsGroupCreator;

        public MMS()
        {
            _requestsGroupCreator = new MMSRequestsGroupCreator(this);
        }

        public MMSDatesRange DatesRange
        {
            get { return _datesRange; }
        }

        public MMSBidPeriod BidPeriod
        {
            get { return _bidPeriod; }
        }

        public MMSContainerRestrictions MMSContainer
        {
            get { return _container; }
        }

        public MMSRequestsGroupCreator RequestsGroupCreator
        {
            get { return _requestsGroupCreator; }
        }

        public void Add(MMSElement pElement)
        {
            _elements.Add(pElement);
        }

        /// <summary>Name of the posted check boxes.</summary>
        internal string SelectionName
        {
            get { return UniqueID + "$sel"; }
        }

        /// <summary>Whether the restrictions let the user choose this pairing of the element.</summary>
        internal bool IsSelectable(MMSElement pElement, MSDataSet.t_tt_time_piecesRow pPiece)
        {
            return !(pElement is MMSElementOpenTime && MMSContainer.Only2WayTrades)
                && !(MMSContainer.SameBidPeriod && !pPiece.Istp_bid_period_sNull() && pPiece.tp_bid_period_s != BidPeriod.Code)
                && !(MMSContainer.ReserveDaysTradingDiasabled && !pPiece.Istp_type_sNull() && pPiece.tp_type_s == "RSV")
                && pPiece.tp_start_time_d > DateTime.Now.AddHours(MMSContainer.PriorToReport);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (_elements.Count == 0)
            {
                return;
            }
            writer.Write("<table class=\"mms\" border=\"1\" cellspacing=\"0\"><tr><th>Date</th>");
            foreach (MMSElement element in _elements)
            {
                writer.Write("<th>" + HttpUtility.HtmlEncode(element.Caption));
                if (element is MMSElementOTForDROPs && !MMSContainer.Only2WayTrades)
                {
                    writer.Write("<br/><input type=\"checkbox\" name=\"" + SelectionName + "\" value=\"DROP\" onclick=\"mmsSelChanged(this.form)\" />drop chosen pairings");
                }
                writer.Write("</th>");
            }
            writer.Write("</tr>");
            for (DateTime d = DatesRange.StartAsDate; d <= DatesRange.EndAsDate; d = d.AddDays(1))
            {
                writer.Write("<tr><td>" + d.ToString("ddd " + CurrentSessionData.DateFormat, CultureInfo.InvariantCulture) + "</td>");
                foreach (MMSElement element in _elements)
                {
                    writer.Write("<td>" + element.RenderDay(this, d) + "</td>");
                }
                writer.Write("</tr>");
            }
            writer.Write("</table>");
            writer.Write("<script type=\"text/javascript\">"
                + "function mmsSelChanged(form){var on=false;var boxes=document.getElementsByName('" + SelectionName + "');"
                + "for(var i=0;i<boxes.length;i++){if(boxes[i].checked&&boxes[i].value!='DROP')on=true;}"
                + "var inputs=document.getElementsByTagName('input');"
                + "for(var j=0;j<inputs.length;j++){if((inputs[j].getAttribute('onclick')||'').indexOf('mmsSave(')==0)inputs[j].disabled=!on;}}"
                + "function mmsSave(btn){btn.form.submit();}</script>");
        }
    }

    public class MMSDatesRange
    {
        public DateTime StartAsDate { get; set; }
        public DateTime EndAsDate { get; set; }
    }

    public class MMSBidPeriod
    {
        public string Code { get; set; }
    }

    /// <summary>Trading restrictions of the main configuration that decide what may be chosen.</summary>
    public class MMSContainerRestrictions
    {
        public bool SameBidPeriod { get; set; }
        public bool ReserveDaysTradingDiasabled { get; set; }
        public bool Only2WayTrades { get; set; }
        /// <summary>Hours before report time after which a pairing may no longer be chosen.</summary>
        public int PriorToReport { get; set; }
    }

    /// <summary>Turns the posted choice of pairings into a request group.</summary>
    public class MMSRequestsGroupCreator
    {
        private readonly MMS _mms;

        internal MMSRequestsGroupCreator(MMS pMms)
        {
            _mms = pMms;
        }

        /// <summary>Script of the save button: the button is enabled by a choice and posts it.</summary>
        public string GetSaveRequestGroupJSCode()
        {
            return "mmsSave(this);";
        }

        /// <summary>
        /// Adds a pending group of the logged user with one request per chosen pairing: the user's
        /// own pairings are given away (or dropped to open time when "drop" is chosen), other crew
        /// members' pairings traded for, open time picked up. Nothing is added, and null returned,
        /// when nothing was chosen, or when only two-way trades are allowed and the choice lacks
        /// the user's own pairing or another crew member's.
        /// </summary>
        public RequestsDataSet.t_tt_request_groupsRow AddRequestGroup(RequestsDataSet pdsRequests)
        {
            string[] aChosen = HttpContext.Current.Request.Form.GetValues(_mms.SelectionName);
            if (aChosen == null)
            {
                return null;
            }
            int iUserId = CurrentSessionData.LoggedUserId;
            bool bDrop = Array.IndexOf(aChosen, "DROP") >= 0;
            ArrayList pieces = new ArrayList();
            bool bOwn = false, bOther = false;
            foreach (string sChosen in aChosen)
            {
                if (sChosen == "DROP")
                {
                    continue;
                }
                string[] aPiece = sChosen.Split('|');
                pieces.Add(aPiece);
                bOwn |= Convert.ToInt32(aPiece[0]) == iUserId;
                bOther |= Convert.ToInt32(aPiece[0]) != iUserId && aPiece[0] != "0";
            }
            if (pieces.Count == 0 || (_mms.MMSContainer.Only2WayTrades && !(bOwn && bOther)))
            {
                return null;
            }
            RequestsDataSet.t_tt_request_groupsRow group = pdsRequests.t_tt_request_groups.Newt_tt_request_groupsRow();
            group.reqg_emp_id = iUserId;
            group.reqg_status_s = "PEN";
            group.reqg_created_d = DateTime.Now;
            pdsRequests.t_tt_request_groups.Addt_tt_request_groupsRow(group);
            foreach (string[] aPiece in pieces)
            {
                int iOwner = Convert.ToInt32(aPiece[0]);
                RequestsDataSet.t_tt_requestsRow req = pdsRequests.t_tt_requests.Newt_tt_requestsRow();
                req.req_reqg_id = group.reqg_id;
                req.req_emp_id = iUserId;
                req.req_owner_emp_id = iOwner;
                req.req_type_s = iOwner == iUserId ? (bDrop ? "DROP" : "GIVE") : (iOwner == 0 ? "PICKUP" : "TRADE");
                req.req_prg_id = Convert.ToInt32(aPiece[1]);
                req.req_prg_number_s = aPiece[2];
                req.req_prg_date_d = DateTime.Parse(aPiece[3], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                req.req_prg_end_d = DateTime.Parse(aPiece[4], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                pdsRequests.t_tt_requests.Addt_tt_requestsRow(req);
            }
            return group;
        }
    }

    /// <summary>A column of the master schedule and the schedule data behind it.</summary>
    public abstract class MMSElement
    {
        private readonly MSDataSet _dsMS;

        protected MMSElement(MSDataSet pdsMS)
        {
            _dsMS = pdsMS;
        }

        public MSDataSet MSDataSet
        {
            get { return _dsMS; }
        }

        public abstract string Caption { get; }

        /// <summary>Employee id of the pairings' owner, 0 for open time.</summary>
        protected virtual int OwnerId
        {
            get { return 0; }
        }

        /// <summary>
        /// The cell of one day: each pairing starting that day (with its check box when it may be
        /// chosen, and a mark when requests exist on it), the pairings going on, and the day's
        /// activities other than flights.
        /// </summary>
        internal virtual string RenderDay(MMS pMms, DateTime pdDay)
        {
            string sCell = "";
            foreach (MSDataSet.t_tt_time_piecesRow piece in MSDataSet.t_tt_time_pieces)
            {
                if (piece.tp_start_time_d.Date == pdDay)
                {
                    if (pMms.IsSelectable(this, piece))
                    {
                        sCell += "<input type=\"checkbox\" name=\"" + pMms.SelectionName + "\" value=\""
                            + HttpUtility.HtmlAttributeEncode(OwnerId + "|" + piece.tp_prg_id + "|" + piece.tp_prg_number_s + "|"
                                + piece.tp_start_time_d.ToString("s") + "|" + piece.tp_end_time_d.ToString("s"))
                            + "\" onclick=\"mmsSelChanged(this.form)\" />";
                    }
                    sCell += HttpUtility.HtmlEncode(piece.tp_prg_number_s) + " " + piece.tp_start_time_d.ToString("HH:mm")
                        + (piece.tp_has_requests_b ? " <b>[" + HttpUtility.HtmlEncode(piece.Istp_request_status_sNull() ? "" : piece.tp_request_status_s) + "]</b>" : "") + "<br/>";
                }
                else if (piece.tp_start_time_d.Date < pdDay && piece.tp_end_time_d.Date >= pdDay)
                {
                    sCell += "| " + HttpUtility.HtmlEncode(piece.tp_prg_number_s) + "<br/>";
                }
            }
            foreach (MSDataSet.t_tt_activitiesRow activity in MSDataSet.t_tt_activities)
            {
                if (activity.act_type_i > 3 && activity.act_start_d.Date == pdDay)
                {
                    sCell += "<i>" + HttpUtility.HtmlEncode(activity.act_description_s) + "</i><br/>";
                }
            }
            return sCell == "" ? "&nbsp;" : sCell;
        }
    }

    public class MMSElementEmployee : MMSElement
    {
        private readonly int _iEmpId;
        private readonly string _sCaption;

        public MMSElementEmployee(MSDataSet pdsMS, int piEmpId, string psFirstName, string psLastName, string psPosition)
            : base(pdsMS)
        {
            _iEmpId = piEmpId;
            _sCaption = psFirstName + " " + psLastName + " (" + piEmpId + ") " + psPosition;
        }

        public int EmpId
        {
            get { return _iEmpId; }
        }

        /// <summary>Trades with this employee must keep the number of days (restriction kept for display).</summary>
        public bool SameNumberOfDays { get; set; }

        /// <summary>Trades with this employee must keep the calendar days (restriction kept for display).</summary>
        public bool SameCalendarDays { get; set; }

        public override string Caption
        {
            get
            {
                return _sCaption + (SameNumberOfDays ? ", same number of days" : "") + (SameCalendarDays ? ", same calendar days" : "");
            }
        }

        protected override int OwnerId
        {
            get { return _iEmpId; }
        }
    }

    public class MMSElementOpenTime : MMSElement
    {
        private readonly string _sCaption;

        public MMSElementOpenTime(MSDataSet pdsMS, string psBase, string psEquipment, string psPosition)
            : base(pdsMS)
        {
            _sCaption = "Open time " + psBase + " " + psEquipment + " " + psPosition;
        }

        public override string Caption
        {
            get { return _sCaption; }
        }
    }

    /// <summary>The column where the user's own pairings can be dropped to open time.</summary>
    public class MMSElementOTForDROPs : MMSElement
    {
        public MMSElementOTForDROPs(MSDataSet pdsMS)
            : base(pdsMS)
        {
        }

        public override string Caption
        {
            get { return "Open time (drops)"; }
        }
    }

    /// <summary>Marks the pairings of a master schedule that already have requests on them.</summary>
    public class MMSRequests2PairingsConverter
    {
        /// <summary>Pairings of the employee with requests on them.</summary>
        public static void UpdatePairings(RequestsDataSet pdsRequests, MSDataSet pdsMS, int piEmpId)
        {
            foreach (RequestsDataSet.t_tt_requestsRow req in pdsRequests.t_tt_requests)
            {
                if (req.req_owner_emp_id != piEmpId)
                {
                    continue;
                }
                RequestsDataSet.t_tt_request_groupsRow group = pdsRequests.t_tt_request_groups.FindByreqg_id(req.req_reqg_id);
                foreach (MSDataSet.t_tt_time_piecesRow piece in pdsMS.t_tt_time_pieces.Select("tp_prg_id = " + req.req_prg_id))
                {
                    piece.tp_has_requests_b = true;
                    piece.tp_request_status_s = group == null || group.Isreqg_status_sNull() ? "" : group.reqg_status_s;
                }
            }
        }

        /// <summary>Open time pairings with requests on them.</summary>
        public static void UpdatePairings(RequestsDataSet pdsRequests, MSDataSet pdsMS)
        {
            UpdatePairings(pdsRequests, pdsMS, 0);
        }
    }
}
