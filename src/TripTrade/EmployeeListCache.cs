/*
 * Keeps one employee list per bid period in the ASP.NET application cache, keyed by a fixed prefix
 * plus the bid period. GetEmployeeListDataSet serves the cached set and calls refreshCache to
 * fetch and store it on a miss. isCacheAvailable only tests whether the entry is present and never
 * loads it.
 */
using dalbenor.Tools;
using Dalbenor.Remoting;
using System.Configuration;
using System.Web;

namespace dalbenor.TripTrade
{
    /// <summary>
    /// Summary description for EmployeeListCache
    /// </summary>
    public class EmployeeListCache
    {
        private const string sCacheKeyPrefix = "EmployeeListCache";
        
        public EmployeeListCache()
        {
        }

        private string getCacheKey(string sBidPeriod)
        {
            // For bid period "B" the key is "EmployeeListCacheB"; an empty period gives just the
            // prefix.
            return sCacheKeyPrefix + sBidPeriod;
        }

        public bool isCacheAvailable(string sBidPeriod)
        {
            return HttpContext.Current.Cache[this.getCacheKey(sBidPeriod)] != null;
        }

        public EmployeeListDataSet refreshCache(string sBidPeriod)
        {
            Employees employees = new Employees();
            employees.INIPath = ConfigurationManager.AppSettings.Get("strINIPath");
            EmployeeListDataSet dsEmployees = new EmployeeListDataSet();

            // The list is fetched as XML for the signed-in user and then loaded into the typed
            // dataset.
            string sXMLData = employees.GetXmlEmployeeListMS(CurrentSessionData.LoggedUserId, sBidPeriod);
            dalbenor.Tools.Tools.FillDataSet(sXMLData, dsEmployees);

            // 6 * 3600 = 21600 is the timeout handed to the helper.
            dalbenor.Tools.Tools.addToCacheWithTimeOut(this.getCacheKey(sBidPeriod), dsEmployees, 
                6 * 3600);
            return dsEmployees;
        }

        public EmployeeListDataSet GetEmployeeListDataSet(string sBidPeriod)
        {
            // Read once: the entry may expire between a check and a second read.
            EmployeeListDataSet dsEmployees = (EmployeeListDataSet)HttpContext.Current.Cache[this.getCacheKey(sBidPeriod)];
            if (dsEmployees == null)
            {
                dsEmployees = this.refreshCache(sBidPeriod);
            }
            
            return dsEmployees;
        }
    }
}
