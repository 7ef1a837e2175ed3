/*
 * Wraps one Utils.DCOM handle on the component named WEBCTWVALID, set up with the INIPath from the
 * strINIPath app setting. It forwards each call by member name: properties go through GetProperty
 * and methods through InvokeMethod. Callers detect failure by an empty result and then read
 * LastErrorMessage from the same handle.
 */
using System;
using System.Configuration;
using dalbenor.Utils;

namespace dalbenor.Tools
{
    /// <summary>
    /// The validation component (WEBCTWVALID) through Utils.DCOM: bid periods, code lists, sign-in
    /// and menus.
    /// </summary>
    public class Validate
    {
        private readonly DCOM _dcom;

        public Validate()
        {
            _dcom = new DCOM("WEBCTWVALID");
            _dcom.SetProperty("INIPath", ConfigurationManager.AppSettings["strINIPath"]);
        }

        public void getAllPeriodInfo(ref string psFirstOperationalDate, ref string psPeriodsText, ref int piPeriodWidth, ref string psCurrentPeriod)
        {
            // The ref values are boxed into an array so InvokeMethod can write results back into
            // it; they are read back after the call.
            object[] aArgs = { psFirstOperationalDate, psPeriodsText, piPeriodWidth, psCurrentPeriod };
            _dcom.InvokeMethod("getAllPeriodInfo", aArgs);
            psFirstOperationalDate = (string)aArgs[0];
            psPeriodsText = (string)aArgs[1];
            // The unboxing cast needs an int in this slot; any other boxed type throws
            // InvalidCastException.
            piPeriodWidth = (int)aArgs[2];
            psCurrentPeriod = (string)aArgs[3];
        }

        public string AllBasesListStr
        {
            get { return (string)_dcom.GetProperty("AllBasesListStr"); }
        }

        public string AllEqpListStr
        {
            get { return (string)_dcom.GetProperty("AllEqpListStr"); }
        }

        public string AllCompanyCodesListStr
        {
            get { return (string)_dcom.GetProperty("AllCompanyCodesListStr"); }
        }

        public string AllCabinListStr
        {
            get { return PositionList("AllCabinListStr"); }
        }

        public string AllPilotsListStr
        {
            get { return PositionList("AllPilotsListStr"); }
        }

        public string AllPosListStr
        {
            get { return PositionList("AllPosListStr"); }
        }

        private string PositionList(string psProperty)
        {
            // The component fills its position lists on InitPos.
            _dcom.InvokeMethod("InitPos", 1, "pssNormal");
            return (string)_dcom.GetProperty(psProperty);
        }

        /// <summary>The user's sign-in data as XML, or "" with LastErrorMessage set.</summary>
        public string ValidateUser(string psUserName, string psPassword)
        {
            return (string)_dcom.InvokeMethod("ValidateUser", psUserName, psPassword);
        }

        public string GetMainMenuXml(string psGroupId, string psSecurityCrewType)
        {
            return (string)_dcom.InvokeMethod("GetMainMenuXml", psGroupId, psSecurityCrewType);
        }

        public string LastErrorMessage
        {
            get { return (string)_dcom.GetProperty("LastErrorMessage"); }
        }
    }
}
