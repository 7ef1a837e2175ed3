/*
 * Serves the popup calendar window: it opens on the date passed in the Date query value and turns
 * every day cell into a client-side link. Both the incoming Date and the outgoing dates use the
 * session date format, and the Ctl query value names the text box that receives the picked date.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using dalbenor.Tools;

namespace dalbenor.Controls
{
    public class DatePicker : System.Web.UI.Page {
        
        /// <summary>
        /// Form1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        
        /// <summary>
        /// calendar control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Calendar calendar;
        private String sDate;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            Page.ClientScript.RegisterStartupScript(
                Page.GetType(),
                "PopupCalendar",
                "<SCRIPT src='" + Tools.Tools.CreateLink("Controls/PopupCalendar.js") + "'></SCRIPT>");

            // Only the first request reads the query; later postbacks, such as month navigation,
            // keep the calendar's own state.
            if (!IsPostBack) {
                sDate = Request.QueryString["Date"];
                // ParseExact needs Date to match the session format exactly, the same format the
                // calendar control writes it in.
                calendar.SelectedDate = DateTime.ParseExact(sDate, CurrentSessionData.DateFormat, CultureInfo.InvariantCulture);
                calendar.VisibleDate = calendar.SelectedDate;

            }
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
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.calendar.DayRender += new System.Web.UI.WebControls.DayRenderEventHandler(this.Calendar_DayRender);
        }
        #endregion

        private void Calendar_DayRender(object sender, System.Web.UI.WebControls.DayRenderEventArgs e)
        {
            HyperLink a = new HyperLink();
            // The calendar renders the day number as the cell's first control, and its text is
            // reused as the link caption.
            a.Text = ((LiteralControl) e.Cell.Controls[0]).Text;
            // JavaScriptStringEncode escapes quotes so the id stays inside the script string, and
            // EscapeDataString percent-encodes it because a javascript: URL is decoded before it
            // runs.
            a.NavigateUrl = "javascript:SetDate('" + e.Day.Date.ToString(CurrentSessionData.DateFormat) + 
                "','" + Uri.EscapeDataString(HttpUtility.JavaScriptStringEncode(Request.QueryString["Ctl"])) + "');";
            // With the original day link removed, picking a day runs SetDate in the browser
            // instead of posting back.
            e.Cell.Controls.Clear();
            e.Cell.Controls.Add(a);
        }
    }
}
