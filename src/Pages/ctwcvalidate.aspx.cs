/*
 * Runs sign-in on page load along three paths. A userName query string re-caches the menu of a
 * user already signed in during this session. singleSignOn=true takes the credentials from the
 * session, and otherwise they come from the posted form. Once Validate.ValidateUser returns XML,
 * its first t_user row supplies the group and security type used to cache the main menu, the
 * CrewMenu and Notifications cookies, and the session keys that other pages read. The user name is
 * also recorded on this session's SessionInfo entry under a shared application lock. Every failure
 * goes through Fail.
 */
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Web;
using dalbenor.Tools;

namespace dalbenor.Pages
{
    /// <summary>
    /// Sign-in: validates the user through the validation component (WEBCTWVALID) and stores what
    /// the other pages read about the signed-in user, then shows the main menu. The login form
    /// (ctwc.aspx) transfers here with userName and password posted; the single sign-on branch
    /// comes with ?singleSignOn=true and the credentials in the session; ?userName=&lt;id&gt; reloads
    /// the menu of a user already signed in in this session.
    /// </summary>
    public class ctwcvalidate : System.Web.UI.Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            Validate val = new Validate();
            if (Request.QueryString["userName"] != null)
            {
                HttpCookie cookie = Request.Cookies["CrewMenu"];
                // All three must hold: the session is signed in, the id in the query equals
                // CurrentSessionData.LoggedUserId, and the CrewMenu cookie, which supplies group
                // and type, is present.
                if ((string)Session["UserLoggedIn"] != "true" || Request.QueryString["userName"] != CurrentSessionData.LoggedUserId.ToString() || cookie == null)
                {
                    // Fail ends the request through Response.Redirect, so nothing below it runs;
                    // otherwise the null cookie would be read on the next line.
                    Fail("Please sign in.");
                }
                CacheMainMenu(val, cookie["groupid"], cookie["securitycrewtype"]);
                // The redirect ends the request, so the sign-in code below runs only when there is
                // no userName in the query.
                Response.Redirect("ctwcmainmenu.aspx");
            }

            string sUserName, sPassword;
            if (Request.QueryString["singleSignOn"] == "true")
            {
                // Convert.ToString turns a missing session value into "", which the check below
                // rejects.
                sUserName = Convert.ToString(Session["singleSignOnUserID"]);
                sPassword = Convert.ToString(Session["singleSignOnPassword"]);
            }
            else
            {
                sUserName = Request.Form["userName"];
                sPassword = Request.Form["password"];
            }
            if (string.IsNullOrEmpty(sUserName) || string.IsNullOrEmpty(sPassword))
            {
                Fail("Please enter your user name and password.");
            }

            // Only the user name is trimmed; the password is passed exactly as typed.
            string sXml = val.ValidateUser(sUserName.Trim(), sPassword);
            if (sXml == "")
            {
                Fail(val.LastErrorMessage);
            }
            DataSet ds = new DataSet();
            ds.ReadXml(new StringReader(sXml));
            // ReadXml infers tables from element names; this expects a t_user table with at least
            // one row and uses the first.
            DataRow user = ds.Tables["t_user"].Rows[0];
            string sGroupId = (string)user["group_id_s"];
            string sSecurityCrewType = (string)user["security_type_s"];
            // The menu is cached before any cookie or session value is set, so a user without a
            // menu is rejected with nothing stored.
            CacheMainMenu(val, sGroupId, sSecurityCrewType);

            HttpCookie crewMenu = new HttpCookie("CrewMenu");
            crewMenu["useridstr"] = (string)user["user_name_s"];
            crewMenu["groupid"] = sGroupId;
            crewMenu["securitycrewtype"] = sSecurityCrewType;
            // The 30-day lifetime keeps group and type available for a later ?userName= reload.
            // The Notifications cookie below has no Expires, so it lasts only for the browser
            // session.
            crewMenu.Expires = DateTime.Now.AddDays(30);
            Response.Cookies.Add(crewMenu);

            string sFirstOperationalDate = "", sPeriodsText = "", sCurrentPeriod = "";
            int iPeriodWidth = 0;
            // All four values are filled by ref; only the current period is used here.
            val.getAllPeriodInfo(ref sFirstOperationalDate, ref sPeriodsText, ref iPeriodWidth, ref sCurrentPeriod);
            HttpCookie notifications = new HttpCookie("Notifications");
            notifications["Period"] = sCurrentPeriod;
            Response.Cookies.Add(notifications);

            Session["UserValidated"] = user["user_name_s"];
            Session["UserLoggedIn"] = "true";
            Session["UserHeadingInfo"] = user["first_name_s"] + " " + user["last_name_s"];
            Session["LoggedUserId"] = Convert.ToInt32(user["emp_id_i"]);
            Session["LoggedUserFirstName"] = user["first_name_s"];
            Session["LoggedUserLastName"] = user["last_name_s"];
            Session["LoggedUserExternalId"] = user["external_id_s"];
            // Convert.ToBoolean parses "true"/"false" text and throws FormatException on anything
            // else; the key is only set when the value is true.
            if (Convert.ToBoolean(user["admin_b"]))
            {
                Session["AdminAuthorized"] = true;
            }

            bool lockTaken = false;
            try
            {
                // The ref lockTaken form lets the finally block exit only if the lock was
                // acquired. Application["SICLock"] must be a shared non-null object.
                Monitor.Enter(Application["SICLock"], ref lockTaken);
                // The lookup is by session id; when there is no entry for this session, nothing is
                // recorded.
                SessionInfo sessionInfo = ((SessionInfoCollection)Application["SessionInfoCollection"])[Session.SessionID];
                if (sessionInfo != null)
                {
                    sessionInfo.UserName = (string)user["user_name_s"];
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(Application["SICLock"]);
                }
            }

            Response.Redirect("ctwcmainmenu.aspx");
        }

        private void CacheMainMenu(Validate pVal, string psGroupId, string psSecurityCrewType)
        {
            string sMenuXml = pVal.GetMainMenuXml(psGroupId, psSecurityCrewType);
            // "" from the component means failure; its message is shown on the login page.
            if (sMenuXml == "")
            {
                Fail(pVal.LastErrorMessage);
            }
            Tools.Tools.addMainMenuToCache(psGroupId, psSecurityCrewType, sMenuXml);
        }

        /// <summary>Back to the login page, which shows the reason.</summary>
        private void Fail(string psReason)
        {
            // The reason goes through the session because the redirect carries only LoginError=1.
            Session["strLastErrorMessage"] = psReason;
            Response.Redirect("ctwc.aspx?LoginError=1");
        }
    }
}
