/*
 * Answers every request for this page with an HTTP 404 Not Found from Page_Load, so it never
 * renders, even though Trade1's menu links to it.
 */
using System;

namespace dalbenor.TripTrade
{
	public class TradeParameters
		: System.Web.UI.Page
	{
		#region	--- Web Controls ----------------
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected dalbenor.Controls.Menu.HorizontalMenu mnuHorizontal;
		protected dalbenor.Controls.Footer Footer1;
		#endregion ------------------------------

		protected void Page_Load(object sender, System.EventArgs e)
		{
			throw (new System.Web.HttpException(404, "Not Found"));
		}
	}
}
