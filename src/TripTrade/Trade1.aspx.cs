/*
 * Builds the multiple master schedule view the logged user trades in. Selected employees and
 * open-time lines come from XML lists in session, each employee's schedule comes from a remoting
 * provider and open time from a cache, and each becomes an element in _mmsElements. The view's
 * date range is then set from those elements, any new request group is posted on postback, and
 * pending requests are merged into each element's schedule data; only after that are the elements
 * added to the mms control. SetMMSBidPeriod must run before RequestsToMMS, since the requests
 * provider takes its range from mms.DatesRange. Each step logs its failure to the header and
 * rethrows, and Page_Load catches it so the page still renders with the messages.
 */
using System;
using System.Collections;
using dalbenor.Controls.MasterSchedule;
using dalbenor.Controls.DataGrid;
using dalbenor.Tools;
using dalbenor.TripTrade.Tools;
using System.Configuration;
using System.Data;

using Dalbenor.Remoting;
using CrewmemberConfiguration = dalbenor.TripTrade.Tools.CrewmemberConfiguration;
namespace dalbenor.TripTrade
{
	public class Trade1
		: System.Web.UI.Page
	{
		/// <summary>
		/// Every element built this request, employees first and then open time; the same list
		/// feeds the date range, the request merge and the control, in that order.
		/// </summary>
		private readonly ArrayList _mmsElements = new ArrayList(5);

		#region	--- Web Controls ----------------
		protected EmployeeListDataSet dsEmpList;
		protected OpenTimeListDataSet dsOTList;
		protected dalbenor.Controls.Header header;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected dalbenor.Controls.Menu.HorizontalMenu mnuHorizontal;
		protected dalbenor.Controls.MasterSchedule.MMS mms;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox edtComments;
		protected System.Web.UI.WebControls.Button btnRefresh;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnSaveRequestsGroup;
		protected dalbenor.Controls.Footer footer;
		#endregion ------------------------------

		protected void Page_Load(object sender, System.EventArgs e)
		{
			dalbenor.Tools.Tools.CheckIfUserSignedIn();
			try
			{
				SetTradingRestrictionsForMMS();

				// The employee list must be in session, since ToString on a missing entry throws;
				// the open-time list below is optional and leaves dsOTList empty when absent.
				dalbenor.Tools.Tools.FillDataSet(
					Session["MMSEmpList"].ToString(),
					dsEmpList);

				if (Session["MMSOTList"] != null)
				{
					dalbenor.Tools.Tools.FillDataSet(
						Session["MMSOTList"].ToString(),
						dsOTList);
				}

				// One provider instance serves the schedule lookups of every selected employee.
				Dalbenor.Remoting.MasterSchedule provMSProviderCOM = this.CreateMSProviderCOM();

				AddMMSElementsEmployees(provMSProviderCOM);
				AddMMSElementsOT();
				SetMMSBidPeriod();

				RequestsToMMS();
				AddMasterSchedulesFromElementsArray();

				//Cabin Crew for now only support DROPs
				if (dalbenor.Tools.CurrentSessionData.LoggedUserSecurityType == 'P' || dalbenor.Tools.CurrentSessionData.LoggedUserSecurityType == 'B' || ConfigurationManager.AppSettings["DisableTripTradeOpenTimeForCabinCrew"] != "true")
				{
					// Reached for security types 'P' and 'B', and for any other type unless
					// DisableTripTradeOpenTimeForCabinCrew is exactly "true"; a missing setting
					// does not disable it.
					AddMasterScheduleForOTDROPs();
				}
				mnuHorizontal.Caption = "Multiple Master Schedule";
				mnuHorizontal.Add(new dalbenor.Controls.Menu.MenuHLink("Parameters", dalbenor.Tools.Tools.CreateLink("triptrade/TradeParameters.aspx")));
			}
			catch (System.Exception ex)
			{
				// Any step's failure ends here after its own message has been logged, so the menu
				// caption and the Parameters link are not set on that request.
				header.AddMessage("Page_Load:" + ex.Message);
			}
		}
		#region	--- Load master schedules -----
		/// <summary>
		/// Creates the requests provider limited to the view's date range; when construction
		/// succeeded but a later call failed, the provider's own last error is logged before the
		/// exception text.
		/// </summary>
		private ChangeRequests InitRequestsProviderCOM()
		{
			ChangeRequests reqProvider = null;
			try
			{
				reqProvider = new ChangeRequests();
				reqProvider.IniPath = System.Configuration.ConfigurationManager.AppSettings["strINIPath"];

				reqProvider.SetDateRange(mms.DatesRange.StartAsDate, mms.DatesRange.EndAsDate);
			}
			catch (System.Exception ex)
			{
				if (reqProvider != null)
				{
					header.AddMessage("InitRequestsProviderCOM:reqProvider:" + reqProvider.LastErrorMessage);
				}
				header.AddMessage("InitRequestsProviderCOM:" + ex.Message);
				throw;
			}
			return reqProvider;
		}

		/// <summary>
		/// Reads requests for the employees currently added to the provider: bOpenTime picks the
		/// open-time requests, otherwise those shared with other employees, and the returned XML is
		/// parsed into a new RequestsDataSet.
		/// </summary>
		private RequestsDataSet GetRequestsFromCOM(
			ChangeRequests pReqProvider,
			bool bOpenTime)
		{
			try
			{
				string strRequests;
				if (bOpenTime)
				{
					strRequests = pReqProvider.GetEmplyeeOpenTimeRequests();
				}
				else
				{
					strRequests = pReqProvider.GetEmployeeRequestWithOtherEmployees();
				}
				RequestsDataSet dsRequests = (RequestsDataSet)dalbenor.Tools.Tools.FillDataSet(
					strRequests,
					new RequestsDataSet());

				return dsRequests;
			}
			catch (System.Exception ex)
			{
				if (pReqProvider != null)
				{
					header.AddMessage("GetRequestsFromCOM COM:(" + pReqProvider.LastErrorMessage + ")");
				}
				header.AddMessage("GetRequestsFromCOM:(" + ex.Message + ")");
				throw;
			}
		}

		/// <summary>
		/// Builds the request group the user made in the view into a fresh data set and sends it as
		/// XML under the logged user's id; when AddRequestGroup adds no group row, nothing is sent
		/// and the comments box keeps its text.
		/// </summary>
		private void PostNewRequests(ChangeRequests pReqProvider)
		{
			string strXmlToCom = "";
			try
			{	
				RequestsDataSet dsNewRequests = new RequestsDataSet();
				RequestsDataSet.t_tt_request_groupsRow rgRow = mms.RequestsGroupCreator.AddRequestGroup(dsNewRequests);

				if (dsNewRequests.t_tt_request_groups.Count > 0)
				{
					rgRow.reqg_crew_comments_s = edtComments.Text;
					strXmlToCom = dsNewRequests.GetXml();
					pReqProvider.SetXml(
						strXmlToCom,
						CurrentSessionData.LoggedUserId);
					// The box is cleared once the group is sent, so the comment is not resent on
					// the next postback and stays when sending fails.
					edtComments.Text = "";
				}
			}
			catch (System.Exception ex)
			{
				if (pReqProvider != null)
				{
					header.AddMessage("PostNewRequests COM:[" + pReqProvider.LastErrorMessage + "]");
				}
				header.AddMessage("PostNewRequests:[" + ex.Message + "]");
				throw;
			}
		}

		/// <summary>
		/// Makes sure the logged user is selected, adding a row with an empty position when the
		/// user is not in the session list, so their own schedule always becomes an element.
		/// </summary>
		private void SelectOrAddLoggedUser()
		{
			DataRow[] rows = dsEmpList.t_tt_employees.Select("emp_id=" + CurrentSessionData.LoggedUserId);
			if (rows.Length == 0)
			{
				EmployeeListDataSet.t_tt_employeesRow empRow = dsEmpList.t_tt_employees.Newt_tt_employeesRow();
				empRow.emp_id = CurrentSessionData.LoggedUserId;
				empRow.emp_first_name_s = CurrentSessionData.LoggedUserFirstName;
				empRow.emp_last_name_s = CurrentSessionData.LoggedUserLastName;
				empRow.emp_position_s = "";
				empRow.emp_selected_b = true;
				dsEmpList.t_tt_employees.Rows.Add(empRow);
			}
			else
			{
				((EmployeeListDataSet.t_tt_employeesRow)rows[0]).emp_selected_b = true;
			}
		}

		/// <summary>
		/// Each flag is on when either the global or this crew member's configuration sets it, e.g.
		/// global false and crew member true gives true; both tables are read at row 0, so the crew
		/// member's configuration must already be loaded by GetCrewMemberConfigurations.
		/// </summary>
		private void SetTradingRestrictionsForMS(MMSElementEmployee pMMSElEmp)
		{
			MainConfigurationDataSet.t_tt_main_configurationRow mcfgRow = MainConfiguration.GetDataSet.t_tt_main_configuration[0];
			CrewMemberCfgDataSet.t_tt_crew_member_configurationRow cmcRow = CrewmemberConfiguration.GetDataSet(pMMSElEmp.EmpId).t_tt_crew_member_configuration[0];

			pMMSElEmp.SameNumberOfDays = mcfgRow.mcfg_same_number_of_days_b || cmcRow.cmc_same_days_number_b;
			pMMSElEmp.SameCalendarDays = mcfgRow.mcfg_same_calendar_days_b || cmcRow.cmc_same_calendar_days_b;
		}

		private void GetCrewMemberConfigurations()
		{
			// Loads configurations for the selected employees, whose elements are made from them
			// afterwards.
			ArrayList empIdTable = new ArrayList(dsEmpList.t_tt_employees.Count);

			foreach(EmployeeListDataSet.t_tt_employeesRow emp in dsEmpList.t_tt_employees)
			{
				if (emp.emp_selected_b == true)
				{
					empIdTable.Add(emp.emp_id);
				}
			}

			CrewmemberConfiguration.LoadDataSets(empIdTable);
		}

		private void AddMMSElementsEmployees(Dalbenor.Remoting.MasterSchedule pMSProvider)
		{
			// Runs before GetCrewMemberConfigurations so that a logged user added here has their
			// configuration loaded too.
			SelectOrAddLoggedUser();

			GetCrewMemberConfigurations();

			try
			{
				foreach (EmployeeListDataSet.t_tt_employeesRow emp in dsEmpList.t_tt_employees)
				{
					if (emp.emp_selected_b == true)
					{
						string strXML = pMSProvider.GetXML(emp.emp_id,
							Session["BidPeriod"].ToString(),
							emp.emp_id == CurrentSessionData.LoggedUserId);		// include the information about layovers only for the user that logged in

						MSDataSet dsMSXML = new MSDataSet();
						dalbenor.Tools.Tools.FillDataSet(strXML, dsMSXML);

						MMSElementEmployee mmsEmpl = new MMSElementEmployee(dsMSXML,
							emp.emp_id,
							emp.emp_first_name_s,
							emp.emp_last_name_s,
							emp.emp_position_s);

						this.SetTradingRestrictionsForMS(mmsEmpl);

						_mmsElements.Add(mmsEmpl);
					}
				}
			}
			catch (System.Exception ex)
			{
				if (pMSProvider != null)
				{
					header.AddMessage("AddMMSElementsEmployees-COM:[" + pMSProvider.LastErrorMessage + "]");
				}
				header.AddMessage("AddMMSElementsEmployees:[" + ex.Message + "]");
				throw;
			}
		}

		/// <summary>
		/// Adds an element for each selected open-time line found in the cache for the session bid
		/// period; a line with no cached data is skipped without a message.
		/// </summary>
		private void AddMMSElementsOT()
		{
			OpenTimeCache openTimeCache = new OpenTimeCache();

			try
			{
				foreach(OpenTimeListDataSet.t_tt_open_time_listRow	otRow in dsOTList.t_tt_open_time_list)
				{
					if (otRow.ot_selected_b == true)
					{
						MSDataSet otDataSet = openTimeCache.GetOpenTimeDataSet(Session["BidPeriod"].ToString(), otRow.ot_base_s, otRow.ot_equipment_s, otRow.ot_position_s);
						if (otDataSet != null)
						{
							MMSElementOpenTime mmsOT = new MMSElementOpenTime(
								otDataSet,
								otRow.ot_base_s,
								otRow.ot_equipment_s,
								otRow.ot_position_s);
							_mmsElements.Add(mmsOT);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				header.AddMessage("AddMMSElementsOT:" + ex.Message);
				throw;
			}
		}

		/// <summary>
		/// Posts any new group on postback before reading, so a just-sent group is among the
		/// requests merged into the schedules. Open-time requests are read once, with only the
		/// logged user added, and shared by every open-time element.
		/// </summary>
		private void RequestsToMMS()
		{
			ChangeRequests reqProvider = null;
			try
			{
				reqProvider = this.InitRequestsProviderCOM();
				if (this.Page.IsPostBack)
				{
					this.PostNewRequests(reqProvider);
				}
				reqProvider.AddEmployee(CurrentSessionData.LoggedUserId); 			// get all requests of this employee
				RequestsDataSet dsOTReqs = this.GetRequestsFromCOM(reqProvider, true);

				foreach (MMSElement mmsel in _mmsElements)
				{
					// The list is reset for each element so every employee read returns only that
					// employee's requests.
					reqProvider.ClearEmployeeList();

					if (mmsel is MMSElementEmployee)
					{
						int empId = ((MMSElementEmployee)mmsel).EmpId;
						reqProvider.AddEmployee(empId);
						RequestsDataSet dsReqs = this.GetRequestsFromCOM(reqProvider, false);
						MMSRequests2PairingsConverter.UpdatePairings(dsReqs, mmsel.MSDataSet, empId);
					}
					else if (mmsel is MMSElementOpenTime)
					{
						MMSRequests2PairingsConverter.UpdatePairings(
							dsOTReqs,
							mmsel.MSDataSet);
					}
				}
			}
			catch (System.Exception ex)
			{
				if (reqProvider != null)
				{
					header.AddMessage("RequestsToMMS-COM:[" + reqProvider.LastErrorMessage + "]");
				}
				header.AddMessage("RequestsToMMS:[" + ex.Message + "]");
				throw;
			}
		}

		/// <summary>
		/// Builds a schedule element over an empty MSDataSet and adds it straight to the control,
		/// so it takes no part in the date range or the request merge.
		/// </summary>
		private void AddMasterScheduleForOTDROPs()
		{
			string strXML = "<?xml version=\"1.0\" standalone=\"yes\"?><MSDataSet xmlns=\"http://tempuri.org/MSDataSet.xsd\"></MSDataSet>";

			MSDataSet dsMSXML = new MSDataSet();
			dalbenor.Tools.Tools.FillDataSet(strXML, dsMSXML);
			MMSElementOTForDROPs mmsOTforDROPs = new MMSElementOTForDROPs(dsMSXML);

			mms.Add(mmsOTforDROPs);
		}

		private void AddMasterSchedulesFromElementsArray()
		{
			try
			{
				foreach (MMSElement el in _mmsElements)
				{
					mms.Add(el);
				}
			}
			catch (System.Exception ex)
			{
				header.AddMessage("AddMasterSchedules:" + ex.Message);
				throw;
			}
		}

		/// <summary>
		/// Copies the four container-wide trading rules from row 0 of the main configuration.
		/// </summary>
		private void SetTradingRestrictionsForMMS()
		{
			MainConfigurationDataSet.t_tt_main_configurationRow mcfgRow = MainConfiguration.GetDataSet.t_tt_main_configuration[0];
			mms.MMSContainer.SameBidPeriod = mcfgRow.mcfg_same_bid_period_b;
			mms.MMSContainer.ReserveDaysTradingDiasabled = mcfgRow.mcfg_reserve_days_b;
			mms.MMSContainer.Only2WayTrades = mcfgRow.mcfg_only_2_way_trades_b;
			mms.MMSContainer.PriorToReport = mcfgRow.mcfg_prior_to_report_i;
		}

		/// <summary>
		/// IniPath is set before Initialize; the provider is returned to Page_Load, which passes it
		/// on for every employee lookup.
		/// </summary>
		private Dalbenor.Remoting.MasterSchedule CreateMSProviderCOM()
		{
			Dalbenor.Remoting.MasterSchedule msProvider = null;
			try
			{
				msProvider = new Dalbenor.Remoting.MasterSchedule();
				msProvider.IniPath = System.Configuration.ConfigurationManager.AppSettings["strINIPath"];
				msProvider.Initialize();
				return msProvider;
			}
			catch (Exception ex)
			{
				if (msProvider != null)
				{
					header.AddMessage("CreateMSProviderCOM:" + msProvider.LastErrorMessage);
				}
				header.AddMessage("CreateMSProviderCOM:" + ex.Message);
				throw;
			}
		}

		/// <summary>
		/// Returns the earliest start (pbMax false) or latest end (pbMax true) over time pieces,
		/// activities other than types 1, 2 and 3, and days, using a MIN or MAX aggregate inside
		/// each Select filter; DateTime(0) means nothing was found. For example, with pbMax true,
		/// pieces ending at day 10 18:00, activities ending at day 11 06:00 and days up to day 11
		/// give day 11 06:00, since a day date at midnight is not later.
		/// </summary>
		private DateTime FindMinMaxDate(
			MSDataSet pdsMS,
			bool pbMax)
		{
			try
			{
				DateTime dtRes = new DateTime(0);
				string strFindTxt = pbMax ? "MAX" : "MIN";
				if (pdsMS.t_tt_time_pieces.Count > 0)
				{
					string strTimeField = "tp_" + (pbMax ? "end" : "start") + "_time_d";
					MSDataSet.t_tt_time_piecesRow[] rrs = (MSDataSet.t_tt_time_piecesRow[])pdsMS.t_tt_time_pieces.Select(strTimeField + " = " + strFindTxt + "(" + strTimeField + ")");
					if (((dtRes.Ticks == 0)) || (pbMax && rrs[0].tp_end_time_d > dtRes) || (!pbMax && rrs[0].tp_start_time_d < dtRes))
					{
						dtRes = pbMax ? rrs[0].tp_end_time_d : rrs[0].tp_start_time_d;
					}
				}

				if (pdsMS.t_tt_activities.Count > 0)
				{
					string strTimeField = "act_" + (pbMax ? "end" : "start") + "_d";
					string strFindStr = strTimeField + " = " + strFindTxt + "(" + strTimeField + ") AND act_type_i NOT IN (1,2,3)";
					MSDataSet.t_tt_activitiesRow[] rrs = (MSDataSet.t_tt_activitiesRow[])pdsMS.t_tt_activities.Select(strFindStr);
					if (rrs.Length > 0)
					{
						if (((dtRes.Ticks == 0)) || (pbMax && rrs[0].act_end_d > dtRes) || (!pbMax && rrs[0].act_start_d < dtRes))
						{
							dtRes = pbMax ? rrs[0].act_end_d : rrs[0].act_start_d;
						}
					}
				}

				if (pdsMS.Days.Count > 0)
				{
					MSDataSet.DaysRow[] rrs = (MSDataSet.DaysRow[])pdsMS.Days.Select("day_date_d = " + strFindTxt + "(day_date_d)");
					if (((dtRes.Ticks == 0)) || (pbMax && rrs[0].day_date_d > dtRes) || (!pbMax && rrs[0].day_date_d < dtRes))
					{
						dtRes = rrs[0].day_date_d;
					}
				}
				return dtRes;
			}
			catch (Exception ex)
			{
				header.AddMessage("FindMinMaxDate:" + ex.Message);
				throw;
			}

		}

		/// <summary>
		/// Sets the view's range from the earliest start and latest end across all elements,
		/// skipping any element whose search returned DateTime(0), and drops the time of day from
		/// both ends; if no element has any times, both ends fall to the date of DateTime.MinValue.
		/// </summary>
		private void SetMMSBidPeriod()
		{
			try
			{
				DateTime dtMinDate = new DateTime(0);
				DateTime dtMaxDate = new DateTime(0);				
				DateTime dtMinDateTemp = new DateTime(0);
				DateTime dtMaxDateTemp = new DateTime(0);
				// find date limits			
				foreach (MMSElement el in _mmsElements)
				{
					dtMinDateTemp = FindMinMaxDate(el.MSDataSet, false);
					if (dtMinDateTemp.Ticks > 0)
					{
						if ((dtMinDate.Ticks == 0) || (dtMinDateTemp < dtMinDate))
						{
							dtMinDate = dtMinDateTemp;
						}
					}

					dtMaxDateTemp = FindMinMaxDate(el.MSDataSet, true);
					if (dtMaxDateTemp.Ticks > 0)
					{
						if ((dtMinDate.Ticks == 0) || (dtMaxDateTemp > dtMaxDate))
						{
							dtMaxDate = dtMaxDateTemp;
						}
					}
				}
				mms.BidPeriod.Code = Session["BidPeriod"].ToString();
				mms.DatesRange.StartAsDate = new DateTime(dtMinDate.Year, dtMinDate.Month, dtMinDate.Day);
				mms.DatesRange.EndAsDate = new DateTime(dtMaxDate.Year, dtMaxDate.Month, dtMaxDate.Day);
			}
			catch (Exception ex)
			{
				header.AddMessage("SetMMSBidPeriod:" + ex.Message);
				throw;
			}
		}
		#endregion	---------------------------
		/// <summary>
		/// The script and the disabled state are added at render time, after Page_Load has filled
		/// mms, so RequestsGroupCreator is asked for its script only once the elements are in
		/// place.
		/// </summary>
		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			btnSaveRequestsGroup.Attributes.Add("onclick", mms.RequestsGroupCreator.GetSaveRequestGroupJSCode());
			btnSaveRequestsGroup.Attributes.Add("disabled", "true");
			base.Render(writer);
		}

		#region Web Form Designer generated code
		override protected void OnInit(System.EventArgs e)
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
			this.dsEmpList = new dalbenor.TripTrade.EmployeeListDataSet();
			this.dsOTList = new dalbenor.TripTrade.OpenTimeListDataSet();
			((System.ComponentModel.ISupportInitialize)(this.dsEmpList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dsOTList)).BeginInit();
			// 
			// dsEmpList
			// 
			this.dsEmpList.DataSetName = "dsMMS";
			this.dsEmpList.Locale = new System.Globalization.CultureInfo("en-US");
			// 
			// dsOTList
			// 
			this.dsOTList.DataSetName = "dsOTList";
			this.dsOTList.Locale = new System.Globalization.CultureInfo("en-US");
			((System.ComponentModel.ISupportInitialize)(this.dsEmpList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dsOTList)).EndInit();

		}
		#endregion
	}
}
