/*
 * Code-behind for the error page: it only declares the form, header and footer, and its Page_Load
 * does nothing, so all content comes from the markup.
 */
namespace dalbenor {
    
    
    public class ctwerror : System.Web.UI.Page {
        
        /// <summary>
        /// Form1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        
        /// <summary>
        /// Header1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.Controls.Header Header1;
        
        /// <summary>
        /// Footer1 control.
        /// <para> 
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </para>
        /// </summary>
        protected global::dalbenor.Controls.Footer Footer1;
        /// <summary>
        /// Nothing runs on load, so the page reads no session or query values and renders the same
        /// way whatever state led here.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
