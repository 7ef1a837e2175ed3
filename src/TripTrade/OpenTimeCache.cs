using System.Configuration;
using System.Web;
using dalbenor.Controls.MasterSchedule;

namespace dalbenor.TripTrade
{
    /// <summary>Open time master schedules from the application server, kept in the application cache.</summary>
    public class OpenTimeCache
    {
        private const string sCacheKeyPrefix = "OpenTimeCache";

        /// <summary>
        /// The open time of a base, equipment and position in the bid period, a copy of the
        /// cached one; null when the server has none.
        /// </summary>
        public MSDataSet GetOpenTimeDataSet(string psBidPeriod, string psBase, string psEquipment, string psPosition)
        {
            string sKey = sCacheKeyPrefix + psBidPeriod + "|" + psBase + "|" + psEquipment + "|" + psPosition;
            MSDataSet ds = (MSDataSet)HttpContext.Current.Cache[sKey];
            if (ds == null)
            {
                Dalbenor.Remoting.MasterSchedule server = new Dalbenor.Remoting.MasterSchedule();
                server.IniPath = ConfigurationManager.AppSettings["strINIPath"];
                server.Initialize();
                string sXml = server.GetOpenTimeXML(psBidPeriod, psBase, psEquipment, psPosition);
                if (sXml == "")
                {
                    return null;
                }
                ds = (MSDataSet)dalbenor.Tools.Tools.FillDataSet(sXml, new MSDataSet());
                dalbenor.Tools.Tools.addToCacheWithTimeOut(sKey, ds, 600);
            }
            return (MSDataSet)ds.Copy();
        }
    }
}
