/*
 * Stores byte buffers in an S3 bucket configured through StorageConfig and builds URLs for them.
 * Upload writes the buffer to a local temporary file, uploads it under the key folder/key, then
 * deletes the file. GetUrl composes the same folder/key path, so an uploaded object maps to its
 * URL.
 */
using System.Collections.Specialized;
using System.Configuration;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using GalraRo.Core;
using GalraRo.Core.Gateways;
using GalraRo.Core.Logging;
using System;
using System.IO;
using Amazon;

namespace GalraRo.Web.Gateways
{
    public class S3StorageGateway : IStorageGateway
    {
        public string GetUrl(string folder, string key)
        {
            return "https://" + StorageConfig.S3BucketName + ".s3.amazonaws.com/" + folder + "/" + key;
        }

        public string Upload(string folder, string key, byte[] buffer)
        {
            var logger = new LogMU("S3StorageGateway", "Upload");

            var getTempAddress = new Func<string>(() =>
            {
                // The GUID name keeps concurrent uploads apart; c:\temp must already exist or
                // opening the file throws.
                var npath = @"c:\temp\" + Guid.NewGuid();
                using (var writer = new BinaryWriter(File.OpenWrite(npath)))
                {
                    writer.Write(buffer);
                }
                return npath;
            });

            //Aws
            var tempPath = getTempAddress();
            try
            {
                using (IAmazonS3 s3 = new AmazonS3Client(StorageConfig.S3Key, StorageConfig.S3Secret, RegionEndpoint.GetBySystemName(StorageConfig.S3Region)))
                using (var trUtil = new TransferUtility(s3))
                {
                    trUtil.Upload(tempPath, StorageConfig.S3BucketName, folder + "/" + key);
                }
            }
            finally
            {
                // Runs even when the upload throws, so temporary files do not pile up.
                File.Delete(tempPath);
            }

            return null;
        }

        private NameValueCollection GetConfig()
        {
            var configData = ConfigurationManager.GetSection("storages/localServer") as NameValueCollection;
            // The as cast also yields null when the section exists but is not a
            // NameValueCollection.
            if (configData == null)
            {
                throw new Exception(string.Format("Storage configuration {0} not found.", "localServer"));
            }
            return configData;
        }
    }
}
