/*
 * Lets the signed-in crew member choose a reserve call-me order from radio options. The first
 * request loads the employee record and the CALL_ME_RESERVE dictionary subset, binds the page and
 * keeps both datasets in Session. Postbacks take them back from Session, so Submit compares
 * against the value loaded when the page was first shown. Submit writes the employee dataset back
 * only when the selection differs from the stored status.
 */
using System;

namespace dalbenor {
    
    
    public class CrewInformationReserveCallMeOrder : System.Web.UI.Page {
        
        /// <summary>
        /// dsDictRerveCallMeOrder control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.Tools.Dictionary.DictionaryDataset dsDictRerveCallMeOrder;
        
        /// <summary>
        /// dsEmployeeInfo control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.TripTrade.Tools.EmployeeInfosDataSet dsEmployeeInfo;
        
        /// <summary>
        /// Form1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        
        /// <summary>
        /// PageHeader control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.Controls.Header PageHeader;
        
        /// <summary>
        /// HorizontalMenu control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.Controls.Menu.HorizontalMenu HorizontalMenu;
        
        /// <summary>
        /// rbReserveCallMeOrder control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.RadioButtonList rbReserveCallMeOrder;
        
        /// <summary>
        /// Submit control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.WebControls.Button Submit;
        
        /// <summary>
        /// PageFooter control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.Controls.Footer PageFooter;
        /// <summary>
        /// InitializeComponent has already created empty datasets during OnInit, and this replaces
        /// them, so the order OnInit then Load matters.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {
            if (!Page.IsPostBack) {
                dsEmployeeInfo = TripTrade.Tools.EmployeeInfo.GetDataSetFromCOM(Tools.CurrentSessionData.LoggedUserId);
                dsDictRerveCallMeOrder = Tools.Dictionary.CustomDictionary.Instance.CreateSubsetDataSet("CALL_ME_RESERVE");
                // Session keys are shared across pages, so any page storing under "dsDictionary"
                // or "dsEmployeeInfo" replaces these objects.
                Session["dsDictionary"] = dsDictRerveCallMeOrder;
                Session["dsEmployeeInfo"] = dsEmployeeInfo;

                // DataBind runs only on the first request, so on postback the radio list holds the
                // user's choice rather than a rebound value.
                DataBind();
            }
            else {
                // Restored rather than reloaded, so Submit compares with the status as it was when
                // the page was first shown.
                dsDictRerveCallMeOrder = (Tools.Dictionary.DictionaryDataset) Session["dsDictionary"];
                dsEmployeeInfo = (TripTrade.Tools.EmployeeInfosDataSet) Session["dsEmployeeInfo"];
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
            this.dsDictRerveCallMeOrder = new dalbenor.Tools.Dictionary.DictionaryDataset();
            this.dsEmployeeInfo = new dalbenor.TripTrade.Tools.EmployeeInfosDataSet();
            ((System.ComponentModel.ISupportInitialize)(this.dsDictRerveCallMeOrder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsEmployeeInfo)).BeginInit();
            // 
            // dsDictRerveCallMeOrder
            // 
            this.dsDictRerveCallMeOrder.DataSetName = "DictionaryDataset";
            this.dsDictRerveCallMeOrder.Locale = new System.Globalization.CultureInfo("en-US");
            // 
            // dsEmployeeInfo
            // 
            this.dsEmployeeInfo.DataSetName = "EmployeeInfosDataSet";
            this.dsEmployeeInfo.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dsDictRerveCallMeOrder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsEmployeeInfo)).EndInit();
        }
        #endregion

        protected void Submit_Click(object sender, System.EventArgs e) {
            // Uses the first employee row only, so the dataset must hold at least one row.
            // Example: stored "A" and selected "A" means no write; selected "B" updates the row
            // and sends the whole dataset back.
            if (dsEmployeeInfo.t_tt_employees[0].emp_reserve_call_me_status_s != rbReserveCallMeOrder.SelectedValue) {
                dsEmployeeInfo.t_tt_employees[0].emp_reserve_call_me_status_s = rbReserveCallMeOrder.SelectedValue;
                TripTrade.Tools.EmployeeInfo.SetDataSetToCOM(dsEmployeeInfo);
            }
        }
    }
}
