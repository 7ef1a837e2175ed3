namespace dalbenor.Controls.DropDownList
{
    public class DropDownList : System.Web.UI.WebControls.DropDownList
    {
        /// <summary>
        /// Replaces the items with the codes of a string of fixed-width codes, for example
        /// ("2026-122027-01", 7) gives "2026-12" and "2027-01"; text and value are the code.
        /// </summary>
        public void SetItemsByText(string psItemsText, int piItemWidth)
        {
            Tools.Tools.SetItemsByText(Items, psItemsText, piItemWidth);
        }
    }
}
