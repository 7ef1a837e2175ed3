/*
 * Shows fatigue units for the signed-in user. It takes the period from the "Notifications" cookie,
 * the date from the SelDate query value and the user id and security type from the session, passes
 * them to NetctwMs.GetFatigueUnits, and writes the result into Label1. Every exception is
 * swallowed, so the page always renders.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using dalbenor.Tools;
using Dalbenor.Remoting;
using System.Configuration;

namespace dalbenor
{
	public class ctwmsfatigue : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.Label Label;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label Label1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            try
            {
                // If the cookie is missing, this indexing throws and the outer catch leaves Label1
                // unchanged.
                string period = Request.Cookies["Notifications"]["Period"];
                int userId = CurrentSessionData.LoggedUserId;
                string midDate = Request.QueryString["SelDate"];
                char accessType = ' ';
                try
                {
                    accessType = CurrentSessionData.LoggedUserSecurityType;
                }
                catch (WrongCookieValueException)
                {
                    Label1.Text = "[ERR]\n Wrong user security type!";
                    throw;
                }


                NetctwMs proxy = new NetctwMs();
                proxy.INIPath = ConfigurationManager.AppSettings["strINIPath"];
                
                // The remote object reads its settings from the INI path in the "strINIPath" app
                // setting.
                Label1.Text = proxy.GetFatigueUnits(userId, accessType, midDate, period);
            }
            catch (Exception)
            { }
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
		}
		#endregion
    }
}
