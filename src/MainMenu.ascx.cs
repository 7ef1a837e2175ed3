/*
 * Renders a two-level menu. Page_Load binds the primary repeater to MenuItems, and for each
 * primary data row the ItemDataBound handler binds the nested repeater to that item's own
 * MenuItems. MenuItems must be set before Page_Load runs.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using dalbenor.Controls.Menu;

namespace dalbenor
{
	/// <summary>
	/// Summary description for MainMenu. 
	/// </summary>
	 
	public class MainMenu : System.Web.UI.UserControl
	{
		protected Repeater PrimaryMenuRepeater;
        private Repeater SecondaryMenuRepeater;
		private PrimaryMenuItemCollection _menuCollection;

		public PrimaryMenuItemCollection MenuItems
		{
			get
			{
				return _menuCollection;
			}

			set
			{
				_menuCollection = value;	
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			PrimaryMenuRepeater.DataSource = _menuCollection;
			PrimaryMenuRepeater.DataBind();
		}

		private void MainMenuRepeater_ItemDataBound(Object sender,RepeaterItemEventArgs e)
		{
			RepeaterItem item = e.Item;

			// Header, footer and separator rows carry no data item, so only item rows bind a
			// nested list.
			if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
			{
                // The field is overwritten for each row and ends up holding the last row's
                // repeater.
                SecondaryMenuRepeater = (Repeater)item.FindControl("SecondaryMenuRepeater");

                PrimaryMainMenuItem primaryItem = (PrimaryMainMenuItem)item.DataItem;
				SecondaryMenuRepeater.DataSource = primaryItem.MenuItems;
				SecondaryMenuRepeater.DataBind();
			}
		}
			
		override protected void OnInit(EventArgs e)
		{
			// The handler is attached in OnInit, before the DataBind in Page_Load raises
			// ItemDataBound.
			PrimaryMenuRepeater.ItemDataBound += new RepeaterItemEventHandler(MainMenuRepeater_ItemDataBound);
			
			base.OnInit(e);
		}
	}
}
