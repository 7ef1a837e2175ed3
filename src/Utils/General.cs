namespace dalbenor.Utils
{
using System;

/// <summary>
/// This Class contains functions for the various layers.
/// General contains general static functions that have nothing to do with databases and also has no length limitations.
/// </summary>
public class General
{ // The class General

    /// <summary>
    /// Returns the current file version of this assembly (major.minor, plus build when not zero)
    /// </summary>
    /// <returns>The version of the executing assembly</returns>
    public static string Version 
    { // Property Version
        get 
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            System.Diagnostics.FileVersionInfo fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
            // Example: file version 2.5.0.x gives "2.5", while 2.5.3.x gives "2.5.3"; the revision
            // part is never included.
            string sVersion = fileVersion.FileMajorPart + "." + fileVersion.FileMinorPart;
            if (fileVersion.FileBuildPart != 0)
            {
                sVersion = sVersion + "." + fileVersion.FileBuildPart;
            }
            return sVersion;
        }
    } // Property Version

	/// <summary>	
	/// Removes a path and returns only the pagename from an url
	/// </summary>	
    public static string GetPageName(string psUrlPath)
    { // Method GetPageName
        int iSlash;
        // With no slash LastIndexOf returns -1, so the whole string is returned; a trailing slash
        // gives an empty string.
        iSlash =  psUrlPath.LastIndexOf('/');
        return psUrlPath.Substring(iSlash+1);
    } // Method GetPageName
 } // The class General
}
