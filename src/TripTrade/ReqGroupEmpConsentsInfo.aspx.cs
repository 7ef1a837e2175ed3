/*
 * Shows one request group and the employee decisions recorded for it, read from a requests data
 * set kept in session state rather than loaded here. Page_Load takes the group id from the ReqgId
 * query string and filters the group view on reqg_id and the decisions view on reqd_reqg_id with
 * it. It then binds the page, so the labels and the dgDecisions grid see only that group's rows.
 */
using System;

namespace dalbenor.TripTrade
{
	public class ReqGroupEmpConsentsInfo
		: System.Web.UI.Page
	{
		#region	--- Web Controls ----------------
		protected dalbenor.TripTrade.Tools.RequestsDataSet dsRequests;
		protected System.Data.DataView dtvRequestGroup;
		protected System.Data.DataView dtvDecisions;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.Label Label10;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label Label11;
		protected System.Web.UI.WebControls.Label Label12;
		protected dalbenor.Controls.DataGrid.DataGrid dgDecisions;
		#endregion ------------------------------

		protected void Page_Load(
			object sender,
			System.EventArgs e)
		{
			// The session copy replaces the empty data set built in InitializeComponent, which is
			// why both views are pointed at its tables again below.
			dsRequests = (dalbenor.TripTrade.Tools.RequestsDataSet)Session["dsRequests"];

			// A missing ReqgId converts to 0 and filters on id 0; a non-numeric one throws
			// FormatException.
			int iReqgId = Convert.ToInt32(Request.QueryString["ReqgId"]);

			dtvRequestGroup.Table = dsRequests.t_tt_request_groups;
			dtvRequestGroup.RowFilter = "reqg_id = " + iReqgId;

			dtvDecisions.Table = dsRequests.t_tt_request_employee_decisions;
			dtvDecisions.RowFilter = "reqd_reqg_id = " + iReqgId;

			this.DataBind();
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
			this.dsRequests = new dalbenor.TripTrade.Tools.RequestsDataSet();
			this.dtvRequestGroup = new System.Data.DataView();
			this.dtvDecisions = new System.Data.DataView();
			((System.ComponentModel.ISupportInitialize)(this.dsRequests)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dtvRequestGroup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dtvDecisions)).BeginInit();
			// 
			// dsRequests
			// 
			this.dsRequests.DataSetName = "dsRequests";
			this.dsRequests.Locale = new System.Globalization.CultureInfo("en-US");
			// 
			// dtvRequestGroup
			// 
			this.dtvRequestGroup.Table = this.dsRequests.t_tt_request_groups;
			// 
			// dtvDecisions
			// 
			this.dtvDecisions.Table = this.dsRequests.t_tt_request_employee_decisions;
			((System.ComponentModel.ISupportInitialize)(this.dsRequests)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dtvRequestGroup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dtvDecisions)).EndInit();

		}
		#endregion
		
		protected void dgDecisions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}
	}
}
