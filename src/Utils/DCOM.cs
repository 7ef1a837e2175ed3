/*
 * Creates backend objects in two ways. The constructor maps a logical name to an assembly in
 * ~/bin, loads it by reflection and builds an instance with its parameterless constructor; members
 * are then reached by name through InvokeMethod, SetProperty and GetProperty on that single
 * instance. GetDcom instead maps a logical name to a typed Dalbenor.Remoting proxy and returns
 * null for names it does not know.
 */
using System;
using System.Reflection;
using System.Web;

namespace dalbenor.Utils
{
    public class DCOM
    {
        private readonly Assembly m_Assembly;
        private readonly Object m_DCOMObject;
        private readonly Type m_Type;

        /// <summary>
        /// For example, "WEBCTWMS" becomes NETCTWMS_02, loaded from ~/bin/NETCTWMS_02.dll as type
        /// NETCTWMS_02.NETCTWMS_02. Any other name maps to "_uknown_". MapPath needs
        /// HttpContext.Current, so this works only during a request.
        /// </summary>
        public DCOM(string psLogicalName)
        {
            string progId;
            switch (psLogicalName)
            {
                case "WEBCTWC":
                    progId = "NETCTWC_02";
                    break;
                case "WEBCTWMS":
                    progId = "NETCTWMS_02";
                    break;
                case "WEBCTWVALID":
                    progId = "NETCTWVALID_02";
                    break;
                default:
                    progId = "_uknown_";
                    break;
            }

            string sAssemblyFilename = HttpContext.Current.Server.MapPath("~/bin/" + progId + ".dll");

            m_Assembly = Assembly.LoadFrom(sAssemblyFilename);
            m_Type = m_Assembly.GetType(progId + "." + progId);
            // An empty Type array selects the public parameterless constructor.
            ConstructorInfo constructor = m_Type.GetConstructor(new Type[] { });
            m_DCOMObject = constructor.Invoke(null);
        }

        /// <summary>
        /// Looks the method up by name only, so an overloaded name raises AmbiguousMatchException;
        /// exceptions thrown by the target arrive wrapped in TargetInvocationException.
        /// </summary>
        public Object InvokeMethod(string sMethodName, params Object[] oParams)
        {
            MethodInfo miMethod = m_Type.GetMethod(sMethodName);
            return miMethod.Invoke(m_DCOMObject, oParams);
        }

        /// <summary>
        /// Sets a public instance property by name on the loaded object.
        /// </summary>
        public void SetProperty(string psPropertyName, Object pValue)
        {
            PropertyInfo property = m_Type.GetProperty(psPropertyName);
            property.SetValue(m_DCOMObject, pValue, null);
        }

        /// <summary>
        /// Reads a public instance property by name and returns it boxed.
        /// </summary>
        public Object GetProperty(string psPropertyName)
        {
            PropertyInfo property = m_Type.GetProperty(psPropertyName);
            return property.GetValue(m_DCOMObject, null);
        }

        /// <summary>
        /// Names are matched exactly and case-sensitively, and each call returns a new proxy.
        /// "WEBCTWC", "WEBCTWMS" and "WEBCTWVALID" also appear in the constructor's map.
        /// </summary>
        public static object GetDcom(string comName)
        {
            if (comName == "WEBCTW4000")
            {
                return new Dalbenor.Remoting.Netctw4000();

            }
            if (comName == "WEBCTW4130")
            {
                return new Dalbenor.Remoting.Netctw4130();

            }
            if (comName == "WEBCTW4190")
            {
                return new Dalbenor.Remoting.Netctw4190();
            }
            if (comName == "WEBCTW4210")
            {
                return new Dalbenor.Remoting.Netctw4210();
            }
            if (comName == "WEBCTWC")
            {
                return new Dalbenor.Remoting.NetctwC();
            }
            if (comName == "WEBCTWCREWI")
            {
                return new Dalbenor.Remoting.NetctwCrewi();

            }
            if (comName == "WEBCTWMS")
            {
                return new Dalbenor.Remoting.NetctwMs();

            }
            if (comName == "WEBCTWMSINFO")
            {
                return new Dalbenor.Remoting.NetctwMsInfo();

            }
            if (comName == "WEBCTWMSNOTIFY")
            {
                return new Dalbenor.Remoting.NetctwMsNotify();

            }
            if (comName == "WEBCTWPW")
            {
                return new Dalbenor.Remoting.NetctwPw();

            }
            if (comName == "WEBCTWCHKIN")
            {
                return new Dalbenor.Remoting.NetctwCheckIn();

            }
            if (comName == "WEBCTWPM")
            {
                return new Dalbenor.Remoting.NetctwPm();

            }
            if (comName == "WEBCTWCM")
            {
                return new Dalbenor.Remoting.NetctwCm();

            }
            if (comName == "WEBCTWVALID")
            {
                return new Dalbenor.Remoting.NetctwValid();

            }
            if (comName == "WEBCTWR")
            {
                return new Dalbenor.Remoting.NetctwR();

            }
            if (comName == "WEBCTWRP")
            {
                return new Dalbenor.Remoting.NetctwRp();

            }
            if (comName == "WEBCTWEPHON")
            {
                return new Dalbenor.Remoting.NetctwEphon();

            }
            return null;
        }

    }
}
