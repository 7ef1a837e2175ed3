using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace dalbenor.Controls
{
	/// <summary>
	///		Summary description for Footer.
	/// </summary>
    public class Footer : System.Web.UI.UserControl
	{
        protected Label CopyrightLabel;
        protected HyperLink HyperLink1;

	    protected void Page_Load(object sender, System.EventArgs e)
		{
            // The end year is read from the server clock on each load, so the notice stays current
            // without edits.
            CopyrightLabel.Text = "Copyright (c) 1999-" + DateTime.Now.Year.ToString() + " Contoso Crew Systems Ltd. All Rights Reserved.";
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
