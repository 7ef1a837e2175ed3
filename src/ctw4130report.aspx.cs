/*
 * Shows the crew list for one flight, identified by flight number, departure date and city pair
 * from the query string. A non-blank Modal value selects the popup variant, which has no Home or
 * Sign Out items and uses the GetPMXML data call. Otherwise the user must be signed in, a link
 * back to ctw4130.aspx is added and GetXML is used. The first request fills FlightCrewDataSet,
 * warns about an inactive flight, binds the grid and keeps the dataset in Session; postbacks such
 * as sorting take it from there. Binding hides the Lead column unless the flight info allows it.
 */
using System;
using System.Web.UI.WebControls;

namespace dalbenor {
    
    
    public class ctw4130report : System.Web.UI.Page {
        
        /// <summary>
        /// header control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.Controls.Header header;
        
        /// <summary>
        /// dsFlightCrew control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected FlightCrewDataSet dsFlightCrew;
        
        /// <summary>
        /// Form1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        
        /// <summary>
        /// mnuHorizontal control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.Controls.Menu.HorizontalMenu mnuHorizontal;
        
        /// <summary>
        /// lblFlightNo control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblFlightNo;
        
        /// <summary>
        /// lblDeptDate control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblDeptDate;
        
        /// <summary>
        /// lblDeptCity control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblDeptCity;
        
        /// <summary>
        /// lblArrvCity control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblArrvCity;
        
        /// <summary>
        /// dgFlightCrew control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.DataGrid dgFlightCrew;
        protected void Page_Load(object sender, System.EventArgs e) {
            // Trim throws on a missing key, so all five query values must be present.
            string FlightNo = Request.QueryString["FltNo"].Trim();
            string DeptDate = Request.QueryString["DeptDate"].Trim();
            string DeptCity = Request.QueryString["DeptCity"].Trim();
            string ArrvCity = Request.QueryString["ArrvCity"].Trim();
            string DisplayDeptDate = Request.QueryString["DisplayDeptDate"].Trim();

            // _bModal is set here before FillDataSetFromCOM reads it, so its initial value of true
            // never decides which call is made.
            _bModal = Request.QueryString["Modal"] != null && Request.QueryString["Modal"].Trim() != "";
            if (_bModal) {
                mnuHorizontal.Caption = Session["AppCaption"] + " Flight Locator/Crew Report";
                header.ShowItemHome = false;
                header.ShowItemSignOut = false;
            }
            else {
                Tools.Tools.CheckIfUserSignedIn();
                mnuHorizontal.Add(new Controls.Menu.MenuHLink((string) Session["AppCaption"],
                    Tools.Tools.CreateLink("ctw4130.aspx")));
                mnuHorizontal.Caption = Session["AppCaption"] + " Report";
            }

            if (!Page.IsPostBack) {
                // Query values go through HtmlEncode before they reach the labels; DeptDate is
                // only passed to the data call, while DisplayDeptDate is the text shown.
                lblFlightNo.Text = Server.HtmlEncode(FlightNo);
                lblDeptDate.Text = Server.HtmlEncode(DisplayDeptDate);
                lblDeptCity.Text = Server.HtmlEncode(DeptCity);
                lblArrvCity.Text = Server.HtmlEncode(ArrvCity);
                FillDataSetFromCOM(FlightNo, DeptDate, DeptCity, ArrvCity);

                // With no flight info rows the flight counts as active, and no warning is shown.
                bool bInactiveFlight = dsFlightCrew.t_flight_info.Rows.Count > 0 &&
                    !((FlightCrewDataSet.t_flight_infoRow)(dsFlightCrew.t_flight_info.Rows[0])).flight_active_b;
                if (bInactiveFlight && !Page.ClientScript.IsStartupScriptRegistered("FlightInactive")) {
                    // If the user cancels the confirm, the browser goes back to ctw4130.aspx.
                    Page.ClientScript.RegisterStartupScript(GetType(), "FlightInactive",
                        "<script>if(!window.confirm('Flight number/date inactive for city pair. Continue?'))document.location = 'ctw4130.aspx';</script>");
                }

                dgFlightCrew.DataBind();
                // Stored after binding, so later postbacks can sort and rebind the same data
                // without another call.
                Session["FlightCrewDataSet"] = dsFlightCrew;
            } else {
                // Postbacks rely on this Session copy, which replaces the dataset created in
                // InitializeComponent.
                dsFlightCrew = (FlightCrewDataSet) Session["FlightCrewDataSet"];
            }
        }

        protected bool _bModal = true;

        /// <summary>
        /// Fill data from COM (from TripTrade).
        /// </summary>
        /// <param name="sFltNo"></param>
        /// <param name="sFltDate"></param>
        /// <param name="sDeptCity"></param>
        /// <param name="sArrivalCity"></param>
        private void FillDataSetFromCOM(string sFltNo, string sFltDate, 
            string sDeptCity, string sArrivalCity) {
            // Declared outside the try so the catch can read the component's own error message.
            Dalbenor.Remoting.Netctw4130 nctw4130 = null;
            try {
                // Calling COM object
                nctw4130 = new Dalbenor.Remoting.Netctw4130();
                nctw4130.IniPath = System.Configuration.ConfigurationManager.AppSettings["strINIPath"];

                string sXMLData = "";
                if (_bModal) {
                    sXMLData = nctw4130.GetPMXML(sFltNo, sFltDate, sDeptCity, sArrivalCity, 
                                                 Tools.CurrentSessionData.LoggedUserId);
                } else {
                    sXMLData = nctw4130.GetXML(sFltNo, sFltDate, sDeptCity, sArrivalCity,
                                               Tools.CurrentSessionData.LoggedUserId);                    
                }

                // Fill dataset with XML data
                dsFlightCrew = (FlightCrewDataSet)Tools.Tools.FillDataSet(sXMLData, new FlightCrewDataSet());
            }
            catch (System.Exception ex) {
                // On any failure dsFlightCrew stays the empty dataset from InitializeComponent, so
                // the grid binds with no rows. The header shows the component's LastErrorMessage
                // when it is not empty, and the exception text otherwise.
                if ((nctw4130 != null) && (nctw4130.LastErrorMessage != "")) {
                    header.AddMessage(nctw4130.LastErrorMessage);
                } else {
                    header.AddMessage(ex.Message);
                }
            }
        }
        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e) {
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
        private void InitializeComponent() {
            dsFlightCrew = new FlightCrewDataSet();
            ((System.ComponentModel.ISupportInitialize)(dsFlightCrew)).BeginInit();
            dgFlightCrew.SortCommand += new System.Web.UI.WebControls.DataGridSortCommandEventHandler(this.dgFlightCrew_SortCommand);
            // 
            // dsFlightCrew
            // 
            dsFlightCrew.DataSetName = "dsFlightCrew";
            dsFlightCrew.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(dsFlightCrew)).EndInit();
        }
        #endregion
        private void dgFlightCrew_SortCommand(object source, DataGridSortCommandEventArgs e) {
            // e.SortExpression comes from the clicked column; it is set on the crew table's
            // default view, and the grid is rebound.
            dsFlightCrew.t_flight_crew.DefaultView.Sort = e.SortExpression;
            dgFlightCrew.DataBind();
        }

        protected void dgFlightCrew_DataBinding(object sender, System.EventArgs e) {
            // Remove "Lead" column if it is not enabled for the user.
            bool bLeadEnabled = dsFlightCrew.t_flight_info.Rows.Count > 0 &&
                ((FlightCrewDataSet.t_flight_infoRow)
                (dsFlightCrew.t_flight_info.Rows[0])).lead_enabled_b;
            // With no flight info rows bLeadEnabled is false, so the column is hidden as well.
            if (!bLeadEnabled) {
                RemoveLeadColumn();
            }

        }

        // This function is written to be independent from column index.
        private void RemoveLeadColumn() {
            // Walks from the last column and stops at the first header named "Lead".
            for (int i = dgFlightCrew.Columns.Count - 1; i >= 0; i--) {
                if (dgFlightCrew.Columns[i].HeaderText == "Lead") {
                    // Hidden, not removed: Mono fails to reload the view state of a grid that lost a markup column.
                    dgFlightCrew.Columns[i].Visible = false;
                    return;
                }
            }
        }
    }
}
