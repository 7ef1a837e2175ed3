/*
 * Starts the whole site once for the "site" collection through start.sh on three free loopback
 * ports, and stops it with the same script when the collection is done. Browser then drives the
 * site over HTTP. Each Browser keeps its own cookies and so its own session. Every Get or Post
 * goes through Send, which stores the final Url and the page Html. Post builds the next form from
 * that stored Html, so it must follow a Get or Post of the page that holds the form.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace dalbenor.Tests
{
    /// <summary>The whole site started by start.sh on free ports, stopped after the tests.</summary>
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// Ends with a slash so that relative paths resolve under it.
        /// </summary>
        public readonly string BaseUrl;
        public readonly string Root;
        /// <summary>
        /// The port settings put in front of every start.sh call, so that stop addresses the same
        /// instance.
        /// </summary>
        private readonly string _sEnv;

        public SiteFixture()
        {
            // Starts four levels above the output folder and climbs until start.sh is found.
            Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            while (!File.Exists(Path.Combine(Root, "start.sh")))
            {
                Root = Path.GetDirectoryName(Root);
            }
            int iPort = FreePort();
            // Three ports, for HTTP, FastCGI and remoting, each from a separate FreePort call.
            _sEnv = "PORT=" + iPort + " FCGI_PORT=" + FreePort() + " REMOTING_PORT=" + FreePort();
            BaseUrl = "http://127.0.0.1:" + iPort + "/";
            Run("");
        }

        private void Run(string psArgs)
        {
            // Runs through bash -c with the port variables set. An empty argument starts the site
            // and "stop" stops it.
            Process p = Process.Start(new ProcessStartInfo("bash", "-c \"" + _sEnv + " ./start.sh " + psArgs + "\"")
            {
                WorkingDirectory = Root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Reading the output to the end first keeps the script from blocking on a full pipe
            // while WaitForExit waits.
            p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0)
            {
                // A nonzero exit fails the fixture, and with it every test of the collection.
                throw new Exception("start.sh " + psArgs + " failed: see run/*.log");
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is read and released at once.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int iPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return iPort;
        }

        public void Dispose()
        {
            // Called once, after the last test of the collection.
            Run("stop");
        }
    }

    /// <summary>
    /// Ties the name used by Collection("site") to one shared SiteFixture.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>A browser session: names itself as a desktop browser, keeps cookies, follows redirects, posts forms back with their state.</summary>
    public class Browser
    {
        /// <summary>
        /// One container per Browser, so two Browsers are two independent sessions.
        /// </summary>
        private readonly CookieContainer _cookies = new CookieContainer();
        private readonly string _sBaseUrl;
        /// <summary>
        /// Html and Url always hold the last response, which Post, Text and the tests read.
        /// </summary>
        public string Html = "";
        public Uri Url;

        public Browser(SiteFixture pSite)
        {
            _sBaseUrl = pSite.BaseUrl;
        }

        /// <summary>A browser signed in as the user, on the main menu.</summary>
        public static Browser SignedIn(SiteFixture pSite, string psUser, string psPassword)
        {
            Browser browser = new Browser(pSite);
            browser.Get("ctwc.aspx");
            browser.Post("loginButton", "Login", "userName", psUser, "password", psPassword);
            // Fails the calling test at once when the login does not reach the main menu.
            Assert.EndsWith("/ctwcmainmenu.aspx", browser.Url.AbsolutePath);
            return browser;
        }

        public string Get(string psPath)
        {
            // Resolved against BaseUrl, so the path may carry a query string.
            return Send(WebRequest.CreateHttp(new Uri(new Uri(_sBaseUrl), psPath)), null);
        }

        /// <summary>
        /// Posts the current page's form as a browser would: its hidden and filled fields, the
        /// check boxes that are checked, the first option of each list, and the given name/value pairs.
        /// </summary>
        public string Post(params string[] psFields)
        {
            NameValueCollection form = new NameValueCollection();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>", RegexOptions.IgnoreCase))
            {
                string sType = Attr(m.Value, "type") ?? "text", sName = Attr(m.Value, "name");
                // Text, hidden and password fields are always sent. Check boxes and radios are
                // sent only when their tag holds "checked", so a radio group sends only its chosen
                // value.
                if (sName != null && (sType == "hidden" || sType == "text" || sType == "password" || ((sType == "checkbox" || sType == "radio") && m.Value.Contains("checked"))))
                {
                    // A check box without a value sends "on". Values are HTML-decoded because the
                    // page encodes them.
                    form[sName] = HttpUtility.HtmlDecode(Attr(m.Value, "value") ?? (sType == "checkbox" ? "on" : ""));
                }
            }
            foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // The selected option wins; otherwise the first option with a value is used, as a
                // browser sends for an untouched list.
                Match option = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                option = option.Success ? option : Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                form[m.Groups[1].Value] = HttpUtility.HtmlDecode(option.Groups[1].Value);
            }
            // Given pairs override scraped ones. A null value removes the field, as unticking a
            // box does, and an odd last name is ignored.
            for (int i = 0; i + 1 < psFields.Length; i += 2)
            {
                if (psFields[i + 1] == null)
                {
                    form.Remove(psFields[i]);
                }
                else
                {
                    form[psFields[i]] = psFields[i + 1];
                }
            }
            StringBuilder body = new StringBuilder();
            foreach (string sKey in form)
            {
                body.Append(HttpUtility.UrlEncode(sKey) + "=" + HttpUtility.UrlEncode(form[sKey]) + "&");
            }
            // The action comes from the first form tag and is decoded because its query separators
            // arrive as &amp;. It is then resolved against the current page's address.
            string sAction = HttpUtility.HtmlDecode(Attr(Regex.Match(Html, "<form[^>]*>").Value, "action"));
            HttpWebRequest request = WebRequest.CreateHttp(new Uri(Url, sAction));
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            return Send(request, Encoding.UTF8.GetBytes(body.ToString()));
        }

        private string Send(HttpWebRequest prequest, byte[] pBody)
        {
            // The shared container carries the session cookie across requests.
            prequest.CookieContainer = _cookies;
            prequest.UserAgent = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36";
            if (pBody != null)
            {
                using (Stream s = prequest.GetRequestStream())
                {
                    s.Write(pBody, 0, pBody.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                // Error statuses throw a WebException. Its response is read like any other, so
                // error pages still land in Html and Url.
                response = (HttpWebResponse)prequest.GetResponse();
            }
            catch (WebException ex)
            {
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                // ResponseUri is the address after any redirects, which the tests check.
                Url = response.ResponseUri;
                Html = reader.ReadToEnd();
            }
            return Html;
        }

        public static string Attr(string psTag, string psName)
        {
            // The attribute must follow whitespace and be double-quoted. Names match without
            // regard to case, and a missing attribute gives null.
            Match m = Regex.Match(psTag, "\\s" + psName + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>Text of the element with the id (a label's span).</summary>
        public string Text(string psId)
        {
            // Takes the first element with that id, up to the next closing tag, so content with
            // nested tags is cut at the first of them. Gives null when the id is absent.
            Match m = Regex.Match(Html, "id=\"" + psId + "\"[^>]*>(.*?)</", RegexOptions.Singleline);
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }
    }
}
