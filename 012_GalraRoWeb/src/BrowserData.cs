/*
 * Holds a browser name and version string supplied by the caller and checks them against the
 * browsers list in the supportedBrowsers config section, using the same Name|Min format as
 * BrowserCheckFilter. Unlike the filter, it compares full System.Version values, so a minimum may
 * include minor parts. A missing section or list, a missing version, or a listed name without a
 * minimum all count as supported.
 */
using GalraRo.Core;
using System;
using System.Configuration;
using System.Web;
using System.Web.Mvc;

namespace GalraRo.Web
{
    public class BrowserData
    {
        /// <summary>
        /// The lowercase properties are the settable inputs; Browser and Version are read-only
        /// views of them.
        /// </summary>
        public string browser { get; set; }
        public string Browser
        {
            get
            {
                return browser;
            }
        }

        public string Description
        {
            get
            {
                var supportedBrowsers = ConfigurationManager.GetSection("supportedBrowsers") as System.Collections.Specialized.NameValueCollection;

                // With no section, Description is null rather than empty.
                if (supportedBrowsers == null)
                    return null;

                return supportedBrowsers["description"];
            }
        }

        public string version { get; set; }
        public Version Version
        {
            get
            {
                if (string.IsNullOrEmpty(version))
                {
                    return null;
                }
                // Parsed again on every read; the string needs at least major.minor, such as
                // "57.0", because a bare "57" makes the Version constructor throw.
                return new Version(version);
            }
        }

        public bool IsBrowserSupported()
        {
            var supportedBrowsers = ConfigurationManager.GetSection("supportedBrowsers") as System.Collections.Specialized.NameValueCollection;

            if (supportedBrowsers == null)
                return true;

            if (string.IsNullOrEmpty(supportedBrowsers["browsers"]))
                return true;

            var supportedBrowsersArray = supportedBrowsers["browsers"].Split(';');
            foreach (var supportedBrowser in supportedBrowsersArray)
            {
                var browserInfo = supportedBrowser.Split('|');
                if (browserInfo[0] == Browser)
                {
                    // With no reported version, a matching name is enough.
                    if (Version == null)
                    {
                        return true;
                    }

                    if (browserInfo.Length < 2)
                    {
                        return true;
                    }

                    // The configured minimum is usually a bare major number ("Chrome|50"), which
                    // System.Version cannot parse alone, so it is read as major.0.
                    var browserSupportedVersion = new Version(browserInfo[1].Contains(".") ? browserInfo[1] : browserInfo[1] + ".0");

                    // The comparison matches BrowserCheckFilter: it accepts when
                    // the reported version is at or above the configured one.
                    if (Version >= browserSupportedVersion)
                    {
                        // Example: version "10.1" against "Safari|10" compares 10.1 with 10.0 and
                        // accepts, while "9.3" fails unless another entry matches.
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
