/*
 * Pop-up page that adds a hidden time period for a crew member. The OK button runs two date
 * validators, appends a row with the CmcId query value and both dates to the crew member
 * configuration dataset, passes the dataset back to CrewmemberConfiguration and closes the browser
 * window by script. Cancel only closes the window.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using dalbenor.Tools;
using dalbenor.TripTrade.Tools;
using dalbenor.Utils;

namespace dalbenor.TripTrade
{
	/// <summary>
	/// Summary description for TripTradeAddHiddenPeriod.
	/// </summary>
	public class TripTradeAddHiddenPeriod : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.Calendar calMain;
        protected Button btnShowCalendarFrom;
        protected Button btnShowCalendarTo;
        protected TextBox txtToDate;
        protected dalbenor.Controls.PopupCalendar dtFrom;
        protected dalbenor.Controls.PopupCalendar dtTo;
        protected TextBox txtFromDate;
        protected HtmlForm Form1;
        protected Label Label1;
        protected Label Label2;
        protected Button btnOK;
        protected Button btnCancel;
        protected CustomValidator valDates;
        protected CustomValidator valDates2;

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {

        }

        /// <summary>
        /// The script block is registered under a fixed key, so repeated calls in one request emit
        /// it once; it runs when the returned page loads.
        /// </summary>
        private void CloseClientWindow()
        {
            // Register client script to close window from code behind
            ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", "<script>window.close()</script>");
        }

        /// <summary>
        /// Both validators are enabled and run here, so the checks apply on OK but not on Cancel.
        /// </summary>
        private void ValidateDate()
        {
            valDates.Enabled = true;
            valDates.Validate();

            valDates2.Enabled = true;
            valDates2.Validate();
        }

	    protected void Page_Load(object sender, System.EventArgs e)
		{	
			// Check to see if the user is logged in
			dalbenor.Tools.Tools.CheckIfUserSignedIn();
		}

		protected void btnOK_Click(object sender, System.EventArgs e)
		{
			ValidateDate();
			// Page.IsValid covers all validators, so either failed check stops before the dataset
			// is touched.
			if (! Page.IsValid)
			{
				return;
			}

			CrewMemberCfgDataSet ds = CrewmemberConfiguration.GetDataSet();
			CrewMemberCfgDataSet.t_tt_hidden_time_periodsRow row = ds.t_tt_hidden_time_periods.Newt_tt_hidden_time_periodsRow();
			// A missing CmcId converts to 0, and a non-numeric one throws FormatException.
			row.htp_cmc_id = Convert.ToInt32(Request.QueryString["CmcId"]);
			row.htp_date_from_d = dtFrom.Value;
			row.htp_date_to_d = dtTo.Value;
			ds.t_tt_hidden_time_periods.Rows.Add(row);
			// AcceptChanges marks the new row Unchanged, so afterwards the table reports no
			// pending changes.
			ds.t_tt_hidden_time_periods.AcceptChanges();
			CrewmemberConfiguration.SetDataSetSession(ds);


            CloseClientWindow();
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			CloseClientWindow();
		}

        protected void valDates_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // Both dates must be set; the order check is separate, so each failure shows its own
            // message.
            args.IsValid = (dtFrom.IsSet && dtTo.IsSet);
        }

        protected void valDates2_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // Equal dates pass, which allows a one-day period.
            args.IsValid = (dtFrom.Value <= dtTo.Value);
        }

	}
}
