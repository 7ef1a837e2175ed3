/*
 * Times the construction of one DCOM object. Each hit raises a counter kept in Application state,
 * writes START and END lines with the elapsed time to a log file named by the day's date, and
 * shows the milliseconds in Label1.
 */
namespace dalbenor
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using dalbenor.Tools;
	using dalbenor.Utils;

	/// <summary>
	///	Page to perform pseudo code (classes and functions that does not work in local VS design)
	/// </summary>
	public class __test : System.Web.UI.Page 
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label Label1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            

            // The counter lives in Application state, so all sessions share one sequence.
            if (Application["_TestNo"] == null) { Application["_TestNo"] = 0; }
            Application["_TestNo"] = (Int32)Application["_TestNo"] + 1;
            string sFile = @"C:\TEMP\dalbenor._test." + DateTime.Now.ToString("yyyyMMdd") + ".v3.log";
            Tools.Tools.WriteToFile(sFile, Application["_TestNo"] + " : START\r\n", true);
            Int32 iStartTick = System.Environment.TickCount;
         
            DCOM dcom = new DCOM("WEBCTWVALID");
                     
            Int32 iDuration = System.Environment.TickCount - iStartTick;
            // Whole seconds come from integer division, then milliseconds; 2500 ms is logged as "2
            // : 2500".
            Tools.Tools.WriteToFile(sFile,
                Application["_TestNo"] + " : END : " + iDuration / 1000 + " : " + iDuration + "\r\n",
                true);
            
            this.Label1.Text = iDuration.ToString();
        }


		#region Web Form Designer generated code

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
		}

		#endregion
	}
}
