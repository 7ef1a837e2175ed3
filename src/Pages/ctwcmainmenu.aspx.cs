/*
 * Shows the main menu for the group id and security crew type stored in the CrewMenu cookie,
 * taking the menu from the application's main menu cache. When that menu is not cached, the user
 * is redirected to ctwcvalidate.aspx with their logged user id. Without the cookie, the menu is
 * left unbound.
 */
using System;
using System.Web;

namespace dalbenor.Pages {
    
    
    public class ctwcmainmenu : System.Web.UI.Page {
        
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
        /// mainMenu control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.MainMenu mainMenu;
        
        /// <summary>
        /// Footer1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.Controls.Footer Footer1;
        protected void Page_Load(object sender, System.EventArgs e) {
            //Read cookie for group id
            HttpCookie cookie = Request.Cookies["CrewMenu"];

            if (cookie != null) {
                string groupID = cookie["groupid"];
                string securityCrewType = cookie["securitycrewtype"];
                // The two cookie values together select the cached menu; a missing cookie key
                // reads as null and is passed on unchanged.
                if (Tools.Tools.isMainMenuCached(groupID, securityCrewType)) {
                    //If cached then bind the menu content collection to the menu
                    Controls.Menu.PrimaryMenuItemCollection primaryMenuCollection = new Controls.Menu.PrimaryMenuItemCollection();
                    // Loads the cached content into a fresh collection before handing it to the
                    // menu control.
                    primaryMenuCollection.Load(Tools.Tools.getMainMenuFromCache(groupID, securityCrewType));
                    mainMenu.MenuItems = primaryMenuCollection;
                }
                else {
                    // Response.Redirect ends the request, so no menu is rendered on this path.
                    Response.Redirect("ctwcvalidate.aspx?userName=" + Tools.CurrentSessionData.LoggedUserId.ToString());
                }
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
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
