using System;
using System.Configuration;

namespace dalbenor
{
    /// <summary>
    /// Leaves the site for the destination the Header's link was set up for.
    /// </summary>
    public class Redirections : System.Web.UI.Page
    {
        /// <summary>Session key of the pending redirection.</summary>
        public const string CurrentRedirection = "CurrentRedirection";
        public const string FLiCARedirection = "FLiCA";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if ((string)Session[CurrentRedirection] == FLiCARedirection)
            {
                Session.Remove(CurrentRedirection);
                Response.Redirect(ConfigurationManager.AppSettings["FLiCABaseDestinationLink"]);
            }
            Response.Redirect(Tools.Tools.CreateLink("ctwcmainmenu.aspx"));
        }
    }
}
