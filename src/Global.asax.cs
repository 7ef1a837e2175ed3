/*
 * Runs the request and session pipeline for the application. Application_Start copies settings
 * into application state, configures remoting, and creates the shared SessionInfoCollection
 * together with the SICLock object that guards it. Session_Start and Session_End add and remove
 * one SessionInfo per session ID. Before each page handler runs, the session's entry has its
 * activity time refreshed, and a session marked for shutdown or blocked is redirected to the admin
 * message page. Each handler here takes SICLock before touching the collection, so
 * Application_Start must have created both objects before any session event. Later stages turn 404
 * errors into a redirect and can strip whitespace from HTML responses.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Threading;

namespace dalbenor
{
	public class Global : System.Web.HttpApplication
	{
        /// <summary>
        /// Physical path of the application root, set once in Application_Start and used to locate
        /// the remoting configuration file.
        /// </summary>
        public static string ServerPath;
		
		public Global()
		{
			InitializeComponent();
		}	

		protected void Application_Start(Object sender, EventArgs e)
		{
            // Each setting is copied once at start, so code reading these Application entries sees
            // the values as they were then; a missing key stores null.
            Application["strINIPath"] = System.Configuration.ConfigurationManager.AppSettings["strINIPath"];
            Application["strCheckinDisabledIP"] = System.Configuration.ConfigurationManager.AppSettings["strCheckinDisabledIP"];
            Application["strCheckinEnabledIP"] = System.Configuration.ConfigurationManager.AppSettings["strCheckinEnabledIP"];
            Application["strDisabledCheckinMessage"] = System.Configuration.ConfigurationManager.AppSettings["strDisabledCheckinMessage"];
            Application["strTreatUserAsRemote"] = System.Configuration.ConfigurationManager.AppSettings["strTreatUserAsRemote"];
            Application["strLoginPage"] = System.Configuration.ConfigurationManager.AppSettings["strLoginPage"];
            Application["strEnableLogging"] = System.Configuration.ConfigurationManager.AppSettings["strEnableLogging"];
            Application["strEnableStats"] = System.Configuration.ConfigurationManager.AppSettings["strEnableStats"];
            Application["strCOMServerType"] = System.Configuration.ConfigurationManager.AppSettings["strCOMServerType"];
            Application["gManagingSessions"] = System.Configuration.ConfigurationManager.AppSettings["gManagingSessions"];
            Application["gServerName"] = System.Configuration.ConfigurationManager.AppSettings["gServerName"];
            Application["FLiCABaseDestinationLink"] = System.Configuration.ConfigurationManager.AppSettings["FLiCABaseDestinationLink"];

            ServerPath = Server.MapPath("~");
            // RemotingConfiguration.Configure may be called only once per application domain,
            // which is why it runs here, at start.
            System.Runtime.Remoting.RemotingConfiguration.Configure(ServerPath + "\\bin\\NETAllServers.exe.config", false);
            // for sessions management
            Application["SessionInfoCollection"] = new SessionInfoCollection();
            // The lock object must exist alongside the collection, because every handler passes
            // Application["SICLock"] to Monitor.Enter, which throws on null.
            Application["SICLock"] = new Object();
        }
 
		protected void Session_Start(Object sender, EventArgs e)
		{
            bool lockTaken = false;
            try
            {
                // Monitor.Enter sets lockTaken only once the lock is held, so the finally block
                // releases a lock only when this thread owns it.
                Monitor.Enter(Application["SICLock"], ref lockTaken);
                
                // for sessions management
                ((SessionInfoCollection)Application["SessionInfoCollection"]).AddSession(Session.SessionID);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(Application["SICLock"]);
                }
            }

            // ASP.NET does not keep a session that holds no values, so its ID can change on the
            // next request; storing a value fixes the ID, which keeps the entry added above
            // matched to later requests.
            Session["_dummy_"] = 0;
        }

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
            // Every response is marked no-cache, so browsers and proxies request pages again
            // instead of showing stored copies.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);

            // A request path containing the character with code 92, or a physical path that
            // GetFullPath would rewrite into another form, is refused before any handler runs.
            if (Request.Path.IndexOf(Convert.ToChar(92)) >= 0 || System.IO.Path.GetFullPath(Request.PhysicalPath) != Request.PhysicalPath)
            {
                // The exception ends the request here; Application_Error sees its 404 code and
                // redirects to the not-found page.
                throw new HttpException(404, "Not Found");
            }
        }

		protected void Application_EndRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_Error(Object sender, EventArgs e)
		{
            // A 404 thrown by a page arrives wrapped in HttpUnhandledException; it goes to the 404 page.
            HttpException inner = Server.GetLastError().GetBaseException() as HttpException;
            // Only 404s are handled here; other errors stay set and follow the normal ASP.NET
            // error handling.
            if (inner != null && inner.GetHttpCode() == 404)
            {
                // ClearError comes first so ASP.NET does not also render its own error page for
                // this exception.
                Server.ClearError();
                Response.Redirect(Tools.Tools.CreateLink("ctw404.aspx"));
            }
		}

		protected void Session_End(Object sender, EventArgs e)
        {
            // don't remove session info if the session time was changed
            if (Session["SessionTimeoutChanged"] != null)
            {
                // The flag is consumed so that the next end of this session removes the entry
                // normally; returning early keeps the SessionInfo, with its status, in the
                // collection.
                Session.Remove("SessionTimeoutChanged");
                return;
            }

            bool lockTaken = false;
            try
            {
                // Session_End runs outside any request, so it takes the same lock as request code;
                // Remove needs the ID to be present in the collection.
                Monitor.Enter(Application["SICLock"], ref lockTaken);
                
                // for sessions management
                ((SessionInfoCollection)Application["SessionInfoCollection"]).Remove(Session.SessionID);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(Application["SICLock"]);
                }
            }
        }

		protected void Application_End(Object sender, EventArgs e)
		{

		}
				
		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.PreRequestHandlerExecute += new System.EventHandler(this.Global_PreRequestHandlerExecute);
            this.PostRequestHandlerExecute += new EventHandler(Global_PostRequestHandlerExecute);
        }
		#endregion
   
        private void Global_PreRequestHandlerExecute(object sender, EventArgs e)
        {
            // Request.Path carries no query string, so the page name compares without parameters.
            string sPageName = Utils.General.GetPageName(Request.Path); // Path doesn't have query part
            SessionInfo sessionsInfo;
            bool lockTaken = false;
            // Handlers without session state (script resources) have no session to check.
            if (Context.Session == null)
            {
                return;
            }
            try
            {
                // for sessions management
                Monitor.Enter(Application["SICLock"], ref lockTaken);
                sessionsInfo = ((SessionInfoCollection)Application["SessionInfoCollection"])[Session.SessionID];

                if (sessionsInfo == null)
                {
                    // A session ID with no entry passes through unchecked.
                    return;
                }
                // Activity time is refreshed before the page check, so the exempt pages below also
                // count as activity.
                sessionsInfo.RefreshLastRequestTime();
                // These three pages open whatever the session status is; ToLower makes the
                // comparison case-insensitive.
                if (sPageName.ToLower() == "ctwc.aspx" || sPageName.ToLower() == "admin.aspx" || sPageName.ToLower() == "ctwcvalidate.aspx")
                {
                    return;
                }
                if (sessionsInfo.Status == SessionStatus.ReadyForShutdown ||
                    sessionsInfo.Status == SessionStatus.Blocked)
                {
                    // Status moves to ShutdownInProgress first, so this session's later requests
                    // are not redirected again. Response.Redirect ends the request by throwing
                    // ThreadAbortException, and the finally block still releases the lock.
                    sessionsInfo.Status = SessionStatus.ShutdownInProgress;
                    Response.Redirect(Tools.Tools.CreateLink("AdminMessage.aspx"));
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(Application["SICLock"]);
                }
            }
        }
        
        private void Global_PostRequestHandlerExecute(object sender, EventArgs e)
        {
            // Both comparisons are exact: a setting of "True", or a content type with a charset
            // suffix, leaves the response unfiltered.
            if (System.Configuration.ConfigurationManager.AppSettings["RemoveWhiteSpacesInResponseHTML"] == "true")
            {
                if (Response.ContentType == "text/html")
                {
                    // The new filter wraps the current one, so output passes through both.
                    Response.Filter = new Tools.ResponseWhiteSpacesRemover(Response.Filter);
                }
            }
        }
	}
}
