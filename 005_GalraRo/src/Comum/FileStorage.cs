/*
 * Keeps a local copy of numbered files for each named storage, read on every call from the
 * configuration section storages/ plus that name. Get compares the remote Last-Modified time with
 * the local LastWriteTime and downloads when they differ. It then stamps the local file with the
 * remote time so the next comparison matches. Local paths come from fileNamePattern and
 * relativepath, remote addresses from baseUrl and relativeUrl, and relativepath is mapped through
 * HttpContext.Current.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Web;
using System.Net;
using GalraRo.Web;
using System;

namespace GalraRo.Comum
{
    public static class FileStorage
    {
        public static void AddOrUpdate(string storage, int fileId, byte[] bytes)
        {
            // The current time is stamped here first; Download then replaces it with the remote
            // time when the server reports one.
            File.WriteAllBytes(GetFileNameWithDirectory(storage, fileId), bytes);
            var fileInfo = new FileInfo(GetFileNameWithDirectory(storage, fileId));
            fileInfo.LastWriteTime = System.DateTime.Now;
        }

        public static void Delete(string storage, int fileId)
        {
            File.Delete(GetFileNameWithDirectory(storage, fileId));
        }

        private static void Download(string storage, int fileId)
        {
            string url = GetUrl(storage, fileId);

            if (string.IsNullOrEmpty(url))
                throw new System.Exception("Não foi possível fazer o download do arquivo, verifique as configurações do storage.");

            var bytes = WebHelper.DownloadAllBytes(url, (IList<Cookie>)null);
            AddOrUpdate(storage, fileId, bytes);
            var fileInfo = new FileInfo(GetFileNameWithDirectory(storage, fileId));
            var url_last = WebHelper.GetLastModifiedDateTimeFromUrl(url);
            if (url_last != null)
                fileInfo.LastWriteTime = url_last.Value;
        }

        private static void DownloadIfNeeded(string storage, int fileId)
        {
            var fileInfo = new FileInfo(GetFileNameWithDirectory(storage, fileId));
            var url = GetUrl(storage, fileId);
            // Without a baseUrl the local file's own time stands in for the remote one. An
            // existing file is then never fetched again, and a missing one (null) goes to
            // Download, which throws for lack of a URL.
            var remoteLastModifiedDateTime = string.IsNullOrEmpty(url) ? GetLastModifiedDateTime(storage, fileId) : WebHelper.GetLastModifiedDateTimeFromUrl(url);
            // A local file that does not exist reports a default LastWriteTime, so any remote time
            // differs from it and starts a download.
            if ((remoteLastModifiedDateTime == null) || (remoteLastModifiedDateTime.Value != fileInfo.LastWriteTime))
            {
                Download(storage, fileId);
            }
        }

        public static string Get(string storage, int fileId)
        {
            DownloadIfNeeded(storage, fileId);

            // Returns only the name built from fileNamePattern, not the directory;
            // GetFileNameWithDirectory gives the full path.
            return GetFileName(storage, fileId);
        }

        private static NameValueCollection GetConfig(string storage)
        {
            var result = ConfigurationManager.GetSection($@"storages/{storage}") as NameValueCollection;
            if (result == null) throw new System.Exception("Storage configuration localServer not found.");

            return result;
        }

        public static string GetFileName(string storage, int fileId)
        {
            var config = GetConfig(storage);

            // fileId fills placeholder {0}, so a pattern of doc_{0}.pdf with id 42 gives
            // doc_42.pdf.
            return string.Format(config["fileNamePattern"], fileId);
        }

        public static string GetFileNameWithDirectory(string storage, int fileId)
        {
            var directory = GetPath(storage);
            return Path.Combine(directory, GetFileName(storage, fileId));
        }

        public static DateTime? GetLastModifiedDateTime(string storage, int fileId)
        {
            var fileName = GetFileNameWithDirectory(storage, fileId);
            if (!File.Exists(fileName)) return null;

            var fileInfo = new FileInfo(fileName);
            return fileInfo.LastWriteTime;
        }

        public static string GetPath(string storage)
        {
            var config = GetConfig(storage);

            string directory = null;
            // relativepath must be set: when it is empty, directory stays null and CreateDirectory
            // throws.
            if (!string.IsNullOrEmpty(config["relativepath"])) directory = HttpContext.Current.Server.MapPath(config["relativepath"]);
          
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            return directory;
        }

        public static string GetUrl(string storage, int fileId)
        {
            var config = GetConfig(storage);

            if (string.IsNullOrEmpty(config["baseUrl"])) return null;

            var baseUri = new Uri(config["baseUrl"]);
            var relativeUrl = config["relativeUrl"];
            
            // This uses standard Uri resolution. A baseUrl ending in a slash keeps its last
            // segment and one without it drops that segment, so base /app/ with relativeUrl files
            // gives /app/files/name, but /app gives /files/name.
            var uri = new Uri(baseUri, relativeUrl+"/"+GetFileName(storage, fileId));
            return uri.ToString();
        }
    }
}
