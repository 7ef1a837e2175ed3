/*
 * Shows one employee's details in a pop-up page. After a sign-in check, Page_Load takes the
 * employee id from the query string and the bid period from session, loads dsEmpInfo for them and
 * binds the whole page. Any failure is appended to lbErrorMessage instead of propagating.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Globalization;
namespace dalbenor.TripTrade
{
	/// <summary>
	/// Summary description for EmployeeInfo.
	/// </summary>
	public class EmployeeInfo : System.Web.UI.Page
	{
        protected dalbenor.TripTrade.Tools.EmployeeInfosDataSet dsEmpInfo;
        
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbErrorMessage;
        protected System.Web.UI.WebControls.DataList lstEmployeeData;
        protected System.Web.UI.WebControls.Label Label15;
        protected dalbenor.Controls.DataGrid.DataGrid dgQualifications;
        protected System.Web.UI.WebControls.Label Label16;
        protected dalbenor.Controls.DataGrid.DataGrid dgContactInfo;
        protected System.Web.UI.WebControls.Button btnClose;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            dalbenor.Tools.Tools.CheckIfUserSignedIn();

            try 
            {	
                btnClose.Attributes.Add("onclick", "window.close()");

                // Convert.ToInt32 returns 0 when empid is absent and throws FormatException on
                // non-numeric text, which the catch below reports.
                int empId = Convert.ToInt32(Request.QueryString["empid"]);
                // This throws NullReferenceException, also caught below, when the session has no
                // BidPeriod.
                dsEmpInfo = dalbenor.TripTrade.Tools.EmployeeInfo.GetDataSetFromCOM(empId, Session["BidPeriod"].ToString());
                // Page-level DataBind binds every control, so the list and grids pick up the newly
                // assigned dsEmpInfo.
                this.DataBind();
	        }
	        catch(Exception ex)
	        {
	            lbErrorMessage.Text += "Page_Load:[" + ex.Message + "]\n";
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
            this.dsEmpInfo = new dalbenor.TripTrade.Tools.EmployeeInfosDataSet();
            ((System.ComponentModel.ISupportInitialize)(this.dsEmpInfo)).BeginInit();
            // 
            // dsEmpInfo
            // 
            this.dsEmpInfo.DataSetName = "dsEmpInfo";
            this.dsEmpInfo.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dsEmpInfo)).EndInit();

		}
		#endregion
	}
}
