/*
 * Lets the user pick bases, equipments, positions and companies in four check box lists, then
 * shows the matching employees in a grid with a selection check box on each row. The lists are
 * filled on the first request, and on each load the employee dataset is restored from session. At
 * PreRender the employee list for BidPeriod is read through EmployeeListCache, filtered by a
 * DataView whose row filter is built from the lists, stored back in session and bound to the grid.
 * GetSelectedEmployeesList copies the grid check boxes into the dataset, and SaveValuesToSession
 * and LoadValuesFromSession keep the list texts under keys made of UniqueID plus the list ID.
 */
namespace dalbenor.TripTrade
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using dalbenor.Controls.CheckBoxList;
    using dalbenor.TripTrade.Tools;

    /// <summary>
    ///		Creates a list of employess that is of interest for the trading session
    /// </summary>
    public class TradeParametersEmployees : System.Web.UI.UserControl
    {
        /// <summary>
        /// Created in InitializeComponent with DataSetName "EmployeeListDataSet", which is also its
        /// session key; it is later replaced by the session copy or the cached dataset, and can be
        /// null after _refreshEmployes or ClearEmployeeList.
        /// </summary>
        protected EmployeeListDataSet dsMMS;
        /// <summary>
        /// View over dsMMS.t_tt_employees that the grid binds to; _refreshEmployes resets its
        /// table, row filter and sort on each PreRender.
        /// </summary>
        protected System.Data.DataView dtvMMS;
        protected System.Web.UI.WebControls.Label lbMessage;
        protected dalbenor.Controls.CheckBoxList.CheckBoxList lstBases;
        protected dalbenor.Controls.CheckBoxList.CheckBoxList lstEquipments;
        protected dalbenor.Controls.CheckBoxList.CheckBoxList lstPositions;
        protected dalbenor.Controls.CheckBoxList.CheckBoxList lstCompanies;
        protected System.Web.UI.WebControls.Button btnGetEmployees;
        protected System.Web.UI.WebControls.DataGrid dgEmployees;

        /* .............................   PROPERTIES   ................................. */

        /// <summary>
        /// Javascript objects used in this control
        /// </summary>
        public string JSObjectsDeclaration
        {
            get
            {
                // Each list's script declaration goes on its own line so the page can emit all
                // four at once.
                return lstBases.JSObjectDeclaration + "\n" +
                    lstEquipments.JSObjectDeclaration + "\n" +
                    lstPositions.JSObjectDeclaration + "\n" +
                    lstCompanies.JSObjectDeclaration;
            }
        }


        /// <summary>
        /// Default employee's allocation
        /// </summary>
        public string BidPeriod { get; set; }


        /// <summary>
        /// Control is enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Reads only the button, so it matches the lists only when all of them were set
                // through this setter; SetDafaultParameters can enable the lists differently.
                return btnGetEmployees.Enabled;
            }
            set
            {
                btnGetEmployees.Enabled = value;
                lstBases.Enabled = value;
                lstEquipments.Enabled = value;
                lstPositions.Enabled = value;
                lstCompanies.Enabled = value;
            }
        }



        /* ............................  EVENT HANDLERS  ............................... */

        protected void TradeParametersEmployees_Load(object sender, System.EventArgs e)
        {
            // The lists are filled only on the first request and are not refilled on postbacks.
            if (!Page.IsPostBack)
            {
                LoadParameterLists();
            }

            // Get the datasets
            FillEmployeesDataSetFromCache();
        }

        /// <summary>
        /// PreRender runs after the postback event handlers, so the filter uses the list choices as
        /// they stand after any click.
        /// </summary>
        protected void TradeParametersEmployees_PreRender(object sender, System.EventArgs e)
        {
            // Get pubs datasets
            _refreshEmployes();

            // Save dsMMS to session; the cache gives null when it has no list for the bid period
            if (dsMMS != null)
            {
                // Stored under the same key that FillEmployeesDataSetFromCache reads at the next
                // Load.
                Session[dsMMS.DataSetName] = dsMMS;
            }

            dgEmployees.DataBind();
        }



        /* .................................  METHODS  ................................. */



        /// <summary>
        /// Fill the check box Lists from the contents of a vwCCRewEmployees record
        /// </summary>
        private void LoadParameterLists()
        {
            // place records the step reached, so the messages added on failure show which list
            // could not be filled.
            string place = "none";
            char cookieSecType = 'x';
            try
            {
                place = "INIT";
                dalbenor.Tools.Validate val = new dalbenor.Tools.Validate();

                place = "BAS";
                lstBases.SetItemsByText(val.AllBasesListStr, 3);
                lstBases.Filter.Items.Add(new CheckBoxListFilterItem("ALL", "$ALL$"));

                place = "EQ";
                lstEquipments.SetItemsByText(val.AllEqpListStr, 3);
                lstEquipments.Filter.Items.Add(new CheckBoxListFilterItem("ALL", "$ALL$"));

                place = "POS";
                // For 'B' and 'P' the pilot list is used; for any other security type no position
                // items are set before the ALL filter is added.
                switch (dalbenor.Tools.CurrentSessionData.LoggedUserSecurityType)
                {
                    case 'C':
                        lstPositions.SetItemsByText(val.AllCabinListStr, 2);
                        break;
                    case 'B':
                        lstPositions.SetItemsByText(val.AllPilotsListStr, 2);
                        break;
                    case 'P':
                        lstPositions.SetItemsByText(val.AllPilotsListStr, 2);
                        break;
                }
                lstPositions.Filter.Items.Add(new CheckBoxListFilterItem("ALL", "$ALL$"));

                place = "COM";
                lstCompanies.SetItemsByText(val.AllCompanyCodesListStr, 3);
                lstCompanies.Filter.Items.Add(new CheckBoxListFilterItem("ALL", "$ALL$"));

                place = "end";
            }
            catch (Exception ee)
            {
                AddMessage("cookie sec.type:" + cookieSecType);
                AddMessage("place in code:" + place);
                AddMessage("initCheckBoxLists:" + ee.Message);
                // Rethrows the original exception with its stack trace once the label has recorded
                // the step.
                throw;
            }
        }


        /// <summary>
        /// Set default parameters for employees 
        /// </summary>
        /// <param name="pdrowMCfg">main configuration</param>
        /// <param name="pdrowEmpInfo">employee data </param>
        public void SetDafaultParameters(MainConfigurationDataSet.t_tt_main_configurationRow pdrowMCfg,
            EmployeeInfosDataSet.t_tt_employeesRow pdrowEmpInfo)
        {
            // Each list is locked when the configuration asks for the same value as the employee,
            // and it is given the employee's own value; removing the saved entry stops
            // LoadValuesFromSession from putting back an older choice.
            lstBases.Enabled = !pdrowMCfg.mcfg_same_base_b;
            lstBases.Text = pdrowEmpInfo.emp_base_s;
            Session.Remove(this.UniqueID + lstBases.ID);

            lstEquipments.Enabled = !pdrowMCfg.mcfg_same_equipment_b;
            lstEquipments.Text = pdrowEmpInfo.emp_equipment_s;
            Session.Remove(this.UniqueID + lstEquipments.ID);

            lstPositions.Enabled = !pdrowMCfg.mcfg_same_position_b;
            lstPositions.Text = pdrowEmpInfo.emp_position_s;
            Session.Remove(this.UniqueID + lstPositions.ID);

            // Companies stay enabled and are reset to the "$ALL$" filter instead of the employee's
            // company.
            lstCompanies.Filter.Items.ActiveFilter = "$ALL$";
            Session.Remove(this.UniqueID + lstCompanies.ID);

        }

        /// <summary>
        /// Converts a rows collection to a SQL filter string   
        /// </summary>
        /// <param name="sColumnName">Name of SQL column that the filter applies to</param>
        /// <param name="rows">the collection of filter rows</param>
        /// <param name="bAddAnd">Indicates wether the string shall end with "and."</param>
        /// <returns>The "in" filter clause </returns>
        private string getInClause(string sColumnName, DataRowCollection rows, bool bAddAnd)
        {
            string sResult = "";
            // Example: column "emp_base_s", rows "A1" and "B2", bAddAnd true gives "emp_base_s
            // IN('A1','B2') AND "; no rows gives "". Each row's first column is cast to string and
            // quoted as it stands.
            if (rows.Count > 0)
            {
                sResult = sColumnName + " IN(";
                foreach (DataRow row in rows)
                {
                    sResult = sResult + "'" + (string)row[0] + "',";
                }
                // Drops the comma left after the last value.
                sResult = sResult.Substring(0, sResult.Length - 1);
                sResult = sResult + ")";
                if (sResult != "")
                {
                    if (bAddAnd)
                    {
                        sResult = sResult + " AND ";
                    }
                }
            }
            return sResult;
        }

        /// <summary>
        /// Returns the SQL filter for the employees selection dataset
        /// </summary>
        /// <returns>The filter string</returns>
        private string EmpSelectionFilter()
        {
            // One selection row is added for BidPeriod, and SetDataFromLists fills the Bases,
            // Positions, Equipments and Companies tables from the four lists.
            EmployeesSelection eSel = new EmployeesSelection();
            eSel.EmployeesSelection.AddEmployeesSelectionRow(BidPeriod);
            eSel.SetDataFromLists(lstBases, lstPositions, lstEquipments, lstCompanies, false);

            string sFilter = "";
            // A list whose Text is "ALL" adds no clause. A list with no rows also adds nothing,
            // because getInClause returns "" for it.
            if (lstBases.Text != "ALL")
            {
                sFilter += getInClause("emp_base_s", eSel.Bases.Rows, true);
            }
            if (lstPositions.Text != "ALL")
            {
                sFilter += getInClause("emp_position_s", eSel.Positions.Rows, true);
            }
            if (lstEquipments.Text != "ALL")
            {
                sFilter += getInClause("emp_equipment_s", eSel.Equipments.Rows, true);
            }
            if (lstCompanies.Text != "ALL")
            {
                sFilter += getInClause("emp_company_s", eSel.Companies.Rows, true);
            }
            // Added in every case and with no leading AND, so it must come last and close the "
            // AND " left by earlier clauses. Example: bases A1 and B2 only gives "emp_base_s
            // IN('A1','B2') AND  emp_not_in_trade_b <> 'true'".
            sFilter += " emp_not_in_trade_b <> 'true'";

            if (MainConfiguration.GetDataSet.t_tt_main_configuration[0].mcfg_same_pay_type_b)
            {
                // When the logged user is not in dsMMS, no pay type term is added.
                EmployeeListDataSet.t_tt_employeesRow dr = dsMMS.t_tt_employees.FindByemp_id(dalbenor.Tools.CurrentSessionData.LoggedUserId);
                if(dr != null)
                    sFilter = sFilter + " AND emp_pay_type_s = '" + dr.emp_pay_type_s + "'";
            }
            return sFilter;
        }


        /// <summary>
        /// Adds the employeer selection data to the session state
        /// </summary>
        public void FillEmployeesDataSetFromCache()
        {
            // dsMMS must not be null here because its name is the key; at Load it is the dataset
            // made in InitializeComponent.
            if (Session[dsMMS.DataSetName] != null)
            {
                dsMMS = (EmployeeListDataSet)Session[dsMMS.DataSetName];
            }
        }


        /// <summary>
        /// Save choosen values in session
        /// </summary>
        public void SaveValuesToSession()
        {
            // Keys include UniqueID, so two instances of this control keep separate values.
            Session[this.UniqueID + lstBases.ID] = lstBases.Text;
            Session[this.UniqueID + lstEquipments.ID] = lstEquipments.Text;
            Session[this.UniqueID + lstPositions.ID] = lstPositions.Text;
            Session[this.UniqueID + lstCompanies.ID] = lstCompanies.Text;

        }

        /// <summary>
        /// Load values from session 
        /// </summary>
        public void LoadValuesFromSession()
        {
            // Each list is set only when a value was saved, so a missing key leaves its current
            // text.
            if (Session[this.UniqueID + lstBases.ID] != null) lstBases.Text =
                (string)Session[this.UniqueID + lstBases.ID];
            if (Session[this.UniqueID + lstEquipments.ID] != null) lstEquipments.Text =
                (string)Session[this.UniqueID + lstEquipments.ID];
            if (Session[this.UniqueID + lstPositions.ID] != null) lstPositions.Text =
                (string)Session[this.UniqueID + lstPositions.ID];
            if (Session[this.UniqueID + lstCompanies.ID] != null) lstCompanies.Text =
                (string)Session[this.UniqueID + lstCompanies.ID];
        }

        /// <summary>
        /// Indicate if parameters are saved 
        /// </summary>
        /// <returns>values saved or not</returns>
        public bool ValuesSavedToSession()
        {
            // The bases key stands for all four because they are saved together and removed
            // together.
            return (Session[this.UniqueID + lstBases.ID] != null);
        }



        /// <summary>
        /// Make the row IsSelected in dsMMS conform with selections 
        /// in grid
        /// </summary>
        private void RefreshSelectedInDataSet()
        {
            // First clear all rows in dataset
            foreach (EmployeeListDataSet.t_tt_employeesRow row in dsMMS.t_tt_employees)
            {
                // Clearing first leaves employees that are not shown in the grid unselected.
                row.emp_selected_b = false;
            }

            int empId;
            TableCell cell;
            foreach (DataGridItem item in dgEmployees.Items)
            {
                // Column 3 is expected to hold the employee id. A row whose text does not parse,
                // or whose id has no row in dsMMS, throws and is skipped by the catch.
                cell = item.Cells[3];
                try
                {
                    empId = int.Parse(cell.Text);
                    dsMMS.t_tt_employees.FindByemp_id(empId).emp_selected_b = ((CheckBox)item.FindControl("chkEmpSelected")).Checked;
                }
                catch (Exception)
                {
                    // Ignore the row if employee number is missing or not numnerics (subtotal rows)
                }
            }
        }

        /// <summary>
        /// Get dslist of the employees that should appear in trade 
        /// </summary>
        /// <returns>dslist of the selected employees </returns>
        public EmployeeListDataSet GetSelectedEmployeesList()
        {
            try
            {
                // dsMMS is null after ClearEmployeeList or a cache miss. An empty dataset is then
                // used, so no grid row finds a match and nothing is selected.
                if (dsMMS == null)
                    dsMMS = new EmployeeListDataSet();

                RefreshSelectedInDataSet();
                return dsMMS;
            }
            catch (Exception ee)
            {
                AddMessage("btnShowMMS_Click:" + ee.Message);
                throw;
            }
        }



        /// <summary>
        ///  Message to display 
        /// </summary>
        /// <param name="psMessage">message to add </param>
        private void AddMessage(string psMessage)
        {
            // Messages are joined with a <br> so each one shows on its own line.
            if (lbMessage.Text != "")
            {
                lbMessage.Text += "<br>";
            }
            lbMessage.Text += psMessage;
        }

        /// <summary>
        /// Get the current datasets  and refresh
        /// </summary>
        private void _refreshEmployes()
        {
            EmployeeListCache empCache = new EmployeeListCache();
            // Replaces the session copy restored at Load with the cached dataset for BidPeriod. On
            // a null result the view and the grid's DataSource are left as they were.
            dsMMS = empCache.GetEmployeeListDataSet(BidPeriod);

            if (dsMMS != null)
            {
                if (dtvMMS != null)
                {
                    if (dgEmployees != null)
                    {
                        // The table is set before RowFilter because the filter names that table's
                        // columns.
                        dtvMMS.Table = dsMMS.t_tt_employees;
                        dtvMMS.RowFilter = EmpSelectionFilter();
                        dtvMMS.Sort = "emp_id";
                        dgEmployees.DataSource = dtvMMS;
                    }
                }
            }
        }

        /// <summary>
        /// Needs no code: the postback alone leads to PreRender rebuilding the filtered list.
        /// </summary>
        protected void btnGetEmployees_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Clear employee list
        /// </summary>
        public void ClearEmployeeList()
        {
            // Until PreRender reloads the list from the cache, GetSelectedEmployeesList starts
            // from an empty dataset.
            dsMMS = null;
            dgEmployees.DataBind();	// ClearDataControl;
        }



        #region Web Form Designer generated code

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Load and PreRender handlers are
        /// attached before those events fire.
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
        /// The en-US locale on dsMMS sets the culture the view's row filter uses when it compares
        /// values.
        /// </summary>
        private void InitializeComponent()
        {
            this.dsMMS = new EmployeeListDataSet();
            this.dtvMMS = new System.Data.DataView();
            ((System.ComponentModel.ISupportInitialize)(this.dsMMS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvMMS)).BeginInit();
            //
            // dsMMS
            //
            this.dsMMS.DataSetName = "EmployeeListDataSet";
            this.dsMMS.Locale = new System.Globalization.CultureInfo("en-US");
            // 
            // dtvMMS
            // 
            this.dtvMMS.Table = this.dsMMS.t_tt_employees;
            this.Load += new System.EventHandler(this.TradeParametersEmployees_Load);
            this.PreRender += new System.EventHandler(this.TradeParametersEmployees_PreRender);
            ((System.ComponentModel.ISupportInitialize)(this.dsMMS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvMMS)).EndInit();

        }



        #endregion
    }
}
