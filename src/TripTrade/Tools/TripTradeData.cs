/*
 * Loads and saves trip trade data through Dalbenor.Remoting server classes. Each call creates a
 * server object, sets INIPath from the strINIPath app setting, and treats "" as failure by
 * throwing ApplicationException with the server's LastErrorMessage. Results are filled into typed
 * data sets through Tools.FillDataSet and kept at three lifetimes: the logged user's crew
 * configuration in the session, other employees' configurations in HttpContext.Items for one
 * request, and the main configuration in the application Cache. EmployeesSelection turns the
 * chosen codes of CheckBoxList controls into its tables.
 */
using System.Security.Principal;
using dalbenor.Tools;
using Dalbenor.Remoting;
using dalbenor.Tools.Dictionary;
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;

namespace dalbenor.TripTrade.Tools
{
    /// <summary>Employee data from the application server.</summary>
    public class EmployeeInfo
    {
        public static EmployeeInfosDataSet GetDataSetFromCOM(int piEmpId)
        {
            // An empty bid period is passed on to the server unchanged.
            return GetDataSetFromCOM(piEmpId, "");
        }

        public static EmployeeInfosDataSet GetDataSetFromCOM(int piEmpId, string psBidPeriod)
        {
            Employees server = new Employees();
            server.INIPath = ConfigurationManager.AppSettings["strINIPath"];
            string sXml = server.GetXmlEmployeeInfo(piEmpId, psBidPeriod);
            if (sXml == "")
            {
                throw new ApplicationException(server.LastErrorMessage);
            }
            return (EmployeeInfosDataSet)dalbenor.Tools.Tools.FillDataSet(sXml, new EmployeeInfosDataSet());
        }

        public static void SetDataSetToCOM(EmployeeInfosDataSet pdsEmployeeInfo)
        {
            Employees server = new Employees();
            server.INIPath = ConfigurationManager.AppSettings["strINIPath"];
            // The result is not checked here; anything SetXmlEmployeeInfo throws reaches the
            // caller.
            server.SetXmlEmployeeInfo(pdsEmployeeInfo.GetXml());
        }
    }

    /// <summary>
    /// Crew members' trip trade configurations: the logged user's is kept in the session, those
    /// of other employees are loaded for the current request.
    /// </summary>
    public class CrewmemberConfiguration
    {
        private const string sSessionKey = "CrewMemberCfgDataSet";
        private const string sRequestKey = "CrewMemberCfgDataSets";

        public static CrewMemberCfgDataSet GetDataSet()
        {
            return GetDataSet(false);
        }

        public static CrewMemberCfgDataSet GetDataSet(bool pbReload)
        {
            // A reload or a missing entry loads for CurrentSessionData.LoggedUserId. Callers get
            // the shared session instance, so changes they make to it are seen by later calls in
            // the session.
            if (pbReload || HttpContext.Current.Session[sSessionKey] == null)
            {
                SetDataSetSession(Load(CurrentSessionData.LoggedUserId));
            }
            return (CrewMemberCfgDataSet)HttpContext.Current.Session[sSessionKey];
        }

        public static CrewMemberCfgDataSet GetDataSet(int piEmpId)
        {
            // HttpContext.Items lives for the current request only. An id that LoadDataSets did
            // not load is fetched directly and is not cached, so asking for it twice calls the
            // server twice.
            Hashtable loaded = (Hashtable)HttpContext.Current.Items[sRequestKey];
            if (loaded != null && loaded.Contains(piEmpId))
            {
                return (CrewMemberCfgDataSet)loaded[piEmpId];
            }
            return Load(piEmpId);
        }

        /// <summary>Loads the configurations of the employees (boxed ints) for this request.</summary>
        public static void LoadDataSets(ArrayList pEmpIds)
        {
            Hashtable loaded = new Hashtable();
            // Each element is unboxed to int, so a non-int element throws InvalidCastException. A
            // duplicate id is loaded again and the last load is kept.
            foreach (int iEmpId in pEmpIds)
            {
                loaded[iEmpId] = Load(iEmpId);
            }
            // This replaces any map stored earlier in the same request.
            HttpContext.Current.Items[sRequestKey] = loaded;
        }

        public static void SetDataSetSession(CrewMemberCfgDataSet pdsCrewMemberCfg)
        {
            HttpContext.Current.Session[sSessionKey] = pdsCrewMemberCfg;
        }

        private static CrewMemberCfgDataSet Load(int piEmpId)
        {
            Dalbenor.Remoting.CrewmemberConfiguration server = new Dalbenor.Remoting.CrewmemberConfiguration();
            server.INIPath = ConfigurationManager.AppSettings["strINIPath"];
            string sXml = server.GetXml(piEmpId);
            if (sXml == "")
            {
                throw new ApplicationException(server.LastErrorMessage);
            }
            return (CrewMemberCfgDataSet)dalbenor.Tools.Tools.FillDataSet(sXml, new CrewMemberCfgDataSet());
        }
    }

    /// <summary>The airline's trip trade configuration, kept in the application cache.</summary>
    public class MainConfiguration
    {
        private const string sCacheKey = "MainConfigurationDataSet";

        public static MainConfigurationDataSet GetDataSet
        {
            get
            {
                // ASP.NET may remove cache entries at any time, so a null here triggers a reload
                // from the server.
                MainConfigurationDataSet ds = (MainConfigurationDataSet)HttpContext.Current.Cache[sCacheKey];
                if (ds == null)
                {
                    Dalbenor.Remoting.CrewmemberConfiguration server = new Dalbenor.Remoting.CrewmemberConfiguration();
                    server.INIPath = ConfigurationManager.AppSettings["strINIPath"];
                    string sXml = server.GetMainConfigurationXml();
                    if (sXml == "")
                    {
                        throw new ApplicationException(server.LastErrorMessage);
                    }
                    ds = (MainConfigurationDataSet)dalbenor.Tools.Tools.FillDataSet(sXml, new MainConfigurationDataSet());
                    HttpContext.Current.Cache.Insert(sCacheKey, ds);
                }
                return ds;
            }
        }
    }

    /// <summary>
    /// Which employees a search is about: the codes chosen in the bases, positions, equipments
    /// (and companies) lists.
    /// </summary>
    public class EmployeesSelection : EmployeesSelectionDataSet
    {
        public void SetDataFromLists(dalbenor.Controls.CheckBoxList.CheckBoxList pBases, dalbenor.Controls.CheckBoxList.CheckBoxList pPositions,
            dalbenor.Controls.CheckBoxList.CheckBoxList pEquipments, bool pbExpandFilters)
        {
            SetDataFromLists(pBases, pPositions, pEquipments, null, pbExpandFilters);
        }

        /// <summary>
        /// Each table gets the list's chosen codes. For a list with an active filter (such as
        /// ALL) it gets every code when pbExpandFilters is set, and none otherwise.
        /// </summary>
        public void SetDataFromLists(dalbenor.Controls.CheckBoxList.CheckBoxList pBases, dalbenor.Controls.CheckBoxList.CheckBoxList pPositions,
            dalbenor.Controls.CheckBoxList.CheckBoxList pEquipments, dalbenor.Controls.CheckBoxList.CheckBoxList pCompanies, bool pbExpandFilters)
        {
            Fill(Bases, pBases, pbExpandFilters);
            Fill(Positions, pPositions, pbExpandFilters);
            Fill(Equipments, pEquipments, pbExpandFilters);
            // Without a companies list, the Companies table is left as it was, not cleared.
            if (pCompanies != null)
            {
                Fill(Companies, pCompanies, pbExpandFilters);
            }
        }

        private static void Fill(DataTable ptable, dalbenor.Controls.CheckBoxList.CheckBoxList plist, bool pbExpandFilters)
        {
            // Clearing first makes repeated calls replace the codes instead of adding to them.
            ptable.Rows.Clear();
            bool bFiltered = plist.Filter.Items.ActiveFilter != "";
            foreach (ListItem item in plist.Items)
            {
                // With a filter active, the selection is ignored. Example: items A, B, C with ALL
                // active give A, B, C when expanding and no rows otherwise; with no filter and B
                // selected, the result is just B.
                if (bFiltered ? pbExpandFilters : item.Selected)
                {
                    // Rows.Add fills columns in order, so the code goes into the table's first
                    // column.
                    ptable.Rows.Add(item.Value);
                }
            }
        }
    }
}
