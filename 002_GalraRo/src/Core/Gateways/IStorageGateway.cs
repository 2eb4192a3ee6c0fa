namespace GalraRo.Core.Gateways
{
    /// <summary>
    /// A store of files by folder and key (local web folder or S3).
    /// </summary>
    public interface IStorageGateway
    {
        string GetUrl(string folder, string key);
        string Upload(string folder, string key, byte[] buffer);
    }
}
