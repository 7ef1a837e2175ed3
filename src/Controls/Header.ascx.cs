using System;
using System.ComponentModel;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using dalbenor.Tools;
using dalbenor.TripTrade.Tools;

using dalbenor.Utils;

namespace dalbenor.Controls
{
    /// <summary>
    ///		Summary description for Header.
    /// </summary>
    public class Header : System.Web.UI.UserControl
    {
        protected Label Label1;
        protected Label Label2;
        protected Label Label3;
        protected Label Label4;
        protected Label Label5;
        protected Label lblMessage;
        protected Label lblUserInfo;
        protected HyperLink HyperLinkHome;
        protected HtmlGenericControl HomeFLiCASeparator;
        protected HyperLink HyperLinkFLiCA;
        protected HtmlGenericControl SignOutFLiCASeparator;
        protected HyperLink HyperLinkSignOut;

        // if set to False the link tag will not be shown 
        protected bool _bShowItemSignOut = true;
        protected bool _bShowItemHome = true;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //Put user code to initialize the page here
            SessionInfoCollection sessionsCollection;
            string sSessionStatusMessage;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(Application["SICLock"], ref lockTaken);

                // for sessions management
                sessionsCollection = ((SessionInfoCollection)Application["SessionInfoCollection"]);
                // Reading Message has side effects: it starts the shutdown countdown and clears
                // the stored message, so it must run under the lock. A session missing from the
                // collection gives null here and throws.
                sSessionStatusMessage = sessionsCollection[Session.SessionID].Message;
                AddMessage(sSessionStatusMessage);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(Application["SICLock"]);
                }
            }

            HyperLinkHome.NavigateUrl = Tools.Tools.CreateLink("ctwcmainmenu.aspx");
            HyperLinkSignOut.NavigateUrl = Tools.Tools.CreateLink("ctwc.aspx");
            HyperLinkFLiCA.NavigateUrl = Tools.Tools.CreateLink("Redirections.aspx");

            HyperLinkHome.Visible = ShowItemHome;
            HyperLinkSignOut.Visible = ShowItemSignOut;
            HyperLinkFLiCA.Visible = ShowItemFLiCA;
            // Each separator shows only when links exist on both of its sides.
            HomeFLiCASeparator.Visible = ShowItemHome && (ShowItemFLiCA || ShowItemSignOut);
            SignOutFLiCASeparator.Visible = ShowItemFLiCA && ShowItemSignOut;

            // if its about to go to FLiCA, set the value to Session[Redirections.CurrentRedirection], otherwise let it empty since
            // its going to navigate out somewhere else, which invalidates the CurrentRedirection
            if (ShowItemFLiCA)
            {
                Session[Redirections.CurrentRedirection] = Redirections.FLiCARedirection;
            }
        }

        /// <summary>
        /// Messages are shown in lblMessage, one a line.
        /// </summary>
        public void AddMessage(string psMessage)
        {
            if (psMessage == null || psMessage == "")
            {
                return;
            }
            if (lblMessage.Text != "")
            {
                lblMessage.Text += "<br>";
            }
            lblMessage.Text += psMessage;
        }

        public void ClearMessages()
        {
            lblMessage.Text = "";
        }

        public bool ShowItemHome
        {
            get
            {
                return _bShowItemHome;
            }
            set
            {
                _bShowItemHome = value;
            }
        }

        public bool ShowItemSignOut
        {
            get
            {
                return _bShowItemSignOut;
            }
            set
            {
                _bShowItemSignOut = value;
            }
        }

        public bool ShowItemFLiCA
        {
            get
            {
                // The FLiCA link appears only when the base link setting is present and non-empty.
                string baseLink = System.Configuration.ConfigurationManager.AppSettings["FLiCABaseDestinationLink"];
                return (baseLink != null && baseLink != "");
            }
        }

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
    }
}
