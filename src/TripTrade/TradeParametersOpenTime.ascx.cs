namespace dalbenor.TripTrade
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using dalbenor.TripTrade.Tools;

    /// <summary>
    ///		Selection parameters for the open time included in the trade
    /// </summary>
    public class TradeParametersOpenTime : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Label lbMessage;
        protected System.Web.UI.WebControls.CheckBox chkIncludeOT;
        protected dalbenor.Controls.CheckBoxList.CheckBoxList lstBases;
        protected dalbenor.Controls.CheckBoxList.CheckBoxList lstEquipments;
        protected dalbenor.Controls.CheckBoxList.CheckBoxList lstPositions;

        /* ................................   PROPERTIES   ................................... */

        public string JSObjectsDeclaration
        {
            get
            {
                // Only three lists; open time has no company selection.
                return lstBases.JSObjectDeclaration + "\n" +
                        lstEquipments.JSObjectDeclaration + "\n" +
                        lstPositions.JSObjectDeclaration;
            }
        }

        /// <summary>
        /// Parameter selection is locked
        /// </summary>
        public bool Enabled
        {
            get
            {
                // The lists are set together, so the first stands for all three.
                return lstBases.Enabled;
            }
            set
            {
                lstBases.Enabled = value;
                lstEquipments.Enabled = value;
                lstPositions.Enabled = value;

            }
        }


        /// <summary>
        /// Parameter can be selected by user or not
        /// </summary>
        public bool EnableIsUsed
        {
            set
            {
                chkIncludeOT.Enabled = value;
            }
        }


        /// <summary>
        /// Indicates wether this option is used or not
        /// </summary>
        public bool IsUsed
        {
            get
            {
                return chkIncludeOT.Checked;
            }
            set
            {
                chkIncludeOT.Checked = value;
                // Unchecking the option also locks the lists, and checking it unlocks them.
                this.Enabled = value;
            }
        }



        /// <summary>
        /// Get a string value indicating all selection values
        /// </summary>
        public string ParamsHashCode
        {
            get
            {
                // Concatenated without separators; RefreshOTSelection uses it only to detect a
                // change, so different selections could in principle produce the same string.
                return lstBases.Text + lstEquipments.Text + lstPositions.Text;
            }
        }



        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The lists are filled only on the first request.
                initCheckBoxLists();
            }
        }


        /* ..................................   METHODS   ..................................... */

        /// <summary>
        /// Fill the check box Lists from the contents of a vwCCRewEmployees record
        /// </summary>
        private void initCheckBoxLists()
        {
            string place = "none";
            char cookieSecType = 'x';
            try
            {
                place = "INIT";
                dalbenor.Tools.Validate val = new dalbenor.Tools.Validate();

                place = "BAS";
                lstBases.SetItemsByText(val.AllBasesListStr, 3);
                lstBases.Filter.Items.Add(new dalbenor.Controls.CheckBoxList.CheckBoxListFilterItem("ALL", "$ALL$"));

                place = "EQ";
                lstEquipments.SetItemsByText(val.AllEqpListStr, 3);
                lstEquipments.Filter.Items.Add(new dalbenor.Controls.CheckBoxList.CheckBoxListFilterItem("ALL", "$ALL$"));

                place = "POS";
                switch (dalbenor.Tools.CurrentSessionData.LoggedUserSecurityType)
                {
                    case 'C':
                        lstPositions.SetItemsByText(val.AllCabinListStr, 2);
                        break;
                    case 'B':
                        // Unlike the employees control, type 'B' uses AllPosListStr here instead
                        // of the pilots list.
                        lstPositions.SetItemsByText(val.AllPosListStr, 2);
                        break;
                    case 'P':
                        lstPositions.SetItemsByText(val.AllPilotsListStr, 2);
                        break;
                }
                lstPositions.Filter.Items.Add(new dalbenor.Controls.CheckBoxList.CheckBoxListFilterItem("ALL", "$ALL$"));

                place = "end";
            }
            catch (Exception ee)
            {
                AddMessage("cookie sec.type:" + cookieSecType);
                AddMessage("place in code:" + place);
                AddMessage("initCheckBoxLists:" + ee.Message);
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
            // set the default selection values
            lstBases.Enabled = !pdrowMCfg.mcfg_same_base_b && chkIncludeOT.Checked;
            // Lists are enabled only when the configuration allows a different value and open time
            // is included.
            lstBases.Text = pdrowEmpInfo.emp_base_s;
            Session.Remove(this.UniqueID + lstBases.ID);
            lstEquipments.Enabled = !pdrowMCfg.mcfg_same_equipment_b && chkIncludeOT.Checked;
            lstEquipments.Text = pdrowEmpInfo.emp_equipment_s;
            Session.Remove(this.UniqueID + lstEquipments.ID);
            lstPositions.Enabled = !pdrowMCfg.mcfg_same_position_b && chkIncludeOT.Checked;
            lstPositions.Text = pdrowEmpInfo.emp_position_s;
            Session.Remove(this.UniqueID + lstPositions.ID);
            // Dropping the include flag as well makes LoadValuesFromSession keep the current
            // checkbox state.
            Session.Remove(this.UniqueID + chkIncludeOT.ID);
        }



        /// <summary>
        /// Save selection values to session
        /// </summary>
        public void SaveValuesToSession()
        {
            Session[this.UniqueID + lstBases.ID] = lstBases.Text;
            Session[this.UniqueID + lstEquipments.ID] = lstEquipments.Text;
            Session[this.UniqueID + lstPositions.ID] = lstPositions.Text;
            // Stored as a boxed bool and cast back to bool when loaded.
            Session[this.UniqueID + chkIncludeOT.ID] = IsUsed;
        }



        /// <summary>
        ///  Load values from session 
        /// </summary>
        public void LoadValuesFromSession()
        {
            if (Session[this.UniqueID + lstBases.ID] != null) lstBases.Text =
                (string)Session[this.UniqueID + lstBases.ID];
            if (Session[this.UniqueID + lstEquipments.ID] != null) lstEquipments.Text =
                (string)Session[this.UniqueID + lstEquipments.ID];
            if (Session[this.UniqueID + lstPositions.ID] != null) lstPositions.Text =
                (string)Session[this.UniqueID + lstPositions.ID];
            // Assigning IsUsed also re-enables or locks the lists to match.
            if (Session[this.UniqueID + chkIncludeOT.ID] != null) IsUsed =
                (bool)Session[this.UniqueID + chkIncludeOT.ID];
        }



        /// <summary>
        /// Indicates wether selection values are saved 
        /// </summary>
        /// <returns>true if values saved </returns>
        public bool ValuesSavedToSession()
        {
            return (Session[this.UniqueID + lstBases.ID] != null);
        }



        /// <summary>
        /// Append message to messages dispayed 
        /// </summary>
        /// <param name="psMessage">Message to add </param>
        private void AddMessage(string psMessage)
        {
            if (lbMessage.Text != "")
            {
                lbMessage.Text += "<br>";
            }
            lbMessage.Text += psMessage;
        }



        /// <summary>
        /// Based on the choosen selection crieria create an open time list which has all combinations 
        /// of the choosen fields 
        /// </summary>
        /// <returns>OT list</returns>
        public OpenTimeListDataSet GetOpenTimeList()
        {
            // Builds the cross product of the chosen bases, equipments and positions. Example: 2
            // bases, 3 equipments and 1 position give 6 rows, all preselected.
            OpenTimeListDataSet dsOTList = new OpenTimeListDataSet();
            foreach (ListItem liBase in lstBases.Items)
            {
                // The ALL filter takes every item whether or not it is checked.
                if (liBase.Selected || lstBases.Filter.Items.ActiveFilter == "$ALL$")
                {
                    foreach (ListItem liEqp in lstEquipments.Items)
                    {
                        if (liEqp.Selected || lstEquipments.Filter.Items.ActiveFilter == "$ALL$")
                        {
                            foreach (ListItem liPos in lstPositions.Items)
                            {
                                if (liPos.Selected || lstPositions.Filter.Items.ActiveFilter == "$ALL$")
                                {
                                    OpenTimeListDataSet.t_tt_open_time_listRow newRow = dsOTList.t_tt_open_time_list.Newt_tt_open_time_listRow();
                                    newRow.ot_base_s = liBase.Value;
                                    newRow.ot_equipment_s = liEqp.Value;
                                    newRow.ot_position_s = liPos.Value;
                                    newRow.ot_selected_b = true;
                                    dsOTList.t_tt_open_time_list.Rows.Add(newRow);
                                }
                            }
                        }
                    }
                }
            }
            // Rows start Unchanged, so later reads do not see them as pending inserts.
            dsOTList.AcceptChanges();
            return dsOTList;
        }


        protected void chkIncludeOT_CheckedChanged(object sender, System.EventArgs e)
        {
            // Toggling the option enables the lists directly, without checking the configuration
            // locks applied in SetDafaultParameters.
            lstBases.Enabled = chkIncludeOT.Checked;
            lstEquipments.Enabled = chkIncludeOT.Checked;
            lstPositions.Enabled = chkIncludeOT.Checked;
        }


        #region Web Form Designer generated code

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
        }
        #endregion
    }
}
