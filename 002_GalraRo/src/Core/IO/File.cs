using System.IO;

namespace GalraRo.Core.IO
{
    public static class File
    {
        /// <summary>
        /// Writes the bytes to path/fileName, creating the folder when missing.
        /// </summary>
        public static void Write(string path, string fileName, byte[] buffer)
        {
            Directory.CreateDirectory(path);
            System.IO.File.WriteAllBytes(Path.Combine(path, fileName), buffer);
        }
    }
}
