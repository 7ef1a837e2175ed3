using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using dalbenor.Tools;
using dalbenor.Controls.Menu;

namespace dalbenor
{
	/// <summary>
	/// Summary description for Message.
	/// </summary>
	public class Message : System.Web.UI.Page
	{
		protected HtmlForm Form1;
		protected Controls.Header header;
		protected HorizontalMenu mnuHorizontal;
		protected Label lblMessage;
		protected Controls.Footer Footer1;

	    protected void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here

			lblMessage.Text = (string)Session["Message"];
			mnuHorizontal.Caption = "Message";

			// The back link appears only if a name was stored; its link is read with it and
			// expected to exist.
			if (Session["BackMenuItemName"] != null)
			{
				string sBackItemName = (string)Session["BackMenuItemName"];
				string sBackItemLink = (string)Session["BackMenuItemLink"];
				mnuHorizontal.Add(new MenuHLink(sBackItemName, Tools.Tools.CreateLink(sBackItemLink)));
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
