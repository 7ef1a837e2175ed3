/*
 * Shows hotel information for the vendor named in the hotelvendor query value. Every load creates
 * a remoting HotelsInfo object and fills the time-format label from it. The button then posts back
 * to fetch HTML for the chosen date range. Either call signals failure with an empty string, and
 * the failure is shown as a single message in the header control.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using dalbenor.Tools;

namespace dalbenor
{
	/// <summary>
	/// Summary description for HotelsInfo.
	/// </summary>
	public class HotelsInfo : System.Web.UI.Page
	{
        /// <summary>
        /// Dates go to the remote call as a four-digit year, a month and a day, joined by dashes.
        /// </summary>
        protected const string sXmlDateFmt = "yyyy-MM-dd";
		protected HtmlTable TABLE1;
		protected Controls.PopupCalendar dtFrom;
		protected Controls.PopupCalendar dtTo;
		protected Controls.Header header;
		protected Dalbenor.Remoting.HotelsInfo hotelsInfo;
		protected string sHotelVendor;
		protected HtmlForm Form1;
		protected Controls.Menu.HorizontalMenu mnuHorizontal;
		protected Label Label1;
		protected Label Label2;
		protected Label Label3;
		protected Label lblTimeFormat;
		protected Button btnGetHotelsInfo;
		protected CustomValidator valDates;
		protected Label lblHotelsInfo;
		protected Controls.Footer Footer1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Check if user has signned in
			Tools.Tools.CheckIfUserSignedIn();
			SetHeaderMenu();
			
			sHotelVendor = Request.QueryString.Get("hotelvendor");
			
			try
			{
				// The remote object is created on every request, postbacks included, because the
				// field does not survive between requests and the click handler needs it.
				hotelsInfo = new Dalbenor.Remoting.HotelsInfo();
				hotelsInfo.IniPath = ConfigurationManager.AppSettings["strINIPath"];
				if (!IsPostBack)
				{
					// The label is cleared only on first load; on a postback it keeps its
					// view-state text until the click handler replaces it.
					lblHotelsInfo.Text ="";
				}
				String sTimeFormat = hotelsInfo.DefaultTimeFormat(sHotelVendor);
				// An empty string is the remote call's failure signal; the reason is read from
				// LastErrorMessage and shown through the catch block.
				if (sTimeFormat == "")
				{
					throw new Exception(hotelsInfo.LastErrorMessage);
				}
				lblTimeFormat.Text = sTimeFormat;
			}
			
			catch (Exception exc)
			{
				// Clearing first leaves this error as the only message added to the header so far.
				header.ClearMessages();
				header.AddMessage(exc.Message);
			}
		}

		private void ValidateDate()
		{
			// The validator is enabled here, so the date-order check applies only when the button
			// asks for it.
			valDates.Enabled = true;
			valDates.Validate();
		}

		protected void valDates_ServerValidate(object source, ServerValidateEventArgs args)
		{
			// Equal dates pass, so a one-day range is allowed.
			args.IsValid = (dtFrom.Value <= dtTo.Value);
		}	

		private void SetHeaderMenu()
		{
			String sAppCaption = "";
			System.Collections.Specialized.NameValueCollection querystrings = Request.QueryString;
			if (querystrings.Count > 0) 
			{
				String[] arrValues = querystrings.GetValues("appcaption");
				if (arrValues != null && arrValues.Length > 0)
				{
					// Only the first appcaption value is used; without one, the caption stays
					// empty.
					sAppCaption = arrValues[0];
				}
			}

			// Encoding makes query text show as literal text in the menu.
			mnuHorizontal.Caption = HttpUtility.HtmlEncode(sAppCaption);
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

		protected void btnGetHotelsInfo_Click(object sender, System.EventArgs e)
		{
			ValidateDate();
			try
			{
				// When the dates are out of order, nothing is fetched and the validator's message
				// shows instead.
				if (valDates.IsValid)
				{
                    // The signed-in user's external ID, both formatted dates and the vendor go to
                    // the remote call; the returned HTML is put into the label unencoded.
                    String sHotelInfo = hotelsInfo.HotelInfoHtml(CurrentSessionData.LoggedUserExternalId, dtFrom.Value.ToString(sXmlDateFmt), dtTo.Value.ToString(sXmlDateFmt), sHotelVendor);
					if (sHotelInfo == "")
					{
						throw new Exception(hotelsInfo.LastErrorMessage);
					}
					lblHotelsInfo.Text = sHotelInfo;
				}
			}
			catch (Exception exc)
			{
                header.ClearMessages();
                header.AddMessage(exc.Message);
            }
		}
	}
}
