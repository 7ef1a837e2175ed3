/*
 * A check box list, derived from the WebForms CheckBoxList, that draws extra filter check boxes
 * ahead of its own items and posts them all under one form name, UniqueID + "$filter". The filter
 * items and the active filter value are stored in this list's view state. CheckBoxListFilter and
 * CheckBoxListFilterItems hold no data of their own and only reach that view state through the
 * list. On postback, OnLoad reads the posted filter value before the base load runs, so Text and
 * callers such as EmployeesSelection see the client's choice.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace dalbenor.Controls.CheckBoxList
{
    /// <summary>
    /// A check box list of codes with filter items (such as "ALL") shown before the codes; an
    /// active filter stands for its whole selection.
    /// </summary>
    public class CheckBoxList : System.Web.UI.WebControls.CheckBoxList
    {
        private readonly CheckBoxListFilter _filter;

        public CheckBoxList()
        {
            // The filter keeps no state itself, so it can be built here, before view state is
            // loaded; its items read and write FilterState and FilterItemsState on this list.
            _filter = new CheckBoxListFilter(this);
        }

        public CheckBoxListFilter Filter
        {
            get { return _filter; }
        }

        /// <summary>Replaces the items with the codes of a string of fixed-width codes.</summary>
        public void SetItemsByText(string psItemsText, int piItemWidth)
        {
            Tools.Tools.SetItemsByText(Items, psItemsText, piItemWidth);
        }

        /// <summary>
        /// The selection as text: the active filter's text (for example "ALL"), or the selected
        /// values separated by commas. Setting a filter's text activates it; other text selects
        /// the listed values.
        /// </summary>
        public override string Text
        {
            // An active filter takes precedence over the items: its text is returned even if items
            // are also selected. Example: with filter ("ALL", "*") active, the result is "ALL";
            // with no active filter and items A and C selected, it is "A,C"; with nothing
            // selected, it is "".
            get
            {
                foreach (CheckBoxListFilterItem item in Filter.Items)
                {
                    if (item.Value == Filter.Items.ActiveFilter)
                    {
                        return item.Text;
                    }
                }
                ArrayList values = new ArrayList();
                foreach (ListItem item in Items)
                {
                    if (item.Selected)
                    {
                        values.Add(item.Value);
                    }
                }
                // ToArray(typeof(string)) gives the string[] that Join needs; an empty list joins
                // to "".
                return string.Join(",", (string[])values.ToArray(typeof(string)));
            }
            set
            {
                // The filter is reset first, so text that matches no filter item leaves no filter
                // active; if several filter items share the text, the last one wins.
                Filter.Items.ActiveFilter = "";
                foreach (CheckBoxListFilterItem item in Filter.Items)
                {
                    if (item.Text == value)
                    {
                        Filter.Items.ActiveFilter = item.Value;
                    }
                }
                // Null is treated as "", which splits into one empty string.
                string[] aValues = (value ?? "").Split(',');
                foreach (ListItem item in Items)
                {
                    // Items are selected only when no filter became active, so setting a filter's
                    // text clears every item. Matching is exact: "A, B", with a space, does not
                    // select B.
                    item.Selected = Filter.Items.ActiveFilter == "" && Array.IndexOf(aValues, item.Value) >= 0;
                }
            }
        }

        /// <summary>Script declaring an object that names the list and its filters for client code.</summary>
        public string JSObjectDeclaration
        {
            get
            {
                string sFilters = "";
                foreach (CheckBoxListFilterItem item in Filter.Items)
                {
                    // Texts and values are JavaScript-string encoded because they are placed
                    // inside single-quoted literals.
                    sFilters += (sFilters == "" ? "" : ", ") + "{ text: '" + HttpUtility.JavaScriptStringEncode(item.Text)
                        + "', value: '" + HttpUtility.JavaScriptStringEncode(item.Value) + "' }";
                }
                // filterName is the same UniqueID + "$filter" name that Render gives the filter
                // inputs and OnLoad reads back.
                return "var " + ClientID + "_obj = { id: '" + ClientID + "', filterName: '" + UniqueID + "$filter', filters: [" + sFilters + "] };";
            }
        }

        internal string FilterState
        {
            get { return (string)ViewState["ActiveFilter"] ?? ""; }
            set { ViewState["ActiveFilter"] = value; }
        }

        /// <summary>
        /// Created on first use and stored in view state, so added filters survive postbacks; each
        /// entry is a string[] of {text, value}.
        /// </summary>
        internal ArrayList FilterItemsState
        {
            get
            {
                if (ViewState["FilterItems"] == null)
                {
                    ViewState["FilterItems"] = new ArrayList();
                }
                return (ArrayList)ViewState["FilterItems"];
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Disabled inputs are not posted by browsers, so a disabled list keeps its view-state
            // filter instead of being cleared. An unchecked filter box posts nothing, which
            // becomes "", meaning no active filter.
            if (Page.IsPostBack && Enabled)
            {
                FilterState = Page.Request.Form[UniqueID + "$filter"] ?? "";
            }
            // The base load runs after the filter state is set, so Load handlers see the posted
            // filter.
            base.OnLoad(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            foreach (CheckBoxListFilterItem item in Filter.Items)
            {
                // Filter inputs are written before base.Render so they appear ahead of the items;
                // values are attribute-encoded and texts HTML-encoded.
                writer.Write("<input type=\"checkbox\" name=\"" + UniqueID + "$filter\" value=\"" + HttpUtility.HtmlAttributeEncode(item.Value) + "\""
                    + (item.Value == Filter.Items.ActiveFilter ? " checked=\"checked\"" : "") + (Enabled ? "" : " disabled=\"disabled\"")
                    + " />" + HttpUtility.HtmlEncode(item.Text) + " ");
            }
            base.Render(writer);
        }
    }

    public class CheckBoxListFilter
    {
        private readonly CheckBoxListFilterItems _items;

        internal CheckBoxListFilter(CheckBoxList pList)
        {
            _items = new CheckBoxListFilterItems(pList);
        }

        public CheckBoxListFilterItems Items
        {
            get { return _items; }
        }
    }

    /// <summary>The filter items, kept in the list's view state with the active filter.</summary>
    public class CheckBoxListFilterItems : IEnumerable
    {
        private readonly CheckBoxList _list;

        internal CheckBoxListFilterItems(CheckBoxList pList)
        {
            _list = pList;
        }

        /// <summary>The value of the active filter item, "" when the list's own selection counts.</summary>
        public string ActiveFilter
        {
            get { return _list.FilterState; }
            set { _list.FilterState = value; }
        }

        public void Add(CheckBoxListFilterItem pItem)
        {
            // Only the text and value are stored, as a two-string array; duplicates are not
            // checked.
            _list.FilterItemsState.Add(new string[] { pItem.Text, pItem.Value });
        }

        public IEnumerator GetEnumerator()
        {
            // Each enumeration builds fresh item objects from the stored pairs into a separate
            // list, so an Add during a foreach does not change what is being enumerated.
            ArrayList items = new ArrayList();
            foreach (string[] aItem in _list.FilterItemsState)
            {
                items.Add(new CheckBoxListFilterItem(aItem[0], aItem[1]));
            }
            return items.GetEnumerator();
        }
    }

    public class CheckBoxListFilterItem
    {
        private readonly string _sText;
        private readonly string _sValue;

        public CheckBoxListFilterItem(string psText, string psValue)
        {
            _sText = psText;
            _sValue = psValue;
        }

        public string Text
        {
            get { return _sText; }
        }

        public string Value
        {
            get { return _sValue; }
        }
    }
}
