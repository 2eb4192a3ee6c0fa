/*
 * Exposes the S3 settings read from the "storages/s3" configuration section, and lets code
 * override each one. The string settings are cached after the first read. Every Sobrescrever
 * method replaces the cached value, and later reads return that value instead of the
 * configuration.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace GalraRo.Core
{
    public class StorageConfig
    {
        private static string _s3Key { get; set; }
        private static string _s3Secret { get; set; }
        private static bool? _s3Enabled { get; set; }
        private static string _s3BucketName { get; set; }
        private static string _s3Region { get; set; }

        public static string S3Key
        {
            get
            {
                // An empty cached value counts as unset. A missing key is therefore looked up
                // again on each read, and overriding with null or "" falls back to the
                // configuration.
                if (string.IsNullOrEmpty(_s3Key))
                {
                    var key = S3Config?["key"];
                    _s3Key = key;
                    return key;
                }

                return _s3Key;
            }
        }

        public static string S3Secret
        {
            get
            {
                if (string.IsNullOrEmpty(_s3Secret))
                {
                    var secret = S3Config?["secret"];
                    _s3Secret = secret;
                    return secret;
                }

                return _s3Secret;
            }
        }

        public static string S3BucketName
        {
            get
            {
                if (string.IsNullOrEmpty(_s3BucketName))
                {
                    var bucketName = S3Config?["bucketName"];
                    _s3BucketName = bucketName;
                    return bucketName;
                }

                return _s3BucketName;
            }
        }

        public static bool S3Enabled
        {
            get
            {
                if (!_s3Enabled.HasValue)
                {
                    // Only the exact lowercase "true" enables S3. "True" or a missing section
                    // gives false, and that result is cached.
                    _s3Enabled = S3Config?["enabled"] == "true" ? true : false;
                }

                return _s3Enabled ?? false;
            }
        }

        public static string S3Region
        {
            get
            {
                if (string.IsNullOrEmpty(_s3Region))
                {
                    var region = S3Config?["region"];
                    _s3Region = region;
                    return region;
                }

                return _s3Region;
            }
        }

        public static void SobrescreverS3Key(string s3key)
        {
            _s3Key = s3key;
        }

        public static void SobrescreverS3Secret(string s3Secret)
        {
            _s3Secret = s3Secret;
        }

        public static void SobrescreverS3BucketName(string bucketName)
        {
            _s3BucketName = bucketName;
        }

        public static void SobrescreverS3Enabled(bool enabled)
        {
            _s3Enabled = enabled;
        }

        public static void SobrescreverS3Region(string region)
        {
            _s3Region = region;
        }

        public static NameValueCollection S3Config
        {
            get
            {
                // The section is fetched on every access. The as cast gives null when the section
                // is absent, and the callers' ?. then yields null.
                return ConfigurationManager.GetSection("storages/s3") as NameValueCollection;
            }
        }
    }
}
