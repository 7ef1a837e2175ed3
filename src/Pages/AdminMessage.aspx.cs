/*
 * Shows why a user landed here, then ends their session. Under SICLock it chooses one text. A
 * blocked application comes first; next, a visitor without the admin flag whose session is not
 * shutting down is told they are not authorized; everyone else gets the shutdown notice.
 */
using System;

namespace dalbenor.Pages {
    
    
    public class AdminMessage : System.Web.UI.Page {
        
        /// <summary>
        /// Label1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label1;
        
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
        /// lbMessage control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lbMessage;
        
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
            lock(Application["SICLock"]) {
                // In the else-if below, && stops at the admin flag test, so admins never reach the
                // lookup of their own entry by session id and fall through to the shutdown text.
                if (((SessionInfoCollection)Application["SessionInfoCollection"]).AppBlocked) {
                    lbMessage.Text = "Application has been blocked by Administrator.";
                } else if (Session["AdminAuthorized"] == null && ((SessionInfoCollection)Application["SessionInfoCollection"])[Session.SessionID].Status != SessionStatus.ShutdownInProgress) {
                    lbMessage.Text = "You are not authorized to visit this page.<br>\r\n\t\t\t\t\t\t             If you are an Administrator, please sign in again.";
                } else {
                    lbMessage.Text = "Your session has been shutdown by Administrator.";
                }
            }

            // Runs for every outcome, so the visitor must sign in again, including an
            // administrator sent here by the Admin page's redirect.
            Session.Abandon();        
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

        }
        #endregion
    }
}
