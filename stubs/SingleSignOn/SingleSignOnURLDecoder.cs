// Stand-in for the decoder of URLs signed by the company's single sign-on portal, a sign-in
// service that is not rebuilt here. It finds no valid signature on any URL, so ctwc.aspx always
// shows its own login form. Compiled into the site (see src/dalbenor.csproj).
using System;
using System.Globalization;

namespace dalbenor.Tools
{
    public class SingleSignOnURLDecoder
    {
        private readonly Uri _url;

        public SingleSignOnURLDecoder(string psFullRequestUrl)
        {
            _url = new Uri(psFullRequestUrl);
        }

        public bool isSignatureCorrect()
        {
            return false;
        }

        /// <summary>The "ts" value of the query string (yyyyMMddHHmmss).</summary>
        public string TimeStamp
        {
            get { return System.Web.HttpUtility.ParseQueryString(_url.Query)["ts"]; }
        }

        public static DateTime convertStringTimeStampToDateTime(string psTimeStamp)
        {
            return DateTime.ParseExact(psTimeStamp, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        public SingleSignOnCredentials Credentials
        {
            get { return new SingleSignOnCredentials(); }
        }
    }

    public class SingleSignOnCredentials
    {
        public string CrewmemberId;
        public string Password;
    }
}
