/*
 * Serves the sign-in page. Each load keeps any stored error message, clears the session and
 * disables caching. It then either shows that error or tries single sign-on from a signed URL. A
 * valid signature with a timestamp newer than the last accepted one stores the credentials in
 * Session and transfers to ctwcvalidate.aspx. Otherwise the form is shown, with the user name
 * filled in from the CrewMenu cookie; the login button transfers to the same validation page.
 */
using System;
using dalbenor.Tools;

namespace dalbenor.Pages {
    
    
    public class ctwc : System.Web.UI.Page {
        
        /// <summary>
        /// login_form control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm login_form;
        
        /// <summary>
        /// userName control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox userName;
        
        /// <summary>
        /// password control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox password;
        
        /// <summary>
        /// loginButton control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Button loginButton;
        
        /// <summary>
        /// CopyRightLabel control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label CopyRightLabel;
        
        /// <summary>
        /// -1 means there is no user agent, or it does not contain "MSIE"; otherwise it holds the
        /// position of that text.
        /// </summary>
        int msieEngine = -1;

            public bool IsMsie
            {
                get
                {
                    return msieEngine > 0;
                }
            }

        protected void Page_Load(object sender, System.EventArgs e)
        {
			// Read before the Session.Clear below, which would otherwise drop it.
			String strLastErrorMessage = Session["strLastErrorMessage"] != null ? Session["strLastErrorMessage"].ToString() : "";

            Session.Clear();
		 	// Prevent caching of the logon page
		 	Response.CacheControl = "no-cache";
		 	Response.AddHeader("Pragma", "no-cache");

			Session["UserValidated"] = "";
			Session["UserLoggedIn"] =  "";
	        Session["UserHeadingInfo"] ="";
            
		 	// QueryString returns null for a missing key, so the error is cleared only when
		 	// LoginError is present with an empty value.
		 	if( Request.QueryString["LoginError"] == "")
		 	{
				Session["strLastErrorMessage"] = strLastErrorMessage = "";
		 	}

	        if (Request.UserAgent != null)
	        {
		        msieEngine = Request.UserAgent.IndexOf("MSIE");
	        }

            if (strLastErrorMessage != "")
            {
		        // A stored error skips the single sign-on attempt.
		        Response.Write("<center><font color='#FF0000'>" + strLastErrorMessage + "</font></center>");
            }
            else
            {
                SingleSignOnURLDecoder ssoDecoder = new SingleSignOnURLDecoder(Request.Url.ToString());

                if (ssoDecoder.isSignatureCorrect())
                {
                    DateTime timeStamp = SingleSignOnURLDecoder.convertStringTimeStampToDateTime(ssoDecoder.TimeStamp);

                    DateTime lastTimeStamp;
                    // The last accepted timestamp lives in the application-wide cache, shared by
                    // all users; with none stored yet, any valid timestamp counts as newer.
                    if (System.Web.HttpContext.Current.Cache["singleSignOnLastTimeStamp"] == null)
                        lastTimeStamp = DateTime.MinValue;
                    else
                        lastTimeStamp = (System.DateTime)System.Web.HttpContext.Current.Cache["singleSignOnLastTimeStamp"];

                    // Only strictly newer timestamps pass, so a signed URL already used, or any
                    // older one, is not accepted again.
                    if (timeStamp > lastTimeStamp)
                    {
                        Session["singleSignOnUserID"] = ssoDecoder.Credentials.CrewmemberId;
                        Session["singleSignOnPassword"] = ssoDecoder.Credentials.Password;
                        System.Web.HttpContext.Current.Cache.Insert("singleSignOnLastTimeStamp", timeStamp);
                        Server.Transfer("ctwcvalidate.aspx?singleSignOn=true");
                    }
                }
            }
			
			// This is not under the querystring test for login error
			// There is a bug where the cookie sometimes is not deleted when a user clicks login.
			// Even though the cookie is deleted before filling in the login information.
			if (Request.Cookies["CrewMenu"]  != null)
			{
				// A cookie without keys leaves userName as it is.
				if (Request.Cookies["CrewMenu"].HasKeys)
				{
					userName.Text = Request.Cookies["CrewMenu"]["useridstr"];
				}
			}
			else
			{
				userName.Text = "";
			}

            // Copyright period is from initial Copyright year to the current year.
            CopyRightLabel.Text = "Copyright " + System.DateTime.Now.Year + ", Example Systems Ltd. All rights reserved.";
        }

        /// <summary>
        /// Returns null when WEBCtwcText is unset; otherwise it returns the text for the requested
        /// position, where a leading "!" marks the top text. With "!Hi", top gives "Hi" and bottom
        /// gives ""; with "Hi", top gives "" and bottom gives "Hi".
        /// </summary>
        private String GetCtwcText(bool pbOnTop)
        {
            // Reading settings from configuration file. 
            String str = System.Configuration.ConfigurationManager.AppSettings["WEBCtwcText"];
            if (str == "" || str == null)
                return null;
            // One additional step is needed in the configuration tool in
            // order to avoid name conflicts for the settings.
            string first = str.Substring(0, 1);
            // && binds tighter than ||, so this reads as (top and prefixed) or (bottom and
            // unprefixed).
            if (pbOnTop && first == "!" || !pbOnTop && first != "!")
            {
                // Message for lower middle has no prefix so it is same as the setting:
                if (pbOnTop)
                    return str.Substring(1); // Remove the prefix
                else return str;
            }
            return "";
        }

        protected void loginButton_Click(object sender, System.EventArgs e)
        {
              
                // Validation happens on ctwcvalidate.aspx, which receives this request together
                // with its posted form.
                Server.Transfer("ctwcvalidate.aspx");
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

        }
        #endregion

    }
}
