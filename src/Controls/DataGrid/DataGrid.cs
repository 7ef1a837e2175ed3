namespace dalbenor.Controls.DataGrid
{
    /// <summary>The site's data grid: the standard one, registered under the site's tag prefix.</summary>
    public class DataGrid : System.Web.UI.WebControls.DataGrid
    {
    }
}

// Imported by TripTrade/BulletinBoard.aspx.cs; they hold no types of their own.
namespace dalbenor.Controls.DalbeNorDataSet
{
}

namespace dalbenor.TripTrade.Controls
{
}
