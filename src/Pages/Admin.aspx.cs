/*
 * Administers the live user sessions held in the application-wide SessionInfoCollection. It lists
 * them, selects some, sends them a message, schedules or cancels their shutdown, blocks the
 * application and clears caches. Page_Load checks the admin flag, takes the shared collection and
 * copies the grid's checkboxes into each session's Selected flag. The button handlers then act on
 * checked rows, and Admin_PreRender finally rebinds the grid from the collection. Every access to
 * the collection happens under the object stored in Application["SICLock"], so that object and the
 * collection must be in application state before this page runs.
 */
using System;
using System.Web.UI.WebControls;

namespace dalbenor.Pages {
    
    
    public class Admin : System.Web.UI.Page {
        
        /// <summary>
        /// Label5 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label5;
        
        /// <summary>
        /// butSetSessionTimout control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Button butSetSessionTimout;
        
        /// <summary>
        /// Label6 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label6;
        
        /// <summary>
        /// Label7 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label7;
        
        /// <summary>
        /// Reference to the shared collection taken in Page_Load; changes made through it are seen
        /// by every request that reads the same application entry.
        /// </summary>
        private SessionInfoCollection sessionsInfo = null;
        
        /// <summary>
        /// Form1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        
        /// <summary>
        /// Header1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.Controls.Header Header1;
        
        /// <summary>
        /// grdSessionsInfo control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.DataGrid grdSessionsInfo;
        
        /// <summary>
        /// butBlockCW control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Button butBlockCW;
        
        /// <summary>
        /// butUnblockCW control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Button butUnblockCW;
        
        /// <summary>
        /// butShutdown control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Button butShutdown;
        
        /// <summary>
        /// butAbortShutdown control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Button butAbortShutdown;
        
        /// <summary>
        /// butBroadcast control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Button butBroadcast;
        
        /// <summary>
        /// butSelectAll control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Button butSelectAll;
        
        /// <summary>
        /// butRefresh control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Button butRefresh;
        
        /// <summary>
        /// Label4 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label4;
        
        /// <summary>
        /// txtMessage control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtMessage;
        
        /// <summary>
        /// Label3 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label3;
        
        /// <summary>
        /// txtShutdownTimeout control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtShutdownTimeout;
        
        /// <summary>
        /// Label1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label1;
        
        /// <summary>
        /// lbInformation control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lbInformation;
        
        /// <summary>
        /// btnRefreshCache control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnRefreshCache;
        
        /// <summary>
        /// Footer1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.Controls.Footer Footer1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // By default Response.Redirect ends the request here, so nothing below runs for a
            // visitor without the admin flag.
            if (Session["AdminAuthorized"] == null) {
                Response.Redirect(Tools.Tools.CreateLink("AdminMessage.aspx"));
            }

            // Locking on a null object throws, so every admin request fails if the SICLock entry
            // is missing.
            lock(Application["SICLock"]) {
                sessionsInfo = ((SessionInfoCollection)(Application["SessionInfoCollection"]));
            }      

            // Runs before any click handler, so the selections in the posted grid are already in
            // the collection when a button acts or when PreRender rebinds.
            UpdateSelectedSessions();
            // Hides the information label at the start of each request; handlers that report
            // something make it visible again.
            SetInformation(null);
        }

        /// <summary>
        /// On postback the grid rows come back from view state; rows whose session no longer exists
        /// in the collection are skipped.
        /// </summary>
        private void UpdateSelectedSessions()
        {
            lock(Application["SICLock"]) {
                foreach(DataGridItem item in grdSessionsInfo.Items) {
                    string sSessionID = ((Label)item.FindControl("lbSessionID")).Text;
                    if (sessionsInfo.IfExists(sSessionID)) {
                        bool b = ((CheckBox)item.FindControl("cbSelected")).Checked;
                        sessionsInfo[sSessionID].Selected = b;
                    }
                }                
            }
        }
        /// <summary>
        /// Passing null only hides the label. Each message gets the prefix "&amp;nbsp;- " and is
        /// separated from an earlier one by "&lt;br/&gt;", so two calls with A and B give
        /// "&amp;nbsp;- A&lt;br/&gt;&amp;nbsp;- B".
        /// </summary>
        private void SetInformation(string psInformation)
        {
            lbInformation.Visible = psInformation != null;
            if (psInformation == null)
                return;
            if (lbInformation.Text != "" && lbInformation.Text != null)
                lbInformation.Text += "<br/>";
            lbInformation.Text += "&nbsp;- " + psInformation;
        }
        /// <summary>
        /// Reads the posted checkboxes, not the collection, so it reflects exactly what the user
        /// ticked on this postback.
        /// </summary>
        private bool IfAnySessionSelected()
        {
            foreach(DataGridItem item in grdSessionsInfo.Items) {
                if (((CheckBox)item.FindControl("cbSelected")).Checked)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Every requested check runs even after one fails, so all failure messages appear
        /// together; the result is true only when none failed. piTimeout stays 0 unless the timeout
        /// is checked and valid; it is in minutes.
        /// </summary>
        private bool Validate(bool pbSelection, bool pbMessage, bool pbTimeout, out ushort piTimeout)
        {
            bool b = true;
            piTimeout = 0;

            if (pbTimeout) {
                try {
                    // Blank, non-numeric, negative or over-65535 input throws here and is reported
                    // by the catch below, as the range check is.
                    piTimeout = Convert.ToUInt16(txtShutdownTimeout.Text);
                    // Shutdown takes the timeout in seconds as a UInt16, which holds at most 1092 minutes.
                    if (piTimeout > ushort.MaxValue / 60)
                        throw new OverflowException();
                } catch {
                    SetInformation("Shutdown timeout is required and must be integer value.");
                    b = false;
                }                
            }

            if (pbMessage) {
                // Only an empty message fails; text of spaces alone passes.
                if (txtMessage.Text == "" || txtMessage.Text == null) {
                    SetInformation("Shutdown reason (message) is required field.");
                    b = false;
                }
            }

            if (pbSelection) {
                if (!IfAnySessionSelected()) {
                    SetInformation("No session has been selected. No action has been taken.");
                    b = false;
                }
            }

            return b;
        }
        /// <summary>
        /// Overload for actions that need no timeout; the timeout output is discarded.
        /// </summary>
        private bool Validate(bool pbSelection, bool pbMessage)
        {
            ushort iTimeout;
            return Validate(pbSelection, pbMessage, false, out iTimeout);
        }
        /// <summary>
        /// Left empty because the postback alone refreshes the page: Page_Load stores the
        /// selections and Admin_PreRender rebinds the grid from the current collection.
        /// </summary>
        protected void butRefresh_Click(object sender, System.EventArgs e)
        {

        }

        protected void butShutdown_Click(object sender, System.EventArgs e)
        {
            ushort iTimeout;
            if (!Validate(true, true, true, out iTimeout))
                return;

            // Each checked row gets the message first, then the shutdown call with the delay in
            // seconds.
            foreach(DataGridItem item in grdSessionsInfo.Items) {
                bool b = ((CheckBox)item.FindControl("cbSelected")).Checked;
                if (b) {
                    string sSessionID = ((Label)item.FindControl("lbSessionID")).Text;
                    // Converts minutes to seconds, so 20 becomes 1200; Validate keeps the product
                    // within a ushort.
                    ushort iSeconds = (ushort)(iTimeout * 60);
                    // The lock is taken once per row, so other requests can run between two
                    // sessions.
                    lock(Application["SICLock"]) {
                        sessionsInfo[sSessionID].Message = txtMessage.Text;
                        sessionsInfo[sSessionID].Shutdown(iSeconds);                         
                    }
                }
            }	
        }

        protected void butAbortShutdown_Click(object sender, System.EventArgs e)
        {
            // Needs at least one selected session, but neither a message nor a timeout.
            if (!Validate(true, false))
                return;        
            
            foreach(DataGridItem item in grdSessionsInfo.Items) {
                string sSessionID = ((Label)item.FindControl("lbSessionID")).Text;
                bool b  = ((CheckBox)item.FindControl("cbSelected")).Checked;
                lock(Application["SICLock"]) {
                    // Only sessions waiting for shutdown return to Active; active sessions and
                    // those already shutting down are left as they are.
                    if (b)
                        if (sessionsInfo[sSessionID].Status == SessionStatus.WaitingForShutdown)
                            sessionsInfo[sSessionID].Status = SessionStatus.Active;
                }
            }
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
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.grdSessionsInfo.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.grdSessionsInfo_ItemDataBound);
            this.PreRender += new System.EventHandler(this.Admin_PreRender);
        }
        #endregion

        protected void butBroadcast_Click(object sender, System.EventArgs e)
        {
            if (!Validate(true, true))
                return;

            // Goes row by row like shutdown, and the same checked rows receive txtMessage.Text.
            foreach(DataGridItem item in grdSessionsInfo.Items) {
                bool b = ((CheckBox)item.FindControl("cbSelected")).Checked;
                if (b) {
                    string sSessionID = ((Label)item.FindControl("lbSessionID")).Text;
                    lock(Application["SICLock"]) {
                        // Setting Message alone changes no session status.
                        sessionsInfo[sSessionID].Message = txtMessage.Text;
                    }
                }
            }	
        }

        protected void butBlockCW_Click(object sender, System.EventArgs e)
        {
            // AdminMessage reads AppBlocked and, while it is set, shows the blocked text before
            // any other.
            lock(Application["SICLock"]) {
                SessionInfoCollection sic = ((SessionInfoCollection)(Application["SessionInfoCollection"]));
                sic.AppBlocked = true;
            }
        }

        protected void butUnblockCW_Click(object sender, System.EventArgs e)
        {
            lock(Application["SICLock"]) {
                SessionInfoCollection sic = ((SessionInfoCollection)(Application["SessionInfoCollection"]));
                sic.AppBlocked = false;
            }
        }

        protected void butSelectAll_Click(object sender, System.EventArgs e)
        {
            // Sets Selected in the shared collection for every session except the admin's own;
            // PreRender then rebinds the grid from the collection.
            lock(Application["SICLock"]) {
                foreach (SessionInfo si in sessionsInfo) {
                    if (Session.SessionID == si.SessionID)
                        continue;
                    si.Selected = true;
                }
            }
        }

        protected void Admin_PreRender(object sender, System.EventArgs e)
        {
            lock(Application["SICLock"]) {
                // Binding inside the lock stops other requests that take SICLock from changing the
                // collection while the grid enumerates it.
                grdSessionsInfo.DataSource = sessionsInfo;
                grdSessionsInfo.DataBind();
                // Checked on every rendering, so the blocked notice appears on each page view
                // while the flag is set.
                if (sessionsInfo.AppBlocked)
                    SetInformation("Application is blocked.");
            }
        }

        private void grdSessionsInfo_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Header, footer and pager rows lack the lbSessionID and cbSelected controls, so only
            // data rows are handled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
                string sSessionID  = ((Label)e.Item.FindControl("lbSessionID")).Text;
                // The admin's own row is tinted and its checkbox disabled. A disabled checkbox is
                // not posted and so reads unchecked, which means row-based actions never pick that
                // session.
                if (sSessionID == Session.SessionID) {
                    e.Item.BackColor = System.Drawing.Color.FromArgb(255, 255, 204);
                    ((CheckBox)e.Item.FindControl("cbSelected")).Enabled = false;                
                }
            }            
        }

        protected void btnRefreshCache_Click(object sender, System.EventArgs e)
        {
            // Clears the cache first; the employee list cache refresh below runs only when the
            // CMENTRDE default record exists and a current bid period is set.
            Tools.Tools.ClearApplicationCache();

            // clear and refresh employee list cache if relevant
            if (Tools.Tools.DefaultRecordExists("CMENTRDE")) {
                string bidPeriod = Tools.CurrentSessionData.CurrentBidPeriod;
                // An empty bid period skips the refresh.
                if (bidPeriod != "") {
                    TripTrade.EmployeeListCache empCache = new TripTrade.EmployeeListCache();
                    empCache.refreshCache(bidPeriod);
                }
            }
        }

    }
}
