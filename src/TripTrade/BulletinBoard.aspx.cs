/*
 * Lists bulletin board requests for a date range and a selection of bases, equipment and
 * positions, binds them to a sortable grid, and sends edits back as XML. GetBBRequests builds
 * employee-selection XML from the three checkbox lists and passes it to GetBBRequestsXML, which
 * calls the remoting BulletinBoard object. The reply is loaded into a new typed dataset, the
 * DataView is pointed at its table, and the dataset is stored in Session["dsBBRequests"], the same
 * key the add-activity popup reads and writes. Saving serializes the dataset, calls SetXml and
 * then fetches again, so the grid always shows the server state afterwards. Page_Load raises an
 * HTTP 404 exception on every load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Configuration;
using Dalbenor.Remoting;

using dalbenor.Controls.DataGrid;
using dalbenor.Controls.DalbeNorDataSet;
using dalbenor.TripTrade.Tools;
using dalbenor.TripTrade.Controls;
using dalbenor.Tools.Dictionary;
using dalbenor.Tools;
using dalbenor.Utils;

using ComPlusBulletinBoard = Dalbenor.Remoting.BulletinBoard;
using String = System.String;

namespace dalbenor.TripTrade
{
    public class BulletinBoard : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the fetched requests; GetBBRequests replaces it with a freshly filled instance
        /// each time, so anything keeping the old reference, such as the view below, has to be
        /// re-pointed.
        /// </summary>
        protected BulletinBoardDataSet dsBBRequests;
        protected dalbenor.Controls.PopupCalendar dtFrom;
        protected dalbenor.Controls.PopupCalendar dtTo;
        /// <summary>
        /// Sorted view the grid binds through; InitializeComponent starts it at "bbr_id DESC" on
        /// the BBRequests table, and the sort command replaces that expression.
        /// </summary>
        protected System.Data.DataView dtvBBRequests;
        protected dalbenor.Controls.Header header;
        protected dalbenor.Controls.Menu.HorizontalMenu HorizontalMenu1;
        protected System.Web.UI.WebControls.Label lbTimeZoneDisplay;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden edtBBDetailsWindowResult;
        protected dalbenor.Controls.Menu.HorizontalMenu mnuHorizontal;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label lbTimeZone;
        protected System.Web.UI.WebControls.Label Label2;
        protected dalbenor.Controls.CheckBoxList.CheckBoxList lstBases;
        protected dalbenor.Controls.CheckBoxList.CheckBoxList lstEquipments;
        protected dalbenor.Controls.CheckBoxList.CheckBoxList lstPositions;
        protected System.Web.UI.WebControls.Button btnGetBBRequests;
        protected dalbenor.Controls.DataGrid.DataGrid dgBBRequests;
        protected System.Web.UI.WebControls.Button btnAddBBRequest;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnRollback;
        protected dalbenor.Controls.Footer footer;

        public string JSObjectsDeclaration
        {
            get
            {
                // Each list's client-side declaration is followed by a newline so the three can be
                // emitted together as one script block.
                return lstBases.JSObjectDeclaration + "\n"
                     + lstEquipments.JSObjectDeclaration + "\n"
                     + lstPositions.JSObjectDeclaration + "\n";
            }
        }

        #region Event Handlers

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Every load ends here with a not-found HttpException.
            throw (new HttpException(404, "Not Found"));
        }

        protected void btnGetBBRequests_Click(object sender, System.EventArgs e)
        {
            GetBBRequests();
        }

        private void dgBBRequests_ItemCreated(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Only data rows carry the edit button and status label; header, footer and pager
            // items are skipped.
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem) || (e.Item.ItemType == ListItemType.SelectedItem))
            {
                // DataItem is only set while the grid is data-bound; items rebuilt from view state
                // on postback arrive with null and keep what they already had.
                if (e.Item.DataItem == null) return;
                BulletinBoardDataSet.BBRequestsRow dr = (BulletinBoardDataSet.BBRequestsRow)((DataRowView)e.Item.DataItem).Row;
                var button = (Button)(e.Item.FindControl("btnEditBBRequest"));
                // For bbr_id 42 the dialog opens "TripTrade/BulletinBoardDetails.aspx?bbr_id=42".
                button.Attributes.Add("onclick", GetBulletinBoardDetailsDialogJavaScript("?bbr_id=" + dr.bbr_id));
                var label = (Label)(e.Item.FindControl("lbStatusDesc"));
                // The raw status symbol is shown as its description from the "REQ-GRP-STATUS"
                // dictionary group.
                label.Text = Dictionary.Instance.GetDescription("REQ-GRP-STATUS", dr.bbr_status_symbol_s);
            }
        }       

        protected void btnRollback_Click(object sender, System.EventArgs e)
        {
            // Discards every change made since the last AcceptChanges, which GetBBRequests calls
            // right after loading, then redraws the page.
            dsBBRequests.RejectChanges();
            DataBind();
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            ComPlusBulletinBoard bbCOM = null;
            try
            {
                // hard code the dataset fields that have allowed chars
                string[] sFieldsWithAllowedChars = { "bbr_comments_s" };

                // The serialized dataset has the listed fields wrapped in CDATA sections before it
                // goes to SetXml with the logged-in user id.
                string sXml = dalbenor.Tools.Tools.InsertCDATASections(dsBBRequests, sFieldsWithAllowedChars);

                bbCOM = InitBBCOM();
                bbCOM.SetXml(sXml, CurrentSessionData.LoggedUserId);
                // Fetching again after the save reloads the grid and leaves the dataset in the
                // unchanged state.
                GetBBRequests();
            }
            catch (Exception exc)
            {
                // Failures are shown in the header, not rethrown; a null bbCOM means InitBBCOM
                // failed before SetXml was reached.
                this.header.AddMessage("btnSave_Click: [" + exc.Message + "]");

                if (bbCOM != null)
                    this.header.AddMessage("btnSave_Click: [bbCOM.LastErrorMessage:" + bbCOM.LastErrorMessage + "]");
                else
                    this.header.AddMessage("btnSave_Click: [bbCOM is null]");
            }
        }

        private void dgBBRequests_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
        {

            // The clicked column's sort expression replaces the default "bbr_id DESC"; only the
            // grid is rebound.
            dtvBBRequests.Sort = e.SortExpression;
            this.dgBBRequests.DataBind();
        }
        #endregion Event Handlers

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first so the datasets, view and grid event handlers exist
            // before the base page initialization.
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.dsBBRequests = new BulletinBoardDataSet();
            this.dtvBBRequests = new System.Data.DataView();
            ((System.ComponentModel.ISupportInitialize)(this.dsBBRequests)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvBBRequests)).BeginInit();
            // 
            // dgBBRequests
            // 
            this.dgBBRequests.ItemCreated += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgBBRequests_ItemCreated);
            this.dgBBRequests.SortCommand += new System.Web.UI.WebControls.DataGridSortCommandEventHandler(this.dgBBRequests_SortCommand);
            // 
            // dsBBRequests
            // 
            this.dsBBRequests.DataSetName = "BulletinBoardDataSet";
            this.dsBBRequests.Locale = new System.Globalization.CultureInfo("en-US");
            // 
            // dtvBBRequests
            // 
            this.dtvBBRequests.Sort = "bbr_id DESC";
            this.dtvBBRequests.Table = this.dsBBRequests.BBRequests;
            ((System.ComponentModel.ISupportInitialize)(this.dsBBRequests)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvBBRequests)).EndInit();

        }
        #endregion

        #region Private methods

        private string GetBulletinBoardDetailsDialogJavaScript(string psGETMethodArguments)
        {
            // Builds a 650 by 635 modal dialog call and passes it the client expression for the
            // hidden input's value. Form1.submit() is appended, so the page posts back once the
            // dialog call returns.
            var sJS = dalbenor.Tools.Tools.GetShowModalDialogJS("Edit Bulletin Board Details", "TripTrade/BulletinBoardDetails.aspx" + psGETMethodArguments, 650, 635,
                "document.all." + this.edtBBDetailsWindowResult.ID + ".value") + "Form1.submit();";

            return sJS;
        }

        private string GetBulletinBoardDetailsDialogJavaScript()
        {
            // Same dialog with no query arguments.
            return GetBulletinBoardDetailsDialogJavaScript("");
        }

        private void RemoveBBRequest(int iBbrId)
        {
            DataRow[] rows;
            // The filter is built from an int, so no quoting is needed. Only the first match is
            // removed, and no match leaves the table as it was.
            rows = dsBBRequests.BBRequests.Select("bbr_id = " + iBbrId);
            // Select returns an empty array when no row matches.
            if (rows.Length > 0)
            {
                BulletinBoardDataSet.BBRequestsRow drBBRequests;
                drBBRequests = (BulletinBoardDataSet.BBRequestsRow)rows[0];
                dsBBRequests.BBRequests.RemoveBBRequestsRow(drBBRequests);
            }
        }

        private void initCheckBoxLists()
        {
            // The "WEBCTWVALID" object supplies the base, equipment and position list strings once
            // INIPath is set from application state.
            var bbCOM = new DCOM("WEBCTWVALID");

            bbCOM.SetProperty("INIPath", Application.Contents["strINIPath"]);
            // Uses the first row of the restrictions table and the first employee row, so either
            // table being empty throws here.
            var restrictions = MainConfiguration.GetDataSet.t_tt_bulletin_board_restrictions[0];
            EmployeeInfosDataSet.t_tt_employeesRow employee = Tools.EmployeeInfo.GetDataSetFromCOM(CurrentSessionData.LoggedUserId).t_tt_employees[0];

            // Base and equipment codes are read in items three characters long; positions below
            // use two.
            InitCheckBoxList(lstBases, (string)bbCOM.GetProperty("AllBasesListStr"), 3,
                employee.emp_base_s,
                restrictions.bbres_only_crewmember_default_base_b);

            InitCheckBoxList(lstEquipments, (string)bbCOM.GetProperty("AllEqpListStr"), 3,
                employee.emp_equipment_s, 
                restrictions.bbres_only_crewmember_default_equipment_b);

            // The position list property is read only after InitPos has been invoked.
            bbCOM.InvokeMethod("InitPos", 1, "pssNormal");
            String sPosPropertyToGet = "";
            // Security type P reads pilot positions, C reads cabin positions and B reads all
            // positions. Any other type leaves the property name empty.
            switch (CurrentSessionData.LoggedUserSecurityType)
            {
                case 'P':
                    sPosPropertyToGet = "AllPilotsListStr"; break;
                case 'C':
                    sPosPropertyToGet = "AllCabinListStr"; break;
                case 'B':
                    sPosPropertyToGet = "AllPosListStr"; break;
            }
            InitCheckBoxList(lstPositions, (string)bbCOM.GetProperty(sPosPropertyToGet), 2,
                employee.emp_position_s, 
                restrictions.bbres_only_crewmember_default_position_b);
        }

        private void InitCheckBoxList(dalbenor.Controls.CheckBoxList.CheckBoxList plst, string psItems, int piItemLength, string psDefaultValue, bool pbOnlyDefault)
        {                        
           // When restricted to the default, the list gets no items and no ALL filter entry. It is
           // disabled and shows only the employee's own value, for example emp_base_s for bases.
           if (!pbOnlyDefault)
           {
               plst.SetItemsByText(psItems, piItemLength);
               plst.Filter.Items.Add(new dalbenor.Controls.CheckBoxList.CheckBoxListFilterItem("ALL", "$ALL$"));
           }
           plst.Enabled = !pbOnlyDefault;
           plst.Text = psDefaultValue;
        }

        private void CheckBulletinBoardRestrictions()
        {
            string sInfoType = MainConfiguration.GetDataSet.t_tt_bulletin_board_restrictions[0].bbres_crewmember_info_s;            
            // Column 3 shows the crew member id, and columns 4 and 5 show the name. "BOTH" shows
            // all three columns, and any value other than "BOTH", "ID" or "NAME" hides them all.
            dgBBRequests.Columns[3].Visible = (sInfoType == "BOTH" || sInfoType == "ID");
            dgBBRequests.Columns[4].Visible = (sInfoType == "BOTH" || sInfoType == "NAME");
            dgBBRequests.Columns[5].Visible = (sInfoType == "BOTH" || sInfoType == "NAME");
        }

        private ComPlusBulletinBoard InitBBCOM()
        {
            ComPlusBulletinBoard bbCOM = null;

            try
            {
                // Creates the remoting object and gives it the INI path from appSettings; any
                // failure is reported in the header and passed on to the caller.
                bbCOM = new Dalbenor.Remoting.BulletinBoard();
                bbCOM.IniPath = ConfigurationManager.AppSettings["strINIPath"];
                return bbCOM;
            }
            catch (Exception exc)
            {
                if (bbCOM != null)
                    this.header.AddMessage("InitBBCOM: [bbCOM.LastErrorMessage:" + bbCOM.LastErrorMessage + "]");
                else
                    this.header.AddMessage("InitBBCOM: [bbCOM is null]");

                throw exc;
            }
        }

        private string GetBBRequestsXML(string psEmpSelectionXML)
        {
            ComPlusBulletinBoard bbCOM = null;       

            try
            {
                bbCOM = InitBBCOM();
                // The date range from the two calendars is set before GetXml, which also receives
                // the selection XML and the user id.
                bbCOM.SetDateRange(dtFrom.Value, dtTo.Value);

                string sXml = bbCOM.GetXml(psEmpSelectionXML, CurrentSessionData.LoggedUserId);
                return sXml;
            }
            catch (Exception exc)
            {
                if (bbCOM != null)
                    this.header.AddMessage("GetBBRequestsXML: [bbCOM.LastErrorMessage:" + bbCOM.LastErrorMessage + "]");
                else
                    this.header.AddMessage("GetBBRequestsXML: [bbCOM is null]");

                throw exc;
            }
        }

        /// <summary>
        /// Receives a Bulletin Board request using <see cref="ComPlusBulletinBoard"/> class, maps the XML result with 
        /// <see cref="BulletinBoardDataSet"/> and then dataBinds the result within the <see cref="dgBBRequests"/> 
        /// DataGrid control
        /// </summary>
        /// <remarks>The dataset should be serialized within the session to maintain state</remarks>
        private void GetBBRequests()
        {
            try
            {
                EmployeesSelection emplSelection = new EmployeesSelection();

                // A single selection row has to exist before SetDataFromLists can fill it from the
                // three lists.
                EmployeesSelectionDataSet.EmployeesSelectionRow drEmployeesSelection = emplSelection.EmployeesSelection.NewEmployeesSelectionRow();
                emplSelection.EmployeesSelection.Rows.Add(drEmployeesSelection);
                emplSelection.SetDataFromLists(lstBases, lstPositions, lstEquipments, true);
               
                string sEmpSelectionXML = emplSelection.GetXml();
                string sXML = GetBBRequestsXML(sEmpSelectionXML);            
        
                // A new dataset is built rather than clearing the old one, and AcceptChanges marks
                // the loaded rows unchanged. Rollback and save then work from the fetched state.
                this.dsBBRequests = new BulletinBoardDataSet();
                dalbenor.Tools.Tools.FillDataSet(sXML, dsBBRequests);
                this.dsBBRequests.AcceptChanges();

                // The view still points at the previous dataset's table until it is re-pointed
                // here.
                this.dtvBBRequests.Table = this.dsBBRequests.BBRequests;
                this.dgBBRequests.DataBind();

                Session["dsBBRequests"] = this.dsBBRequests;

                // With zero rows, the message and a back link to this page are left in session for
                // Message.aspx before redirecting.
                if (this.dsBBRequests.BBRequests.Count < 1)
                {
                    Session["Message"] = "No Bulletin Board messages matching criteria";

                    Session["BackMenuItemName"] = "Back To Bulletin Board";
                    Session["BackMenuItemLink"] = "TripTrade/BulletinBoard.aspx";
                    Response.Redirect(dalbenor.Tools.Tools.CreateLink("Message.aspx"));
                }
            }
            catch (Exception exc)
            {
                // Any failure, including those already reported by GetBBRequestsXML, ends here as
                // a header message.
                header.AddMessage("GetBBRequests:" + exc.Message);
            }
        }
        #endregion Private methods
}
}
