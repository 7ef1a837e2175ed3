using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using dalbenor.Controls.DataGrid;
using dalbenor.TripTrade.Tools;

namespace dalbenor.TripTrade
{
/// <summary>
	///	Creates a List of open time pairings to select from.
	/// </summary>
	public class TradeParametersOpenTimeSelection : System.Web.UI.UserControl
	{
   		protected System.Web.UI.WebControls.Button btnGetOTList;
		protected OpenTimeListDataSet dsOTList;
		protected System.Web.UI.WebControls.Label lbMessage;
		protected dalbenor.Controls.DataGrid.DataGrid dgOTList;
		protected System.Web.UI.WebControls.CheckBox chkOTSelected;

		/* ................................   PUBLIC PROPERTIES   ...................................*/

		/// <summary>
		///  Open time list dataset
		/// </summary>
		public OpenTimeListDataSet OpenTimeList
		{
			get
			{
				return dsOTList;
			}
		}



		/// <summary>
		/// Hash of previous OTList 
		/// </summary>
		private string LastOTParamsHashCode
		{
			get
			{
				// Held in ViewState, so it survives postbacks of this page only; the dataset
				// itself is kept in session.
				return (string)this.ViewState["LastOTParamsHashCode"];
			}
			set
			{
				this.ViewState["LastOTParamsHashCode"] = value;
			}
		}



		/* .................................   METHODS   .................................. */


		/// <summary>
		/// Display list of open time matching selections criterias 
		/// </summary>
		public void RefreshOTSelection(string psParamsHashCode,
				OpenTimeListDataSet pdsOTList)
		{
			// A new hash means the criteria changed and the fresh list replaces the old one,
			// dropping earlier checkbox choices. The same hash keeps the session list and applies
			// the grid checkboxes to it.
			if (LastOTParamsHashCode == null || LastOTParamsHashCode != psParamsHashCode) 
			{
				dsOTList = pdsOTList;
				LastOTParamsHashCode = psParamsHashCode;
				// The session key "dsOTList" is fixed, so every instance of this control in a
				// session shares the same list.
				Session["dsOTList"] = dsOTList;
			}
			else 
			{
				dsOTList = (OpenTimeListDataSet)Session["dsOTList"];
				UpdateDataSetFromGUI();
			}
			dgOTList.DataBind();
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
		/// Update cht datgrid rows in the dataset
		/// </summary>
		private void UpdateDataSetFromGUI() 
		{
			bool blnSelected;
			foreach (DataGridItem item in dgOTList.Items)
			{
				blnSelected = ((CheckBox)item.FindControl("chkOTSelected")).Checked;
				// DataSetIndex is the row index within the bound source, so the table must keep
				// the same row order as when the grid was bound.
				dsOTList.t_tt_open_time_list[item.DataSetIndex].ot_selected_b = blnSelected;
			}
			dsOTList.AcceptChanges();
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

		private void InitializeComponent()
		{
			this.dsOTList = new OpenTimeListDataSet();
			((System.ComponentModel.ISupportInitialize)(this.dsOTList)).BeginInit();
			// 
			// dsOTList
			// 
			this.dsOTList.DataSetName = "dsOTList";
			this.dsOTList.Locale = new System.Globalization.CultureInfo("en-US");
			((System.ComponentModel.ISupportInitialize)(this.dsOTList)).EndInit();

		}

		#endregion
	}
}
