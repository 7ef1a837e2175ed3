// Stand-in for the validation component NETCTWVALID_02 (WEBCTWVALID), loaded by Utils/DCOM.cs from
// the site's bin folder by reflection. It gets every answer from the crew application server's
// validation type (Dalbenor.Remoting.NetctwValid, served by the stand-in in stubs/NETAllServers).
using System;
using Dalbenor.Remoting;

namespace NETCTWVALID_02
{
    public class NETCTWVALID_02
    {
        private string _sAllPilotsListStr = "";
        private string _sAllCabinListStr = "";
        private string _sAllPosListStr = "";

        public string INIPath { get; set; }

        public string LastErrorMessage { get; private set; }

        private NetctwValid Server
        {
            get
            {
                NetctwValid server = new NetctwValid();
                server.INIPath = INIPath;
                return server;
            }
        }

        /// <summary>One answer of the server, keeping its LastErrorMessage.</summary>
        private string Ask(Func<NetctwValid, string> pfQuestion)
        {
            NetctwValid server = Server;
            string sAnswer = pfQuestion(server);
            LastErrorMessage = server.LastErrorMessage;
            return sAnswer;
        }

        private string List(string psList)
        {
            return Ask(server => server.GetListStr(psList));
        }

        public string AllBasesListStr { get { return List("BASES"); } }

        public string AllEqpListStr { get { return List("EQUIPMENTS"); } }

        public string AllCompanyCodesListStr { get { return List("COMPANIES"); } }

        // The position lists are empty until InitPos has loaded them.
        public string AllPilotsListStr { get { return _sAllPilotsListStr; } }

        public string AllCabinListStr { get { return _sAllCabinListStr; } }

        public string AllPosListStr { get { return _sAllPosListStr; } }

        /// <summary>Loads the position lists of a position set ("pssNormal") for an access level.</summary>
        public void InitPos(int piLevel, string psPositionSet)
        {
            _sAllPilotsListStr = List("PILOTS");
            _sAllCabinListStr = List("CABIN");
            _sAllPosListStr = List("POSITIONS");
        }

        public void getAllPeriodInfo(ref string psFirstOperationalDate, ref string psPeriodsText, ref int piPeriodWidth, ref string psCurrentPeriod)
        {
            Server.getAllPeriodInfo(ref psFirstOperationalDate, ref psPeriodsText, ref piPeriodWidth, ref psCurrentPeriod);
        }

        /// <summary>The user's sign-in data as XML, or "" with LastErrorMessage set.</summary>
        public string ValidateUser(string psUserName, string psPassword)
        {
            return Ask(server => server.ValidateUser(psUserName, psPassword));
        }

        public string GetMainMenuXml(string psGroupId, string psSecurityCrewType)
        {
            return Ask(server => server.GetMainMenuXml(psGroupId, psSecurityCrewType));
        }
    }
}
