/*
 * Popup page that adds a pairing as an activity to one bulletin board request in the dataset
 * shared through Session["dsBBRequests"]. On first load it lists the bid periods, picks one from
 * session, the current period or the first item, and loads that period's pairings through the
 * remoting Pairings object into Session["dsPairings"] and a dropdown. Changing the period reloads
 * the pairings the same way. Submitting looks up the chosen pairing in the session copy, appends
 * an activity row for the request given by bbr_id, writes the dataset back to session and closes
 * the window.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dalbenor.Remoting;

using dalbenor.Tools;
using dalbenor.Tools.Dictionary;

using ComPlusPairings = Dalbenor.Remoting.Pairings;

namespace dalbenor.TripTrade
{
	public class BulletinBoardAddActivity : System.Web.UI.Page
	{
        protected BulletinBoardDataSet dsBulletinBoard;
        protected PairingsDataSet dsPairings;
        protected System.Web.UI.WebControls.DropDownList DropDownList1;
        /// <summary>
        /// Read from the query string on every load; it is both the new activity's parent id and
        /// the key used to find the request row.
        /// </summary>
        private int _iBbrId;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.DropDownList lstPairings;
        protected System.Web.UI.WebControls.Label lbErrorMessage;
        protected System.Web.UI.WebControls.Label Label2;
        protected dalbenor.Controls.DropDownList.DropDownList lstBidPeriods;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Replaces the designer-created dataset with the one the bulletin board page left
                // in session, so the new activity is added to that shared copy.
                this.dsBulletinBoard = (BulletinBoardDataSet)Session["dsBBRequests"];
                // Convert.ToInt32 returns 0 for a missing bbr_id.
                _iBbrId = Convert.ToInt32(Request.QueryString["bbr_id"]);
                if (!this.Page.IsPostBack)
                {
                    FillPeriods();
                    lstBidPeriods.DataBind();
                    // If neither session nor the current bid period gives a value, the first
                    // listed period's text is chosen and saved to session.
                    if (SelectedBidPeriod.Length == 0 && lstBidPeriods.Items.Count > 0)
                        SelectedBidPeriod = lstBidPeriods.Items[0].Text;
                    lstBidPeriods.SelectedValue = SelectedBidPeriod;
                    RefreshPairingsListBox();
                }
            }
            catch (Exception exc)
            {
                // Errors are appended to the label instead of failing the page; messages already
                // added by FillPairingsFromCOM appear before this one.
                this.lbErrorMessage.Text += exc.Message;
            }            
        }

        private void FillPeriods()
        {
            Validate val = new Validate();
            string sBidLine = "";
            string sPeriodText = "";
            string sDefaultPeriodId = "";
            int iMaxLength = 0;

            // All four values are filled, but only the period text and maximum item length feed
            // the list.
            val.getAllPeriodInfo(ref sBidLine, ref sPeriodText, ref iMaxLength, ref sDefaultPeriodId);
            lstBidPeriods.SetItemsByText(sPeriodText, iMaxLength);
        }

        private void FillPairingsFromCOM(string psBidPeriod)
        {
            ComPlusPairings prgCOM = null;
            try
            {
                prgCOM = new ComPlusPairings();
                prgCOM.INIPath = ConfigurationManager.AppSettings["strINIPath"];                
                string sXML = prgCOM.GetXML(CurrentSessionData.LoggedUserId, psBidPeriod);
                this.dsPairings = (PairingsDataSet)dalbenor.Tools.Tools.FillDataSet(sXML, new PairingsDataSet());
            }
            catch (Exception exc)
            {
                this.lbErrorMessage.Text += exc.Message + "<br>";
                if (prgCOM != null) this.lbErrorMessage.Text += prgCOM.LastErrorMessage;
                // Rethrown after the details are shown so the caller's handler also sees the
                // failure.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.dsBulletinBoard = new BulletinBoardDataSet();
            this.dsPairings = new PairingsDataSet();
            ((System.ComponentModel.ISupportInitialize)(this.dsBulletinBoard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsPairings)).BeginInit();
            // 
            // dsBulletinBoard
            // 
            this.dsBulletinBoard.DataSetName = "dsBulletinBoard";
            this.dsBulletinBoard.Locale = new System.Globalization.CultureInfo("en-US");
            // 
            // dsPairings
            // 
            this.dsPairings.DataSetName = "dsPairings";
            this.dsPairings.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dsBulletinBoard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsPairings)).EndInit();

		}
		#endregion

        #region Private methods
        private void AddNewActivity(int piPrgId)
        {
            // Reads the pairings from session because that copy was stored when the dropdown was
            // filled; a prg_id no longer in it makes the [0] lookup throw.
            this.dsPairings = (PairingsDataSet)Session["dsPairings"];
            PairingsDataSet.PairingsRow drPairings = (PairingsDataSet.PairingsRow)this.dsPairings.Pairings.Select("prg_id = " + piPrgId)[0];

            BulletinBoardDataSet.ActivitiesRow drNewActivity = this.dsBulletinBoard.Activities.NewActivitiesRow();
            drNewActivity.act_bbr_id = _iBbrId;
            drNewActivity.act_pairing_number_s = drPairings.prg_number_s;
            drNewActivity.act_start_time_d = drPairings.prg_date_d;
            drNewActivity.act_pairing_position_s = drPairings.prg_position_s;
            drNewActivity.act_type_i = 1;
            this.dsBulletinBoard.Activities.AddActivitiesRow(drNewActivity);
        }

        private void SetBBRequestEditState()
        {
            BulletinBoardDataSet.BBRequestsRow[] rows;
            // A request row with the given id has to exist, otherwise rows[0] throws.
            rows = (BulletinBoardDataSet.BBRequestsRow[])this.dsBulletinBoard.BBRequests.Select("bbr_id=" + _iBbrId);
            rows[0].BeginEdit();
            rows[0].EndEdit();
        }
        #endregion Private methods

        #region Event Handlers        
        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // SelectedValue is the prg_id string set when the dropdown was filled.
            AddNewActivity(Convert.ToInt32(this.lstPairings.SelectedValue));
            SetBBRequestEditState();
            // Storing the dataset back makes the new activity visible to the bulletin board page.
            Session["dsBBRequests"] = this.dsBulletinBoard;
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", "<script>window.close()</script>");
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Closes the popup without touching session, so nothing is added.
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", "<script>window.close()</script>");
        }

        private void RefreshPairingsListBox()
        {
            FillPairingsFromCOM(lstBidPeriods.SelectedValue);
            // The fetched pairings are cached so the submit postback can look up the selected one.
            Session["dsPairings"] = this.dsPairings;
            this.FillPairingsDropDownList();
        }

        protected void lstBidPeriods_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.RefreshPairingsListBox();
        }
        #endregion Event Handlers

        private void FillPairingsDropDownList()
        {
            // Cleared first so switching periods does not mix old and new pairings.
            this.lstPairings.Items.Clear();

            foreach (PairingsDataSet.PairingsRow dr in this.dsPairings.Pairings)
            {
                ListItem li = new ListItem();
                li.Value = dr.prg_id.ToString();
                // Text is the pairing number, the date in the session's date format and the
                // position, separated by spaces.
                li.Text = dr.prg_number_s + " " + dr.prg_date_d.ToString(CurrentSessionData.DateFormat)
                    + " " + dr.prg_position_s;
                this.lstPairings.Items.Add(li);
            }
            // An empty period leaves the dropdown disabled.
            this.lstPairings.Enabled = (this.lstPairings.Items.Count > 0);
        }

        #region Private properties
        private string SelectedBidPeriod
        {
            get
            {
                // A period stored in session takes precedence over the current bid period; the
                // setter keeps it for later requests.
                return Session["BidPeriod"]==null ? CurrentSessionData.CurrentBidPeriod : Session["BidPeriod"].ToString();
            }
            set { Session["BidPeriod"] = value; }
        }
        #endregion Private properties
    }
}
