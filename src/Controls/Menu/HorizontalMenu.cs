/*
 * Builds the bar under the page header and the main menu data. HorizontalMenu collects MenuHLink
 * text/URL pairs and renders them after its caption. PrimaryMenuItemCollection.Load parses menu
 * XML into PrimaryMainMenuItem entries, each holding its MenuHLink items.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Xml;

namespace dalbenor.Controls.Menu
{
    /// <summary>
    /// The bar under the header: the page's caption followed by its links.
    /// </summary>
    public class HorizontalMenu : Control
    {
        /// <summary>
        /// Links render in the order they were added; duplicates are kept.
        /// </summary>
        private readonly ArrayList _links = new ArrayList();
        private string _sCaption = "";

        public string Caption
        {
            get { return _sCaption; }
            set { _sCaption = value; }
        }

        public void Add(MenuHLink pLink)
        {
            _links.Add(pLink);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The caption is written as it is, with no HTML encoding, while link texts and URLs
            // below are encoded.
            writer.Write("<div class=\"hmenu\"><span class=\"hmenucaption\">" + Caption + "</span>");
            foreach (MenuHLink link in _links)
            {
                // Each link is preceded by " | ", so caption "Trips" with links A and B renders
                // "Trips | A | B"; with no links only the caption shows.
                writer.Write(" | <a href=\"" + HttpUtility.HtmlAttributeEncode(link.Url) + "\">" + HttpUtility.HtmlEncode(link.Text) + "</a>");
            }
            writer.Write("</div>");
        }
    }

    public class MenuHLink
    {
        private readonly string _sText;
        private readonly string _sUrl;

        public MenuHLink(string psText, string psUrl)
        {
            _sText = psText;
            _sUrl = psUrl;
        }

        public string Text
        {
            get { return _sText; }
        }

        public string Url
        {
            get { return _sUrl; }
        }
    }

    /// <summary>A primary item of the main menu and its secondary items (MenuHLink).</summary>
    public class PrimaryMainMenuItem
    {
        private readonly string _sText;
        private readonly ArrayList _menuItems = new ArrayList();

        public PrimaryMainMenuItem(string psText)
        {
            _sText = psText;
        }

        public string Text
        {
            get { return _sText; }
        }

        /// <summary>
        /// Returns the live ArrayList; Load adds MenuHLink entries to it.
        /// </summary>
        public ArrayList MenuItems
        {
            get { return _menuItems; }
        }
    }

    /// <summary>The main menu's primary items, loaded from the menu XML of the user's group.</summary>
    public class PrimaryMenuItemCollection : CollectionBase
    {
        /// <summary>
        /// Reads &lt;Menu&gt;&lt;Primary text=".."&gt;&lt;Item text=".." url=".."/&gt;..; item URLs
        /// are application-relative.
        /// </summary>
        public void Load(string psMenuXml)
        {
            XmlDocument doc = new XmlDocument();
            // LoadXml throws XmlException on malformed XML. Load appends to what is already in the
            // collection, so loading twice gives each item twice.
            doc.LoadXml(psMenuXml);
            // SelectNodes("Primary") takes only the root's direct Primary children, in document
            // order.
            foreach (XmlElement primary in doc.DocumentElement.SelectNodes("Primary"))
            {
                // GetAttribute gives "" when the attribute is missing.
                PrimaryMainMenuItem item = new PrimaryMainMenuItem(primary.GetAttribute("text"));
                foreach (XmlElement secondary in primary.SelectNodes("Item"))
                {
                    // The url attribute passes through Tools.Tools.CreateLink before it is stored.
                    item.MenuItems.Add(new MenuHLink(secondary.GetAttribute("text"), Tools.Tools.CreateLink(secondary.GetAttribute("url"))));
                }
                List.Add(item);
            }
        }

        public PrimaryMainMenuItem this[int piIndex]
        {
            get { return (PrimaryMainMenuItem)List[piIndex]; }
        }
    }
}
