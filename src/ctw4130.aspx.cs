/*
 * Lets a signed-in user choose a flight by number, departure date and cities, then sends the
 * search to ctw4130report.aspx as query-string values, after Page_Load has put the shared caption
 * in the session and the menu.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace dalbenor
{
	/// <summary>
	/// Flight locator: the flight to show in the crew report (ctw4130report.aspx).
	/// </summary>
	public class ctw4130 : System.Web.UI.Page
	{
		protected const string sAppCaption = "Flight Locator";
		protected Controls.Header header;
		protected HtmlForm Form1;
		protected Controls.Menu.HorizontalMenu mnuHorizontal;
		protected TextBox txtFltNo;
		protected Controls.PopupCalendar dtDeptDate;
		protected TextBox txtDeptCity;
		protected TextBox txtArrvCity;
		protected Button btnSearch;
		protected Controls.Footer Footer1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			Tools.Tools.CheckIfUserSignedIn();
			// The report shows this caption and links back here with it.
			Session["AppCaption"] = sAppCaption;
			mnuHorizontal.Caption = sAppCaption;
		}

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			// Free-text fields are URL-encoded, and the date is sent twice: once in fixed
			// yyyy-MM-dd form, and once as the control's own ToString text in DisplayDeptDate.
			Response.Redirect("ctw4130report.aspx?FltNo=" + HttpUtility.UrlEncode(txtFltNo.Text)
				+ "&DeptDate=" + dtDeptDate.Value.ToString("yyyy-MM-dd")
				+ "&DeptCity=" + HttpUtility.UrlEncode(txtDeptCity.Text)
				+ "&ArrvCity=" + HttpUtility.UrlEncode(txtArrvCity.Text)
				+ "&DisplayDeptDate=" + HttpUtility.UrlEncode(dtDeptDate.ToString()));
		}
	}
}
