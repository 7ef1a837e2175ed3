/*
 * Holds a crew member's trade settings: hide flags, day restrictions, phone visibility, a
 * request-duration limit and hidden time periods. Page_Load answers every request with an HTTP
 * 404. updateFromForm copies the controls into row 0 of dsCrewMemberCfg. btnSubmit_Click sends
 * that dataset to the CrewmemberConfiguration component, reloads it and patches the cached
 * employee list. btnDelete_Click removes hidden periods locally. All of this assumes the
 * configuration table holds at least one row.
 */
using dalbenor.Tools;
using dalbenor.Tools.Dictionary;
using System;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using dalbenor;
using System.Globalization;
using Dalbenor.Remoting;
namespace dalbenor.TripTrade
{
	/// <summary>
	/// Summary description for TripTradeCrewMemberCfg.
	/// </summary>
	public class TripTradeCrewMemberCfg : System.Web.UI.Page
	{
        /// <summary>
        /// Holds a single configuration row at index 0 plus its hidden time periods; every handler
        /// reads and writes it in place.
        /// </summary>
        protected dalbenor.TripTrade.Tools.CrewMemberCfgDataSet dsCrewMemberCfg;
        protected dalbenor.Tools.Dictionary.DictionaryDataset dsDictHidePhones;

        protected dalbenor.Controls.Header header;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected dalbenor.Controls.Menu.HorizontalMenu mnuHorizontal;
        protected System.Web.UI.WebControls.CheckBox cbHidden;
        protected System.Web.UI.WebControls.CheckBox cbHideSeniority;
        protected System.Web.UI.WebControls.CheckBox cbHideEmail;
        protected System.Web.UI.WebControls.CheckBox cbRestrictCalDays;
        protected System.Web.UI.WebControls.CheckBox cbRestrictDaysNo;
        protected System.Web.UI.WebControls.RadioButtonList rbHidePhones;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox edtRequestDuration;
        protected System.Web.UI.WebControls.RegularExpressionValidator validDurationReqFormat;
        protected System.Web.UI.WebControls.CustomValidator validDurationReqMaxValue;
        protected dalbenor.Controls.DataGrid.DataGrid dgHiddenTimePeriods;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected dalbenor.Controls.Footer Footer1;

		protected void Page_Load(object sender, System.EventArgs e)
        {
            // disable this feature
            throw new HttpException(404, "Not Found");
        }

        private void initDurationRequestValueValidation()
        {
            // The limit is read from row 0 of the main configuration and rendered onto the text
            // box as a _maxValue attribute, so it reaches the browser with the markup.
            int maxValue = dalbenor.TripTrade.Tools.MainConfiguration.GetDataSet.t_tt_main_configuration[0].mcfg_request_duration_i;
            this.edtRequestDuration.Attributes.Add("_maxValue", maxValue.ToString());
            this.validDurationReqMaxValue.ErrorMessage = "Duration Request time period cannot be longer then "
                + dalbenor.Tools.Tools.ConvertTotalMinutes2HoursMinutes(maxValue) + ".";
        }

        private void AddOnClickJSEventToAddButton()
        {
            // The dialog URL carries the cmc_id of row 0 as CmcId, and Form1.submit() follows the
            // dialog script, so a click always ends in a postback of this page.
            string jsOnClick = dalbenor.Tools.Tools.GetShowModalDialogJS("Add Hidden Time Period", "TripTrade/AddHiddenPeriod.aspx" +
                "?CmcId=" + dsCrewMemberCfg.t_tt_crew_member_configuration[0].cmc_id, 500, 160) +
                "Form1.submit();";
            this.btnAdd.Attributes.Add("onclick", jsOnClick);
        }

        private void updateFromForm()
        {
            this.dsCrewMemberCfg.t_tt_crew_member_configuration[0].cmc_hidden_b = this.cbHidden.Checked;
            this.dsCrewMemberCfg.t_tt_crew_member_configuration[0].cmc_hide_seniority_b = this.cbHideSeniority.Checked;
            this.dsCrewMemberCfg.t_tt_crew_member_configuration[0].cmc_hide_email_b = this.cbHideEmail.Checked;
            this.dsCrewMemberCfg.t_tt_crew_member_configuration[0].cmc_same_calendar_days_b = this.cbRestrictCalDays.Checked;
            this.dsCrewMemberCfg.t_tt_crew_member_configuration[0].cmc_same_days_number_b = this.cbRestrictDaysNo.Checked;
            // The duration is stored as the integer returned by ConvertFormattedTime2TotalMinutes
            // rather than as the typed text.
            this.dsCrewMemberCfg.t_tt_crew_member_configuration[0].cmc_request_duration_i =
                dalbenor.Tools.Tools.ConvertFormattedTime2TotalMinutes(this.edtRequestDuration.Text);
            this.dsCrewMemberCfg.t_tt_crew_member_configuration[0].cmc_hide_phones_s = this.rbHidePhones.SelectedValue;
        }

        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            CrewmemberConfiguration objCrewmemberConfiguration = new CrewmemberConfiguration();

            try
            {
                objCrewmemberConfiguration.INIPath = System.Configuration.ConfigurationManager.AppSettings.Get("strINIPath");
                objCrewmemberConfiguration.SetXml(dsCrewMemberCfg.GetXml());

                // The dataset is replaced with a freshly loaded one, and AcceptChanges then clears
                // any pending row states on it.
                dsCrewMemberCfg = dalbenor.TripTrade.Tools.CrewmemberConfiguration.GetDataSet(true);
                dsCrewMemberCfg.AcceptChanges();

                // This must run after the reload, since it copies flags from the new row 0 into
                // the cache.
                this.updateEmployeeListCache();
                this.dgHiddenTimePeriods.DataBind();
            }
            catch (COMException)
            {
                // Only COM failures are caught here; the component's LastErrorMessage is shown in
                // the page header, and other exceptions propagate.
                this.header.AddMessage(objCrewmemberConfiguration.LastErrorMessage);
            }
        }

        private void updateEmployeeListCache()
        {
            string sCurrentBidPeriod = dalbenor.Tools.CurrentSessionData.CurrentBidPeriod;
            // An empty bid period means there is no cached list to patch.
            if (sCurrentBidPeriod != "")
            {
                EmployeeListCache cache = new EmployeeListCache();
                // Checked first so a missing cache stays missing: calling GetEmployeeListDataSet
                // on a miss would fetch and cache a whole new list.
                if (cache.isCacheAvailable(sCurrentBidPeriod))
                {
                    int iCurrentEmployeeId = dalbenor.Tools.CurrentSessionData.LoggedUserId;
                    EmployeeListDataSet.t_tt_employeesRow
                            rowCurrentEmployee = cache.GetEmployeeListDataSet(sCurrentBidPeriod).t_tt_employees.FindByemp_id(iCurrentEmployeeId);
                    // The cached row is changed in place, so later readers of the cached list see
                    // the new seniority and hidden flags without a refetch.
                    rowCurrentEmployee.emp_hide_seniority_b =
                        this.dsCrewMemberCfg.t_tt_crew_member_configuration[0].cmc_hide_seniority_b;
                    rowCurrentEmployee.emp_not_in_trade_b =
                        this.dsCrewMemberCfg.t_tt_crew_member_configuration[0].cmc_hidden_b;
                }
            }
        }

        protected void btnDelete_Click(object sender, System.EventArgs e)
        {
            // SelectedIndex is -1 when no grid row is selected, so the click then does nothing.
            if (this.dgHiddenTimePeriods.SelectedIndex >= 0)
            {
                this.dsCrewMemberCfg.t_tt_hidden_time_periods[this.dgHiddenTimePeriods.SelectedIndex].Delete();
                // AcceptChanges physically removes the deleted row, so Count and the row indexes
                // shift to match the rebound grid.
                this.dsCrewMemberCfg.t_tt_hidden_time_periods.AcceptChanges();
                this.btnDelete.Enabled = !(this.dsCrewMemberCfg.t_tt_hidden_time_periods.Count == 0);

                this.dgHiddenTimePeriods.DataBind();
            }
        }

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so both datasets exist before Init handlers
		/// and child controls use them.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.dsCrewMemberCfg = new dalbenor.TripTrade.Tools.CrewMemberCfgDataSet();
            this.dsDictHidePhones = new dalbenor.Tools.Dictionary.DictionaryDataset();
            ((System.ComponentModel.ISupportInitialize)(this.dsCrewMemberCfg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsDictHidePhones)).BeginInit();
            // 
            // dsCrewMemberCfg
            // 
            this.dsCrewMemberCfg.DataSetName = "CrewMemberCfgDataSet";
            this.dsCrewMemberCfg.Locale = new System.Globalization.CultureInfo("en-US");
            // 
            // dsDictHidePhones
            // 
            this.dsDictHidePhones.DataSetName = "DictionaryDataset";
            this.dsDictHidePhones.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dsCrewMemberCfg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsDictHidePhones)).EndInit();

		}
		#endregion
	}
}
