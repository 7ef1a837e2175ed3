using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Caching;
using System.Web.UI.WebControls;
using System.Xml;

namespace dalbenor.Tools
{
    /// <summary>
    /// Helpers shared by the pages: links, sign-in check, caches, DataSet XML and time formats.
    /// </summary>
    public class Tools
    {
        private const string sMainMenuCacheKeyPrefix = "MainMenu:";

        /// <summary>
        /// Makes a link rooted at the application from an application-relative path, for example
        /// "Message.aspx" gives "/Message.aspx" for an application at the site root. A link that is
        /// already rooted or absolute is returned as it is, so the result may be passed in again.
        /// </summary>
        public static string CreateLink(string psAppRelativePath)
        {
            if (psAppRelativePath.StartsWith("/") || psAppRelativePath.IndexOf("://") >= 0)
            {
                return psAppRelativePath;
            }
            string sAppPath = HttpRuntime.AppDomainAppVirtualPath ?? "/";
            return sAppPath.TrimEnd('/') + "/" + psAppRelativePath;
        }

        /// <summary>
        /// Sends a browser that has not signed in (in this session) to the login page.
        /// </summary>
        public static void CheckIfUserSignedIn()
        {
            HttpContext context = HttpContext.Current;
            if ((context.Session["UserLoggedIn"] as string) != "true")
            {
                string sLoginPage = ConfigurationManager.AppSettings["strLoginPage"];
                context.Response.Redirect(CreateLink(string.IsNullOrEmpty(sLoginPage) ? "ctwc.aspx" : sLoginPage));
            }
        }

        /// <summary>
        /// Reads the XML into the DataSet, whose schema decides what is kept, and returns it.
        /// </summary>
        public static DataSet FillDataSet(string psXml, DataSet pdsTarget)
        {
            pdsTarget.ReadXml(new StringReader(psXml));
            return pdsTarget;
        }

        /// <summary>
        /// The DataSet's XML with the text of the named columns in CDATA sections.
        /// </summary>
        public static string InsertCDATASections(DataSet pdsData, string[] psColumnNames)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(pdsData.GetXml());
            foreach (string sColumn in psColumnNames)
            {
                foreach (XmlElement element in doc.GetElementsByTagName(sColumn, doc.DocumentElement.NamespaceURI))
                {
                    string sText = element.InnerText;
                    element.RemoveAll();
                    element.AppendChild(doc.CreateCDataSection(sText));
                }
            }
            return doc.DocumentElement.OuterXml;
        }

        public static string GetShowModalDialogJS(string psTitle, string psUrl, int piWidth, int piHeight)
        {
            return GetShowModalDialogJS(psTitle, psUrl, piWidth, piHeight, null);
        }

        /// <summary>
        /// Script that opens the URL in a modal dialog and, when given, assigns the dialog's return
        /// value to the script target. It ends with ';' so that callers can append more script.
        /// </summary>
        public static string GetShowModalDialogJS(string psTitle, string psUrl, int piWidth, int piHeight, string psJSReturnValueTarget)
        {
            string sFeatures = "dialogWidth:" + piWidth + "px;dialogHeight:" + piHeight + "px;status:no;help:no";
            string sJS = "var dlgResult = window.showModalDialog('" + HttpUtility.JavaScriptStringEncode(CreateLink(psUrl)) + "', '"
                + HttpUtility.JavaScriptStringEncode(psTitle) + "', '" + sFeatures + "');";
            if (psJSReturnValueTarget != null)
            {
                sJS += psJSReturnValueTarget + " = dlgResult;";
            }
            return sJS;
        }

        public static void WriteToFile(string psPath, string psText, bool pbAppend)
        {
            // Mono has no drives: "C:\TEMP\x.log" would be written under a folder "C:" in the current
            // folder, so it goes to "/TEMP/x.log".
            if (Path.DirectorySeparatorChar == '/' && psPath.Length > 1 && psPath[1] == ':')
            {
                psPath = psPath.Substring(2).Replace('\\', '/');
            }
            string sDir = Path.GetDirectoryName(psPath);
            if (sDir != "" && !Directory.Exists(sDir))
            {
                Directory.CreateDirectory(sDir);
            }
            using (StreamWriter writer = new StreamWriter(psPath, pbAppend))
            {
                writer.Write(psText);
            }
        }

        public static void addToCacheWithTimeOut(string psKey, object pValue, int piSeconds)
        {
            HttpContext.Current.Cache.Insert(psKey, pValue, null, DateTime.Now.AddSeconds(piSeconds), Cache.NoSlidingExpiration);
        }

        /// <summary>Keeps a group's main menu (its XML) for the menu page.</summary>
        public static void addMainMenuToCache(string psGroupId, string psSecurityCrewType, string psMenuXml)
        {
            HttpContext.Current.Cache.Insert(sMainMenuCacheKeyPrefix + psGroupId + ":" + psSecurityCrewType, psMenuXml);
        }

        public static bool isMainMenuCached(string psGroupId, string psSecurityCrewType)
        {
            return HttpContext.Current.Cache[sMainMenuCacheKeyPrefix + psGroupId + ":" + psSecurityCrewType] != null;
        }

        public static string getMainMenuFromCache(string psGroupId, string psSecurityCrewType)
        {
            return (string)HttpContext.Current.Cache[sMainMenuCacheKeyPrefix + psGroupId + ":" + psSecurityCrewType];
        }

        /// <summary>Drops everything the application keeps in its cache (menus, lists, dictionary).</summary>
        public static void ClearApplicationCache()
        {
            Cache cache = HttpContext.Current.Cache;
            ArrayList keys = new ArrayList();
            foreach (DictionaryEntry entry in cache)
            {
                keys.Add(entry.Key);
            }
            foreach (string sKey in keys)
            {
                cache.Remove(sKey);
            }
        }

        /// <summary>Whether the application server has the named default record.</summary>
        public static bool DefaultRecordExists(string psRecordName)
        {
            return Dictionary.Dictionary.Instance.GetDescription("DEFAULT_RECORDS", psRecordName) != "";
        }

        /// <summary>"H:MM" (or a plain number of hours) to minutes, for example "2:30" gives 150.</summary>
        public static int ConvertFormattedTime2TotalMinutes(string psTime)
        {
            string[] aParts = psTime.Trim().Split(':');
            int iMinutes = Convert.ToInt32(aParts[0]) * 60;
            if (aParts.Length > 1)
            {
                iMinutes += Convert.ToInt32(aParts[1]);
            }
            return iMinutes;
        }

        /// <summary>Minutes to "H:MM", for example 150 gives "2:30".</summary>
        public static string ConvertTotalMinutes2HoursMinutes(int piMinutes)
        {
            return (piMinutes / 60) + ":" + (piMinutes % 60).ToString("00");
        }

        /// <summary>
        /// Replaces the items with the codes of a string of fixed-width codes, trimmed, empty ones
        /// left out; text and value are the code.
        /// </summary>
        public static void SetItemsByText(ListItemCollection pItems, string psText, int piWidth)
        {
            pItems.Clear();
            for (int i = 0; psText != null && piWidth > 0 && i < psText.Length; i += piWidth)
            {
                string sCode = psText.Substring(i, Math.Min(piWidth, psText.Length - i)).Trim();
                if (sCode != "")
                {
                    pItems.Add(new ListItem(sCode, sCode));
                }
            }
        }
    }
}
