/*
 * Stores uploaded files on the local disk and builds web URLs for them, both driven by the
 * storages/localServer configuration section. Upload writes the bytes under the configured
 * physical path plus the folder, then returns the URL built by GetUrl; either step yields null
 * when its base path or URL is missing.
 */
namespace GalraRo.Web.Gateways
{
    using GalraRo.Core;
    using GalraRo.Core.Gateways;
    using System;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.IO;
    using System.Web;

    public class WebStorageGateway : IStorageGateway
    {
        public string GetUrl(string folder, string key)
        {
            var url = this.GetUrl();

            if (string.IsNullOrEmpty(url))
                return null;

            // The timestamp is the tick count since midnight, so a key uploaded again gets a
            // different URL, e.g. photos/a.png?timestamp=360000000000 at 10:00.
            return string.Format("{0}/{1}/{2}?timestamp={3}", url, folder, key, DateTime.Now.TimeOfDay.Ticks);
        }

        public string Upload(string folder, string key, byte[] buffer)
        {
            var path = this.GetPath(folder);

            if (string.IsNullOrEmpty(path))
                return null;

            GalraRo.Core.IO.File.Write(path, key, buffer);
            
            return this.GetUrl(folder, key);
        }

        private NameValueCollection GetConfig()
        {
            var config = ConfigurationManager.GetSection("storages/localServer") as NameValueCollection;
            // A missing section throws instead of returning null, so every caller stops when
            // storage is not configured.
            if (config == null)
                throw new Exception(string.Format("Storage configuration {0} not found.", "localServer"));

            return config;
        }

        private string GetFileName(string folder, string key)
        {
            var path = this.GetPath(folder);

            if (string.IsNullOrEmpty(path))
                return null;

            return Path.Combine(path, key);
        }

        private string GetPath(string folder)
        {
            var config = this.GetConfig();

            // When isphisicalpathrelative is true the configured path is resolved against the
            // application root of the current request.
            var path = config["isphisicalpathrelative"] != null && config["isphisicalpathrelative"].ToBoolean() ? Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, config["physical-path"]) : config["physical-path"];
            if (string.IsNullOrEmpty(path))
                return null;

            return Path.Combine(path, folder);
        }

        private string GetUrl()
        {
            // Without a current request there is no scheme or host to build from, so no URL is
            // produced.
            if (HttpContext.Current == null)
                return null;

            var config = this.GetConfig();

            if (!(config["isurlrelative"] != null && config["isurlrelative"].ToBoolean()))
                return config["url"];

            var baseUrl = string.Format("{0}://{1}", HttpContext.Current.Request.Url.Scheme, HttpContext.Current.Request.Url.Authority);

            return string.Format("{0}/{1}", baseUrl, config["url"]);
        }
    }
}
