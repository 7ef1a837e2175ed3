/*
 * Edits one bulletin board request and its activities in a modal browser dialog, working on a
 * BulletinBoardDataSet held in Session["dsBBRequests"] rather than on the database. Page_Load
 * attaches the views to that session dataset and takes the request id from the query string, or
 * creates a new request row. It filters both views to that request and compares the logged user
 * with the request's author to decide what may be changed. On first load the controls are bound
 * from the row; on postback UpdateDataSet copies the controls back into it, and the button
 * handlers store the dataset in session again.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using dalbenor.Tools;
using dalbenor.Tools.Dictionary;
using dalbenor.TripTrade.Tools;

namespace dalbenor.TripTrade
{
	public class BulletinBoardDetails : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.TextBox		TextBox1;
		protected System.Data.DataView					dtvBBRequestToEdit;
		protected System.Data.DataView					dtvBBRequestActivities;
		protected dalbenor.Tools.Dictionary.DictionaryDataset	dsDictBBStatuses;
        protected System.Data.DataView dtvDictBBStatuses;
        protected BulletinBoardDataSet dsBBRequests;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbRequestId;
        protected System.Web.UI.WebControls.Label lbInactivatedDate;
        protected System.Web.UI.WebControls.Label lbEmpId;
        protected System.Web.UI.WebControls.Label lbEmpIdData;
        protected System.Web.UI.WebControls.RadioButtonList rbStatus;
        protected System.Web.UI.WebControls.Label lbEmpFName;
        protected System.Web.UI.WebControls.Label lbEmpFNameData;
        protected System.Web.UI.WebControls.Label lbEmpLName;
        protected System.Web.UI.WebControls.Label lbEmpLNameData;
        protected System.Web.UI.WebControls.Label lbExpireDate;
        protected System.Web.UI.WebControls.Label lbModifiedBy;
        protected System.Web.UI.WebControls.CheckBox chkConsented;
        protected System.Web.UI.WebControls.Label lbEmpIdConsented;
        protected System.Web.UI.WebControls.TextBox edtComments;
        protected dalbenor.Controls.DataGrid.DataGrid dgActivities;
        protected System.Web.UI.WebControls.Button btnAddActivity;
        protected System.Web.UI.WebControls.Button btnOK;
        protected System.Web.UI.WebControls.Button btnCancel;

        /// <summary>
        /// The steps run in a fixed order. The session dataset is attached before filtering, and
        /// the filter is set before the author lookup and binding. UpdateDataSet runs here, so
        /// edits are already in the row when the postback button handlers later store the dataset.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            dalbenor.Tools.Tools.CheckIfUserSignedIn();
            Response.Expires = 0;
            Response.Cache.SetNoStore();
            Response.AppendHeader("Pragma", "no-cache");
            dsBBRequests = (BulletinBoardDataSet)Session["dsBBRequests"];
            // InitializeComponent bound these views to a new empty dataset, so they are re-pointed
            // at the session copy that just replaced dsBBRequests.
            dtvBBRequestToEdit.Table = dsBBRequests.BBRequests;
            dtvBBRequestActivities.Table = dsBBRequests.Activities;
            //
            if (!Page.IsPostBack)
            {
                // With no bbr_id in the query string, a new request is created. Its id goes into
                // ViewState through BbrId, so postbacks reuse it, and into Session["bbr_id"].
                if (Request.QueryString["bbr_id"] == null)
                {
                    BbrId = AddNewBBRequest();
                    Session["bbr_id"] = BbrId;
                }
                else
                    BbrId = Convert.ToInt32(Request.QueryString["bbr_id"]);
            }
            SetFilter(BbrId);
            //
            bool denyInactivationByOthers = MainConfiguration.GetDataSet.t_tt_bulletin_board_restrictions[0].bbres_deny_everyone_inactivation_b;
            // FindBybbr_id looks the row up by key in the whole table, not through the filtered
            // view.
            bool currentUserDifferentThanAuthor = (CurrentSessionData.LoggedUserId != dsBBRequests.BBRequests.FindBybbr_id(BbrId).bbr_emp_id);
            SetStatusGroupRadioListVisibility(denyInactivationByOthers, currentUserDifferentThanAuthor);
            SetControlsForCurrentUser(currentUserDifferentThanAuthor);
            //
            btnAddActivity.Attributes.Add("onclick", GetBulletinBoardAddActivityDialogJavaScript("?bbr_id=" + BbrId));
            btnOK.Attributes.Add("onclick", GetOKButtonClickedJavaScript());
            if (Page.IsPostBack)
                UpdateDataSet();
            else
                DataBind();
            dgActivities.DataBind();
            CheckBulletinBoardRestrictions();
            // The radio list is locked only when inactivation by others is denied and the user is
            // not the author.
            rbStatus.Enabled = !denyInactivationByOthers || !currentUserDifferentThanAuthor;
        }

        /// <summary>
        /// The dialog call is followed by Form1.submit(), so once the modal dialog closes the page
        /// posts back and rebinds its grids.
        /// </summary>
        private string GetBulletinBoardAddActivityDialogJavaScript(string psGETMethodArguments)
        {
            string ps_JavaScriptCode = dalbenor.Tools.Tools.GetShowModalDialogJS("Edit Bulletin Board Details",
                "TripTrade/BulletinBoardAddActivity.aspx" + psGETMethodArguments, 300, 300);
            ps_JavaScriptCode += "Form1.submit();";
            return ps_JavaScriptCode;
        }

        /// <summary>
        /// An empty comment box shows an alert and returns false, which cancels the click.
        /// Otherwise the script sets returnValue to 'OK' for the opener and closes the dialog.
        /// </summary>
        private string GetOKButtonClickedJavaScript()
        {
            return "if(document.all." + edtComments.ClientID + ".value == ''){alert('Comment field can not be empty'); return false;} else{" +
                   "window.returnValue='OK'; window.close();}";
        }

        /// <summary>
        /// This function sets lbEmpId and lbEmpName visible/invisible depending on
        /// crew member information visibility rules setup on App.Server
        /// </summary>
        private void CheckBulletinBoardRestrictions()
        {
            // "BOTH" shows the id and name labels, "ID" only the id pair, and "NAME" only the name
            // pairs. Any other value hides all of them.
            string ps_BBRestrictionRule = MainConfiguration.GetDataSet.t_tt_bulletin_board_restrictions[0].bbres_crewmember_info_s;
            //
            lbEmpId.Visible = lbEmpIdData.Visible = ps_BBRestrictionRule == "BOTH" || ps_BBRestrictionRule == "ID";
            lbEmpFName.Visible = lbEmpFNameData.Visible = lbEmpLName.Visible = lbEmpLNameData.Visible = ps_BBRestrictionRule == "BOTH" || ps_BBRestrictionRule == "NAME";
        }

        /// <summary>
        /// The new request is owned by the logged user and starts with status "ACT". The method
        /// returns the bbr_id the row holds once it is added to the table.
        /// </summary>
        private int AddNewBBRequest()
        {
            BulletinBoardDataSet.BBRequestsRow newBBRequest = dsBBRequests.BBRequests.NewBBRequestsRow();
            newBBRequest.bbr_emp_id = CurrentSessionData.LoggedUserId;
            newBBRequest.bbr_emp_first_name_s = CurrentSessionData.LoggedUserFirstName;
            newBBRequest.bbr_emp_last_name_s = CurrentSessionData.LoggedUserLastName;
            newBBRequest.bbr_status_symbol_s = "ACT";
            dsBBRequests.BBRequests.AddBBRequestsRow(newBBRequest);
            return newBBRequest.bbr_id;
        }

        /// <summary>
        /// For id 42 the filters become "bbr_id = 42" and "act_bbr_id = 42". UpdateDataSet and the
        /// delete handler then read the request as row 0 of the edit view.
        /// </summary>
        private void SetFilter(int piBbrId)
        {
            dtvBBRequestToEdit.RowFilter = "bbr_id = " + piBbrId;
            dtvBBRequestActivities.RowFilter = "act_bbr_id = " + piBbrId;
        }

        /// <summary>
        /// This method is needed because if widow is opened as a modal dialog
        /// with the use of window.showModalDialog function
        /// after closing, the opener window checks the returned value of closed window
        /// </summary>
        private void CloseClientWindow()
        {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript",
                "<script>window.close()</script>");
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
		
		private void InitializeComponent()
		{    
            this.dsBBRequests = new BulletinBoardDataSet();
            this.dtvBBRequestToEdit = new System.Data.DataView();
            this.dtvBBRequestActivities = new System.Data.DataView();
            this.dsDictBBStatuses = new DictionaryDataset();
            this.dtvDictBBStatuses = new System.Data.DataView();
            ((System.ComponentModel.ISupportInitialize)(this.dsBBRequests)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvBBRequestToEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvBBRequestActivities)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsDictBBStatuses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvDictBBStatuses)).BeginInit();
            this.dgActivities.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgActivities_DeleteCommand);
            // 
            // dsBBRequests
            // 
            this.dsBBRequests.DataSetName = "dsBBRequests";
            this.dsBBRequests.Locale = new System.Globalization.CultureInfo("en-US");
            // 
            // dtvBBRequestToEdit
            // 
            this.dtvBBRequestToEdit.Table = this.dsBBRequests.BBRequests;
            // 
            // dtvBBRequestActivities
            // 
            this.dtvBBRequestActivities.Table = this.dsBBRequests.Activities;
            // 
            // dsDictBBStatuses
            // 
            this.dsDictBBStatuses.DataSetName = "DictionaryDataset";
            this.dsDictBBStatuses.Locale = new System.Globalization.CultureInfo("en-US");
            // 
            // dtvDictBBStatuses
            // 
            this.dtvDictBBStatuses.RowFilter = "DICT_SYMBOL_S=\'\'";
            ((System.ComponentModel.ISupportInitialize)(this.dsBBRequests)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvBBRequestToEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvBBRequestActivities)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsDictBBStatuses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtvDictBBStatuses)).EndInit();

		}
		#endregion

        /// <summary>
        /// Each field is written only when it differs from the form, so an untouched request stays
        /// Unchanged, and a null comment with an empty box stays null. The audit user is stamped
        /// only on Modified rows, so a newly added row, which stays Added, gets none.
        /// </summary>
        private void UpdateDataSet()
        {
            BulletinBoardDataSet.BBRequestsRow rowBbRequest =
                (BulletinBoardDataSet.BBRequestsRow)dtvBBRequestToEdit[0].Row;
            if ((rowBbRequest.Isbbr_comments_sNull() && edtComments.Text != "") || (!rowBbRequest.Isbbr_comments_sNull() && rowBbRequest.bbr_comments_s != edtComments.Text))
                rowBbRequest.bbr_comments_s = edtComments.Text;
            //
            if (rowBbRequest.bbr_status_symbol_s != rbStatus.SelectedValue)
                rowBbRequest.bbr_status_symbol_s = rbStatus.SelectedValue;
            if (rowBbRequest.bbr_consent_b != chkConsented.Checked)
                rowBbRequest.bbr_consent_b = chkConsented.Checked;
            if (rowBbRequest.RowState == DataRowState.Modified)
                rowBbRequest.bbr_audit_mod_user_i = dalbenor.Tools.CurrentSessionData.LoggedUserId;
        }

        /// <summary>
        /// Stores the dataset, already updated by Page_Load, back in session for the next request.
        /// </summary>
        protected void btnAddActivity_Click(object sender, System.EventArgs e)
        {
            Session["dsBBRequests"] = dsBBRequests;
        }

        protected void btnOK_Click(object sender, System.EventArgs e)
        {
            Session["dsBBRequests"] = dsBBRequests;
        }

        /// <summary>
        /// Deletes the activity at the item's DataSetIndex from the filtered activities view. The
        /// empty BeginEdit/EndEdit on an Unchanged request row lets the request count as edited
        /// when only its activities changed.
        /// </summary>
        private void dgActivities_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            dtvBBRequestActivities.Delete(e.Item.DataSetIndex);
            if (dtvBBRequestToEdit[0].Row.RowState == DataRowState.Unchanged)
            {
                dtvBBRequestToEdit[0].Row.BeginEdit();
                dtvBBRequestToEdit[0].Row.EndEdit();
            }
            dgActivities.DataBind();
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            CloseClientWindow();
        }

        /// <summary>
        /// The getter unboxes, so it needs the value set on first load.
        /// </summary>
        private int BbrId
        {
            get { return (int)ViewState["BbrId"]; }
            set { ViewState["BbrId"] = value; }
        }

        /// <summary>
        /// Only when inactivation by others is denied and the user is not the author is "IACT" left
        /// out, leaving "ACT" and "ACKNO". Every other case offers all three statuses from the
        /// "REQ-GRP-STATUS" dictionary subset.
        /// </summary>
        private void SetStatusGroupRadioListVisibility(bool denyInactivationByOthers, bool currentUserDifferentThanAuthor)
        {
            string[] stringsStatusSymbols = new string[0];

            if (denyInactivationByOthers)
                if (currentUserDifferentThanAuthor)
                    stringsStatusSymbols = new string[] { "ACT",
                                                          "ACKNO" };
                else
                    stringsStatusSymbols = new string[] { "ACT",
                                                          "IACT",
                                                          "ACKNO" };
            else
                stringsStatusSymbols = new string[] { "ACT",
                                                      "IACT",
                                                      "ACKNO" };

            this.dsDictBBStatuses = Dictionary.Instance.CreateSubsetDataSet("REQ-GRP-STATUS", stringsStatusSymbols);
        }

        /// <summary>
        /// The author edits comments, adds activities and sees the grid's first column, while only
        /// non-authors get the consent box. Once a consent employee id is recorded, the box stays
        /// enabled only for that employee. With consent id 17, user 17 keeps it, user 18 loses it,
        /// and the author never has it.
        /// </summary>
        private void SetControlsForCurrentUser(bool currentUserDifferentThanAuthor)
        {
            edtComments.ReadOnly = currentUserDifferentThanAuthor;
            btnAddActivity.Enabled = !currentUserDifferentThanAuthor;
            chkConsented.Enabled = currentUserDifferentThanAuthor;
            dgActivities.Columns[0].Visible = !currentUserDifferentThanAuthor;

            if (dtvBBRequestToEdit.Count > 0 && dtvBBRequestToEdit[0]["bbr_emp_id_consent"] != DBNull.Value)
                chkConsented.Enabled = chkConsented.Enabled && (int)dtvBBRequestToEdit[0]["bbr_emp_id_consent"] == CurrentSessionData.LoggedUserId;

        }
	}
}
