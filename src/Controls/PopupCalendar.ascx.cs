/*
 * Binds a date text box to a DateTime through one format string, and opens a client-side picker
 * window for it. DateFormat supplies the pattern for reading the text (IsSet, the Value getter)
 * and for writing it back (the Value setter, ToString), so the box always round-trips through the
 * same format. Page_Load adds the shared PopupCalendar.js include once per page. The picker button
 * registers a call to PopupPicker, passing the box's client id and the current value.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using dalbenor.Tools;

namespace dalbenor.Controls
{
    public class PopupCalendar : System.Web.UI.UserControl {
        
        /// <summary>
        /// DayTextBox control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox DayTextBox;
        
        /// <summary>
        /// btnDatePicker control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDatePicker;
        /// <summary>
        /// Null or blank means DateFormat falls back to the session's format on its next read.
        /// </summary>
        private string _sDateFormat;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The fixed key lets several calendars on one page share a single script include.
            if (!this.Page.ClientScript.IsStartupScriptRegistered("PopupCalendar")) {
                this.Page.ClientScript.RegisterStartupScript(
                    Page.GetType(),
                    "PopupCalendar",
                    "<SCRIPT src='" + Tools.Tools.CreateLink("Controls/PopupCalendar.js") + "'></SCRIPT>");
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
        }
        #endregion
        public override string ToString()
        {
            // An empty or unparsable box formats as the current date, because the Value getter
            // falls back to DateTime.Now.
            return Value.ToString(DateFormat);
        }
        private DateTime text2DateTime(string sDate)
        {
            // Throws FormatException when the text does not match DateFormat exactly, for example
            // an empty box, or a single-digit month under "MM/dd/yyyy".
            return DateTime.ParseExact(sDate ,DateFormat,System.Globalization.CultureInfo.InvariantCulture);
        }
        protected void btnDatePicker_ServerClick(object sender, System.EventArgs e)
        {
            string sHTMLPath = Tools.Tools.CreateLink("Controls/");
            // The popup page parses this value with the session date format, and the picked day
            // goes back to the box named by DayTextBox.ClientID.
            string sPopupScript = "PopupPicker('" + 
                sHTMLPath + "','" +
                DayTextBox.ClientID + "','" +
                ToString() + "',250,250);";
            Page.ClientScript.RegisterStartupScript(
                Page.GetType(),
                "PopupCalendar2",
                "<SCRIPT>" + sPopupScript + "</SCRIPT>");
        }
        /// <summary>
        /// True only when the current text parses exactly; use it to tell a real date from the
        /// DateTime.Now fallback of Value.
        /// </summary>
        public bool IsSet
        {
            get 
            {
                try {
                    DateTime d = text2DateTime(DayTextBox.Text);
                    return true;
                } catch (System.FormatException) {
                    return false;
                }
            }
        }
        public System.DateTime Value
        {
            get 
            {
                try {
                    return text2DateTime(DayTextBox.Text);
                } catch (System.FormatException) {
                    // Without IsSet, an unset box reading as now cannot be told apart from a
                    // chosen date.
                    return DateTime.Now;
                }
            }
            set 
            { 
                DayTextBox.Text = value.ToString(DateFormat);
            }
        }		
        public string DateFormat
        {
            get 
            {
                // Read lazily, so a control whose DateFormat is never set follows the session
                // format.
                if (_sDateFormat == null || _sDateFormat.Trim() == "") 
                    _sDateFormat = CurrentSessionData.DateFormat;
                return _sDateFormat;
            }
            set 
            {
                // A blank value picks "MM/dd/yyyy" here, unlike the getter's session fallback, so
                // assigning "" does not bring back the session format.
                if ((value  == null) || (value.Trim() == "")) 
                    _sDateFormat = "MM/dd/yyyy";
                else 
                    _sDateFormat = value;
            }
        }
    }
}
