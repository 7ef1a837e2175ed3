using System;
using System.Web;

namespace dalbenor.Tools
{
    /// <summary>
    /// The signed-in user's data, as sign-in (ctwcvalidate.aspx) stored it in the session and in the
    /// CrewMenu cookie.
    /// </summary>
    public class CurrentSessionData
    {
        public static int LoggedUserId
        {
            get { return Convert.ToInt32(HttpContext.Current.Session["LoggedUserId"]); }
        }

        public static string LoggedUserFirstName
        {
            get { return (string)HttpContext.Current.Session["LoggedUserFirstName"]; }
        }

        public static string LoggedUserLastName
        {
            get { return (string)HttpContext.Current.Session["LoggedUserLastName"]; }
        }

        public static string LoggedUserExternalId
        {
            get { return (string)HttpContext.Current.Session["LoggedUserExternalId"]; }
        }

        /// <summary>
        /// The crew type of the user's security: 'C' cabin crew, 'P' pilot, 'B' both. Anything
        /// but one character in the CrewMenu cookie throws WrongCookieValueException.
        /// </summary>
        public static char LoggedUserSecurityType
        {
            get
            {
                HttpCookie cookie = HttpContext.Current.Request.Cookies["CrewMenu"];
                string sType = cookie == null ? null : cookie["securitycrewtype"];
                if (sType == null || sType.Length != 1)
                {
                    throw new WrongCookieValueException("CrewMenu securitycrewtype: '" + sType + "'");
                }
                return sType[0];
            }
        }

        /// <summary>The bid period chosen in this session, "" until one is chosen.</summary>
        public static string CurrentBidPeriod
        {
            get
            {
                object oBidPeriod = HttpContext.Current.Session["BidPeriod"];
                return oBidPeriod == null ? "" : oBidPeriod.ToString();
            }
        }

        /// <summary>The date format of the pages' date fields.</summary>
        public static string DateFormat
        {
            get { return "MM/dd/yyyy"; }
        }
    }

    public class WrongCookieValueException : Exception
    {
        public WrongCookieValueException(string psMessage)
            : base(psMessage)
        {
        }
    }
}
