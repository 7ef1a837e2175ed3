/*
 * Lets cabin crew view their pairings for a bid period and set a per-flight flag (fli_lead_b) on
 * each leg, then send the edits back through the remote FlightAttendantLod object. On first load
 * the period list is filled, the selected period's XML is loaded into a typed dataset, and
 * AcceptChanges marks it as the baseline. The dataset lives in Session between requests:
 * SaveViewState stores it late in each request, and Page_Load restores it on postback and copies
 * the checkbox states into its rows before any button or grid event runs. Submit sends only the
 * changed rows and reloads; Cancel rejects the changes.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Web.UI.WebControls;

using dalbenor.Tools;
using Dalbenor.Remoting;
using dalbenor.Controls.Menu;

namespace dalbenor
{
    /// <summary>
    /// Summary description for FlightAttendantLOD.
    /// </summary>
    public class FlightAttendantLOD : System.Web.UI.Page
    {
        /// <summary>
        /// Holds t_pairings, t_flights and t_config for the selected period; it is replaced on
        /// every load and carried across postbacks only under the Session key
        /// "dsFlightAttendantLOD".
        /// </summary>
        protected FlightAttendantLODDataSet dsFlightAttendantLOD;
        /// <summary>
        /// View over t_flights, sorted by leg number and narrowed to one pairing by
        /// RefreshFlightsDataView.
        /// </summary>
        protected System.Data.DataView dtvFlights;

        protected dalbenor.Controls.Header header;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected dalbenor.Controls.Menu.HorizontalMenu mnuHorizontal;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Label lblPeriod;
        protected dalbenor.Controls.DropDownList.DropDownList lstBidPeriods;
        protected System.Web.UI.WebControls.Label lblPairings;
        protected System.Web.UI.WebControls.Label lblFlights;
        protected dalbenor.Controls.DataGrid.DataGrid dgPairings;
        protected dalbenor.Controls.DataGrid.DataGrid dgFlights;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected dalbenor.Controls.Footer Footer1;
 

        protected void Page_Load(object sender, System.EventArgs e)
		{
            Tools.Tools.CheckIfUserSignedIn();
            // Security types 'P' and 'B' are sent to Message.aspx with a session message before
            // any data is loaded.
            if (CurrentSessionData.LoggedUserSecurityType == 'P' || CurrentSessionData.LoggedUserSecurityType == 'B')
            {
                Session["Message"] = "Function only valid for cabin crew";
                Response.Redirect("Message.aspx");
            }

            if (!IsPostBack)
            {
                RefreshFromDatabase();
            }
            else
            {
                // Without this the field would keep the empty dataset created in
                // InitializeComponent instead of the rows edited in earlier requests.
                dsFlightAttendantLOD = (FlightAttendantLODDataSet)Session["dsFlightAttendantLOD"];
                // Runs in Page_Load so later click and selection handlers see the edited rows; it
                // is skipped when either grid is empty.
                if (dgPairings.Items.Count > 0 && dgFlights.Items.Count > 0) { UpdateDataSetFromGUI(); }
            }
            SetHeaderMenu();
        }

        /// <summary>
        /// Takes the first "appcaption" query-string value, HTML-encoded, and uses an empty caption
        /// when it is absent.
        /// </summary>
        private void SetHeaderMenu()
        {
            var caption = "";
            var queryStringCollection = Request.QueryString;
            if (queryStringCollection.Count > 0)
            {
                var queryKeyValueArray = queryStringCollection.GetValues("appcaption");
                if (queryKeyValueArray != null && queryKeyValueArray.Length > 0)
                {
                    caption = queryKeyValueArray[0];
                }
            } 
            mnuHorizontal.Caption = Server.HtmlEncode(caption);
        }

        /// <summary>
        /// Used as a late hook: every event handler has already changed the dataset by now, so the
        /// final state is stored in Session, while view state itself is returned unchanged.
        /// </summary>
        protected override Object SaveViewState()
        {
            Session["dsFlightAttendantLOD"] = dsFlightAttendantLOD;
            return base.SaveViewState();
        }

        private void RefreshFromDatabase()
        {
            FillPeriods();
            RefreshPairingsAndFlightsForCurrentPeriod();
        }

        /// <summary>
        /// Maps each flight grid item back to its row through item.DataSetIndex, relying on the
        /// grid listing the selected pairing's flights in the same leg order that
        /// getFlightsOfPairing returns; for example, the third item (DataSetIndex 2) updates the
        /// third leg row. The flag is written only when it differs from the checkbox. Errors go to
        /// the header instead of being thrown.
        /// </summary>
        private void UpdateDataSetFromGUI()
        {
            try
            {
                System.Data.DataRow[] viewMatchingRows = getFlightsOfPairing(dsFlightAttendantLOD.t_pairings[dgPairings.SelectedItem.DataSetIndex].prg_id);
                foreach (DataGridItem item in dgFlights.Items)
                {
                    Boolean lod = ((CheckBox)item.FindControl("chkLODForFlight")).Checked;
                    FlightAttendantLODDataSet.t_flightsRow flightInDataSet = (FlightAttendantLODDataSet.t_flightsRow)viewMatchingRows[item.DataSetIndex];
                    if (lod != flightInDataSet.fli_lead_b)
                    {
                        flightInDataSet.fli_lead_b = lod;
                    }
                }
            }
            catch (Exception err)
            { header.AddMessage("UpdateDataSetFromGUI:[" + err.Message + "]"); }
        }

        /// <summary>
        /// Sends only added, modified or deleted rows as XML with the user id. It returns true on
        /// success; on failure it reports the exception and the remote LastErrorMessage and returns
        /// false. GetChanges returns null when nothing changed, which is why btnSubmit_Click checks
        /// for that first.
        /// </summary>
        private bool SaveChanges()
        {
            Dalbenor.Remoting.FlightAttendantLod comFlightAttendantLod = null;
            try
            {
                comFlightAttendantLod = new Dalbenor.Remoting.FlightAttendantLod();
                comFlightAttendantLod.INIPath = ConfigurationManager.AppSettings["strINIPath"];
                comFlightAttendantLod.SetXML(dsFlightAttendantLOD.GetChanges().GetXml(), CurrentSessionData.LoggedUserId);
                return true;
            }
            catch (Exception err)
            {
                header.AddMessage(err.Message);
                if (comFlightAttendantLod != null) { header.AddMessage("SaveChanges COM:(" + comFlightAttendantLod.LastErrorMessage + ")"); }
                return false;
            }
        }

        /// <summary>
        /// On failure the field keeps the previous dataset and the messages appear in the header.
        /// </summary>
        private void FillDataSetFromCOM(string strCurrentPeriod)
        {
            Dalbenor.Remoting.FlightAttendantLod comFlightAttendantLod = null;
            try
            {
                comFlightAttendantLod = new Dalbenor.Remoting.FlightAttendantLod();
                comFlightAttendantLod.INIPath = ConfigurationManager.AppSettings["strINIPath"];
                var xml = comFlightAttendantLod.GetXML(CurrentSessionData.LoggedUserId, strCurrentPeriod);
                dsFlightAttendantLOD = (FlightAttendantLODDataSet)Tools.Tools.FillDataSet(xml, new FlightAttendantLODDataSet());
            }
            catch (Exception err)
            {
                header.AddMessage("FillDataSetFromCOM:[" + err.Message + "]");
                if( comFlightAttendantLod != null) { header.AddMessage(comFlightAttendantLod.LastErrorMessage); }
            }
        }

        /// <summary>
        /// The argument is a row index into t_pairings, not a prg_id; if row 0 has prg_id 57, the
        /// filter becomes "fli_prg_id = 57".
        /// </summary>
        private void RefreshFlightsDataView(int iClickedPairingIndex)
        {
            dtvFlights.Table = dsFlightAttendantLOD.t_flights;
            dtvFlights.Sort = "fli_leg_nr_i";
            
            // With no pairings no filter is set, so the view keeps whatever filter it already had.
            if (dsFlightAttendantLOD.t_pairings.Count > 0)
            {
                dtvFlights.RowFilter = "fli_prg_id = " + dsFlightAttendantLOD.t_pairings[iClickedPairingIndex].prg_id;
            }
        }

        /// <summary>
        /// Only the current period code and id are used; the first and last operational dates are
        /// discarded.
        /// </summary>
        private void FillPeriods()
        {
            Validate tool = new Validate();

            String firstOperationalDate = "";
            String currentPeriodCode = "";
            String lastOperationalDate = "";
            Int32 currentPeriodId = 0;

            tool.getAllPeriodInfo(ref firstOperationalDate, ref currentPeriodCode, ref currentPeriodId, ref lastOperationalDate);

            # region Load Period DropDownList
            lstBidPeriods.SetItemsByText(currentPeriodCode, currentPeriodId);
            #endregion
        }
		
        /// <summary>
        /// Always reselects the first pairing. Flights are editable unless the first t_config row
        /// is locked, and whether any pairings exist decides if the grids and buttons or only
        /// lblMessage are shown.
        /// </summary>
        private void RefreshGUI()
        {
            try
            {
                dgPairings.SelectedIndex = 0;
                dgPairings.DataBind();

                RefreshFlightsDataView(0);
                dgFlights.DataBind();

                lstBidPeriods.DataBind();

                if (dgPairings.Items.Count > 0)
                {
                    bool isConfigLocked = dsFlightAttendantLOD.t_config.Rows.Count > 0
                        && ((FlightAttendantLODDataSet.t_configRow)dsFlightAttendantLOD.t_config.Rows[0]).config_locked_b;
                    dgFlights.Enabled = !isConfigLocked;
                    
                    dgPairings.Visible = true;
                    dgFlights.Visible = true;
                    lblPairings.Visible = true;
                    btnSubmit.Visible = true;
                    btnCancel.Visible = true;
                    lblPeriod.Visible = true;
                    lblFlights.Visible = true;
                    lblMessage.Visible = false;
                }
                else
                {
                    dgPairings.Visible = false;
                    dgFlights.Visible = false;
                    lblPairings.Visible = false;
                    btnSubmit.Visible = false;
                    btnCancel.Visible = false;
                    lblPeriod.Visible = false;
                    lblFlights.Visible = false;
                    lblMessage.Visible = true;
                }
            }
            catch (Exception err)
            { header.AddMessage("RefreshGUI:[" + err.Message + "]"); }
        }

        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // A failed save keeps the edits on screen, with the error in the header.
            if (dsFlightAttendantLOD.GetChanges() != null && SaveChanges())
            {
                // Clearing and reloading makes the screen show the stored state rather than the
                // local edits.
                dsFlightAttendantLOD.Clear();
                RefreshPairingsAndFlightsForCurrentPeriod();
            }
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Restores the values as of the last AcceptChanges, which happens right after loading
            // a period.
            dsFlightAttendantLOD.RejectChanges();
            RefreshGUI();
        }

        protected void dgPairings_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Edits to the pairing shown before were already copied into rows in Page_Load, while
            // the old selection was still in effect.
            RefreshFlightsDataView(dgPairings.SelectedItem.DataSetIndex);
            dgFlights.DataBind();
        }

    	/// <summary>
    	/// "LODForAllFlights" sets the flag on every flight of the selected pairing where
    	/// fli_can_be_lead_b is true. It never clears a flag, and other command names are ignored.
    	/// </summary>
    	private void dgFlights_ItemCommand(object source, DataGridCommandEventArgs e)
    	{
            switch (e.CommandName) 
            {
                case "LODForAllFlights":
                    if (dgPairings.Items.Count > 0)
                    {
                        RefreshFlightsDataView(dgPairings.SelectedItem.DataSetIndex);
                        System.Data.DataRow[] viewMatchingRows = getFlightsOfPairing(dsFlightAttendantLOD.t_pairings[dgPairings.SelectedItem.DataSetIndex].prg_id);
                        foreach (System.Data.DataRow flightInDataView in viewMatchingRows)
                        {
                            FlightAttendantLODDataSet.t_flightsRow flightInDataSet = (FlightAttendantLODDataSet.t_flightsRow)flightInDataView;
                            if (flightInDataSet.fli_can_be_lead_b == true && flightInDataSet.fli_lead_b == false)
                            { flightInDataSet.fli_lead_b = true; }
                        }
                        dgFlights.DataBind();
                    }
                    break;
            }
    	}
                    
        /// <summary>
        /// Rows come back in ascending leg order, matching the dtvFlights sort, which
        /// UpdateDataSetFromGUI depends on.
        /// </summary>
        private System.Data.DataRow[] getFlightsOfPairing(int prg_id)
        {
            string filter = "fli_prg_id = " + prg_id;
            string sort = "fli_leg_nr_i ASC";
            System.Data.DataRow[] viewMatchingRows = dsFlightAttendantLOD.t_flights.Select(filter, sort);

            return viewMatchingRows;
        }

        protected void lstBidPeriods_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            RefreshPairingsAndFlightsForCurrentPeriod();
        }

        private void RefreshPairingsAndFlightsForCurrentPeriod()
        {
            // The period is taken from the dropdown's selected item text.
            string strCurrentPeriod = lstBidPeriods.SelectedItem.ToString();
            FillDataSetFromCOM(strCurrentPeriod);
            dgPairings.SelectedIndex = 0;
            RefreshFlightsDataView(0);
            // Marks every loaded row Unchanged, so GetChanges later holds only the user's edits.
            dsFlightAttendantLOD.AcceptChanges();
            RefreshGUI();
        }

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the dataset, the view and the ItemCommand
		/// handler exist before Page_Load.
		/// </summary>
		protected override void OnInit(EventArgs e)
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
            this.dsFlightAttendantLOD = new FlightAttendantLODDataSet();
            this.dtvFlights = new System.Data.DataView();
            ((System.ComponentModel.ISupportInitialize)(this.dsFlightAttendantLOD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvFlights)).BeginInit();
            this.dgFlights.ItemCommand += new DataGridCommandEventHandler(this.dgFlights_ItemCommand);
            // 
            // dsFlightAttendantLOD
            // 
            this.dsFlightAttendantLOD.DataSetName = "FlightAttendantLODDataSet";
            this.dsFlightAttendantLOD.Locale = new System.Globalization.CultureInfo("en-US");
            // 
            // dtvFlights
            // 
            this.dtvFlights.Sort = "fli_leg_nr_i";
            this.dtvFlights.Table = this.dsFlightAttendantLOD.t_flights;
            ((System.ComponentModel.ISupportInitialize)(this.dsFlightAttendantLOD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvFlights)).EndInit();

		}
		#endregion
    }
}
