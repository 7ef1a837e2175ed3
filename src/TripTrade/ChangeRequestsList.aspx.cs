/*
 * Page_Load answers every request by throwing a 404 HttpException. The other members show the
 * logged employee's change request groups, the requests in the selected group and the selected
 * request's details. They load these as XML through the Dalbenor.Remoting.ChangeRequests component
 * into a RequestsDataSet, which SaveViewState also keeps in Session["dsRequests"]. RefreshGUI
 * selects the first group and first request and feeds each grid's selection into the next view's
 * filter. SaveChanges sends only the changed rows back, and btnSubmit_Click then reloads
 * everything.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using dalbenor.Controls.Menu;
using dalbenor.Controls.DataGrid;
using dalbenor.TripTrade.Tools;
using dalbenor.Tools;
using System.Configuration;

namespace dalbenor.TripTrade
{
	public class ChangeRequestsList : System.Web.UI.Page
    {
 
		protected System.Data.DataView					  dtvRequests;
		protected System.Data.DataView					  dtvSelectedRequest;
        protected RequestsDataSet                         dsRequests;
        protected System.Data.DataView                    dtvConsents;
        protected dalbenor.Controls.Header                 header;
        protected System.Web.UI.HtmlControls.HtmlForm     Form1;
        protected dalbenor.Controls.Menu.HorizontalMenu    mnuHorizontal;
        protected System.Web.UI.WebControls.Label         Label1;
        protected dalbenor.Controls.DataGrid.DataGrid      dgReqGroups;
        protected System.Web.UI.WebControls.Label         Label11;
        protected System.Web.UI.WebControls.Label         Label10;
        protected System.Web.UI.WebControls.TextBox       edtCrewMemberComment;
        protected System.Web.UI.WebControls.TextBox       edtSchedulerComment;
        protected System.Web.UI.WebControls.Button        btnInactiveSelected;
        protected System.Web.UI.WebControls.Button        btnInactiveAll;
        protected System.Web.UI.WebControls.Button        btnShowConsentsInfo;
        protected System.Web.UI.WebControls.Label         Label2;
        protected dalbenor.Controls.DataGrid.DataGrid      dgRequests;
        protected System.Web.UI.WebControls.DataList      lstSelectedReqData;
        protected System.Web.UI.WebControls.Button        btnSubmit;
        protected System.Web.UI.WebControls.Button        btnCancel;
        protected dalbenor.Controls.Footer                 Footer1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            throw new HttpException(404, "Not Found");
        }

        /// <summary>
        /// With continueLogin in the query string, a Continue Login link is added, with the user id
        /// appended after CreateLink builds the URL, and Session["InProcess"] is set.
        /// </summary>
        private void SetHeaderMenu()
        {
            mnuHorizontal.Caption = "Change Requests List";
            mnuHorizontal.Add(new MenuHLink("Bulletin Board", dalbenor.Tools.Tools.CreateLink("triptrade/BulletinBoard.aspx")));

            if (Request.QueryString["continueLogin"] != null)
            {
                mnuHorizontal.Add(new MenuHLink("Continue Login", dalbenor.Tools.Tools.CreateLink("ctwcvalidate.aspx?userName=") + CurrentSessionData.LoggedUserId.ToString()));
                Session["InProcess"] = ":VALIDATED:";
            }
        }

        /// <summary>
        /// Keeps the dataset, with its pending row changes, in session each time view state is
        /// saved.
        /// </summary>
        protected override object SaveViewState()
        {
            Session["dsRequests"] = this.dsRequests;
            return base.SaveViewState();
        }

        /// <summary>
        /// AcceptChanges makes the loaded rows Unchanged. After that, GetChanges in SaveChanges
        /// returns only the user's edits, and RejectChanges in btnCancel_Click returns to this
        /// state.
        /// </summary>
        private void RefreshFromDatabase()
        {
            FillRequestsFromCOM();
            dsRequests.AcceptChanges();
            RefreshGUI();
        }

        /// <summary>
        /// All five buttons are enabled only while at least one request group is loaded.
        /// </summary>
        private void UpdateButtonStates()
        {
            bool btnState = dsRequests.t_tt_request_groups.Rows.Count > 0;

            btnSubmit.Enabled = btnState;
            btnCancel.Enabled = btnState;
            btnInactiveAll.Enabled = btnState;
            btnInactiveSelected.Enabled = btnState;
            btnShowConsentsInfo.Enabled = btnState;
        }
        
        /// <summary>
        /// An empty group table disables the buttons and returns before any binding. The groups
        /// grid must be bound and given SelectedIndex 0 before BindComments and
        /// RefreshRequestsDataView read its SelectedItem. The requests grid must likewise be set
        /// before the detail view is filtered. Exceptions become header messages.
        /// </summary>
        private void RefreshGUI()
        {
            try
            {
                UpdateButtonStates();
                if (dsRequests.t_tt_request_groups.Rows.Count == 0)
                    return;
                //
                dgReqGroups.DataBind();
                dgReqGroups.SelectedIndex = 0;
                BindComments();
                //
                RefreshRequestsDataView();
                dgRequests.DataBind();
                dgRequests.SelectedIndex = 0;
                RefreshSelectedRequestDataView();
                lstSelectedReqData.DataBind();
            }
            catch (Exception e)
            {
                header.AddMessage("RefreshGUI:[" + e.Message + "]");
            }
        }        

        /// <summary>
        /// This method checks if the data from dataset does not match data from GUI
        /// comments jsut the "SelectedItem" changes are saved
        /// </summary>
        private void UpdateDataSetFromGUI()
        {
            try
            {
                // Comments go only into the selected group, while the consent and acknowledge
                // boxes are read from every grid row. Values are written only when they differ, so
                // untouched rows stay Unchanged.
                if (dsRequests.t_tt_request_groups.Count > 0)
                {
                    if (dsRequests.t_tt_request_groups[dgReqGroups.SelectedItem.DataSetIndex].reqg_crew_comments_s != edtCrewMemberComment.Text)
                        dsRequests.t_tt_request_groups[dgReqGroups.SelectedItem.DataSetIndex].reqg_crew_comments_s = edtCrewMemberComment.Text;
                    if (dsRequests.t_tt_request_groups[dgReqGroups.SelectedItem.DataSetIndex].reqg_scheduler_comments_s != edtSchedulerComment.Text)
                        dsRequests.t_tt_request_groups[dgReqGroups.SelectedItem.DataSetIndex].reqg_scheduler_comments_s = edtSchedulerComment.Text;
                    //
                    bool currConsentChecked, currAcknChecked;
                    foreach (DataGridItem dgItem in dgReqGroups.Items)
                    {
                        currConsentChecked = ((CheckBox)dgItem.FindControl("chkConsent")).Checked;
                        currAcknChecked = ((CheckBox)dgItem.FindControl("chkAcknowledge")).Checked;
                        RequestsDataSet.t_tt_request_groupsRow rowReqG = dsRequests.t_tt_request_groups[dgItem.DataSetIndex];
                        //
                        if (rowReqG.reqg_logged_user_consent_b != currConsentChecked)
                            rowReqG.reqg_logged_user_consent_b = currConsentChecked;
                        // Acknowledge is copied only when checked, so an unchecked box never
                        // clears an acknowledgement already true in the row.
                        if (currAcknChecked == true) 
                            rowReqG.reqg_logged_user_acknowledge_b = currAcknChecked;
                    }
                }
            
            }
            catch (Exception e)
            {
                header.AddMessage("UpdateDataSetFromGUI:[" + e.Message + "]");
            }
        }

        /// <summary>
        /// Gets the employee change request realization status information from com
        /// </summary>
        private void FillRequestsFromCOM()
        {
            // Fetches the status XML for the logged employee only, over a fixed date range, and
            // loads it into dsRequests. On failure, the message and the component's
            // LastErrorMessage, once the component exists, go to the header before the exception
            // is rethrown, so RefreshFromDatabase stops before refreshing the grids.
            Dalbenor.Remoting.ChangeRequests dllCReq = null;
            try
            {
                dllCReq = new Dalbenor.Remoting.ChangeRequests();
                dllCReq.IniPath = ConfigurationManager.AppSettings["strINIPath"];
                dllCReq.AddEmployee(CurrentSessionData.LoggedUserId);
                dllCReq.SetDateRange(new DateTime(1900, 1, 1), new DateTime(4000, 1, 1));
                string sXmlToFillDS = dllCReq.GetEmployeeRequestStatusXml();
                dalbenor.Tools.Tools.FillDataSet(sXmlToFillDS, dsRequests);
                dsRequests.AcceptChanges();
            }
            catch (Exception e)
            {
                this.header.AddMessage(e.Message);
                if (dllCReq != null)
                    this.header.AddMessage("RequestsProvider COM:(" + dllCReq.LastErrorMessage + ")");
                throw;
            }
        }
		#region Web Form Designer generated code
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
            this.dsRequests = new RequestsDataSet();
            this.dtvRequests = new System.Data.DataView();
            this.dtvSelectedRequest = new System.Data.DataView();
            this.dtvConsents = new System.Data.DataView();
            ((System.ComponentModel.ISupportInitialize)(this.dsRequests)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvRequests)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvSelectedRequest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvConsents)).BeginInit();
            this.dgReqGroups.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReqGroups_ItemCommand);
            this.dgReqGroups.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgReqGroups_ItemDataBound);
            // 
            // dsRequests
            // 
            this.dsRequests.DataSetName = "dsRequests";
            this.dsRequests.Locale = new System.Globalization.CultureInfo("en-US");
            // 
            // dtvRequests
            // 
            this.dtvRequests.Table = this.dsRequests.t_tt_requests;
            // 
            // dtvSelectedRequest
            // 
            this.dtvSelectedRequest.Table = this.dsRequests.t_tt_requests;
            // 
            // dtvConsents
            // 
            this.dtvConsents.Table = this.dsRequests.t_tt_request_employee_decisions;
            ((System.ComponentModel.ISupportInitialize)(this.dsRequests)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvRequests)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvSelectedRequest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvConsents)).EndInit();

		}
		#endregion

        /// <summary>
        /// For group id 12 the filter becomes "req_reqg_id = 12". With no groups, the previous
        /// filter stays.
        /// </summary>
        private void RefreshRequestsDataView()
        {
            this.dtvRequests.Table = this.dsRequests.t_tt_requests;
            //
            if (dsRequests.t_tt_request_groups.Count > 0)
                dtvRequests.RowFilter = "req_reqg_id = " + dsRequests.t_tt_request_groups[this.dgReqGroups.SelectedItem.DataSetIndex].reqg_id;
        }

        /// <summary>
        /// The selected index is applied to the already filtered dtvRequests, so it is a position
        /// within the selected group. The req_id found there narrows dtvSelectedRequest to one
        /// request.
        /// </summary>
        private void RefreshSelectedRequestDataView()
        {
            this.dtvSelectedRequest.Table = this.dsRequests.t_tt_requests;
            //
            if (dsRequests.t_tt_requests.Count > 0)
                dtvSelectedRequest.RowFilter = "req_id = " + ((RequestsDataSet.t_tt_requestsRow)dtvRequests[this.dgRequests.SelectedItem.DataSetIndex].Row).req_id;
        }


        /// <summary>
        /// A new group selection reloads that group's comments and requests and resets the request
        /// selection to the first row.
        /// </summary>
        protected void dgReqGroups_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            BindComments();
            RefreshRequestsDataView();
            dgRequests.DataBind();
            //
            dgRequests.SelectedIndex = 0;
            RefreshSelectedRequestDataView();
            lstSelectedReqData.DataBind();
        }

        protected void dgRequests_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                RefreshSelectedRequestDataView();
                lstSelectedReqData.DataBind();
            }
            catch (Exception ex)
            {
                this.header.AddMessage("dgRequests_SelectedIndexChanged:[" + ex.Message + "]");
            }
        }

        /// <summary>
        /// Needs a selected group; RefreshGUI sets SelectedIndex 0 before calling this method.
        /// </summary>
        private void BindComments()
        {
            edtCrewMemberComment.Text = dsRequests.t_tt_request_groups[this.dgReqGroups.SelectedItem.DataSetIndex].reqg_crew_comments_s;
            edtSchedulerComment.Text = dsRequests.t_tt_request_groups[this.dgReqGroups.SelectedItem.DataSetIndex].reqg_scheduler_comments_s;
        }

        /// <summary>
        /// Nothing is sent when the dataset has no changes. Otherwise the changed rows are
        /// serialized with both comment columns in CDATA sections and passed to SetXml with the
        /// logged user id. Errors are only shown in the header, so btnSubmit_Click still clears and
        /// reloads the dataset afterwards.
        /// </summary>
        private void SaveChanges()
        {
            Dalbenor.Remoting.ChangeRequests dllCReq = null;
            dllCReq = new Dalbenor.Remoting.ChangeRequests();
            try
            {
                if (this.dsRequests.GetChanges() != null)
                {
                    dllCReq.IniPath = ConfigurationManager.AppSettings["strINIPath"];
                    string[] ColsNamesToBeInCDATASections = { "reqg_crew_comments_s", "reqg_scheduler_comments_s" };
                    string sXmlRequestGroups = dalbenor.Tools.Tools.InsertCDATASections(this.dsRequests.GetChanges(), ColsNamesToBeInCDATASections);
                    dllCReq.SetXml(sXmlRequestGroups, CurrentSessionData.LoggedUserId);
                }
            }
            catch (Exception e)
            {
                this.header.AddMessage(e.Message);
                this.header.AddMessage("SaveChanges COM:(" + dllCReq.LastErrorMessage + ")");
            }

        }

        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            SaveChanges();
            // Clear empties every table, so the reload starts from empty tables.
            dsRequests.Clear();
            RefreshFromDatabase();
            dgReqGroups.DataBind();
            dgRequests.DataBind();
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Restores each row to its state at the last AcceptChanges, which is the state just
            // after loading.
            this.dsRequests.RejectChanges();
            RefreshGUI();
        }

        private void dgConsents_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Only data items carry a DataItem, so header and footer are skipped. Both boxes are
            // enabled only on the logged user's own decision row.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.SelectedItem || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                RequestsDataSet.t_tt_request_employee_decisionsRow rowDecision =
                    ((RequestsDataSet.t_tt_request_employee_decisionsRow)((DataRowView)e.Item.DataItem).Row);

                bool currentUserEqualsLoggedUser = rowDecision.reqd_emp_id == CurrentSessionData.LoggedUserId;
                ((CheckBox)e.Item.FindControl("chkConsent")).Enabled = currentUserEqualsLoggedUser;
                ((CheckBox)e.Item.FindControl("chkAcknowledge")).Enabled = currentUserEqualsLoggedUser; 
            }
        }

        /// <summary>
        /// Changes the row only in the dataset; the change reaches the component when SaveChanges
        /// sends it.
        /// </summary>
        private void InactivateRequestGroup(RequestsDataSet.t_tt_request_groupsRow drowReqG)
        {
            drowReqG.reqg_status_s = "IACT";
            drowReqG.reqg_status_desc_s = "Inactive";
        }

        protected void btnInactiveSelected_Click(object sender, System.EventArgs e)
        {
            InactivateRequestGroup(dsRequests.t_tt_request_groups[dgReqGroups.SelectedItem.DataSetIndex]);
            dgReqGroups.DataBind();
        }

        protected void btnInactiveAll_Click(object sender, System.EventArgs e)
        {
            foreach (DataGridItem dgItemReqGroup in dgReqGroups.Items)
                InactivateRequestGroup(dsRequests.t_tt_request_groups[dgItemReqGroup.DataSetIndex]);               
           
            dgReqGroups.DataBind();
        }

        private void dgConsents_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// "AcknowledgeAll" flags every group that IfAcknowledgeAllowed permits and then rebinds;
        /// any other command does nothing.
        /// </summary>
        private void dgReqGroups_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "AcknowledgeAll":
                    foreach (RequestsDataSet.t_tt_request_groupsRow rowReqGroup in this.dsRequests.t_tt_request_groups)
                    {
                        if (IfAcknowledgeAllowed(rowReqGroup))
                            rowReqGroup.reqg_logged_user_acknowledge_b = true;
                    }
                    dgReqGroups.DataBind();
                    break;
                default:
                    break;
            }
        }

        protected void btnShowConsentsInfo_Click(object sender, System.EventArgs e)
        {
            int reqgId = this.dsRequests.t_tt_request_groups[this.dgReqGroups.SelectedItem.DataSetIndex].reqg_id;
            string sJs = dalbenor.Tools.Tools.GetShowModalDialogJS("Requests Group Employee Consents", dalbenor.Tools.Tools.CreateLink("TripTrade/ReqGroupEmpDecisions.aspx?ReqgId=") + reqgId.ToString(), 600, 500);
            // The startup script opens the consents dialog for the selected group when the page
            // loads in the browser.
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "OpenReqGroupEmpConsentsInfo", "<SCRIPT>" + sJs + "</SCRIPT>");
        }

        /// <summary>
        /// Runs for every item, header included. Data items enable their acknowledge box according
        /// to IfAcknowledgeAllowed. Each call then finds btnAcknowledge in the first row of the
        /// grid's table and enables it only while any group is loaded.
        /// </summary>
        private void dgReqGroups_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.SelectedItem)
                ((CheckBox)e.Item.FindControl("chkAcknowledge")).Enabled = IfAcknowledgeAllowed((RequestsDataSet.t_tt_request_groupsRow)((DataRowView)e.Item.DataItem).Row);

            Button btnAckn = (Button)this.dgReqGroups.Controls[0].Controls[0].FindControl("btnAcknowledge");

            if (dsRequests.t_tt_request_groups.Rows.Count > 0)
                btnAckn.Enabled = true;
            else 
                btnAckn.Enabled = false;
        }

        /// <summary>
        /// Acknowledging is allowed unless the group is still "PEN" and not yet expired. A "PEN"
        /// group expiring tomorrow gives false, while one that expired yesterday, or any "IACT"
        /// group, gives true.
        /// </summary>
        protected bool IfAcknowledgeAllowed(RequestsDataSet.t_tt_request_groupsRow pdrowReqG)
        {
            return pdrowReqG.reqg_status_s != "PEN" || pdrowReqG.reqg_expired_d <= DateTime.Now;
        }
	}
}
