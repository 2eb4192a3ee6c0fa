using System.Drawing;
using System.IO;
using System.Net;

namespace GalraRo.Core.Drawing
{
    public static class ImageHelper
    {
        /// <summary>
        /// The image at the address, resized to width x height in its own format; null when
        /// nothing could be read.
        /// </summary>
        public static byte[] GetResizedImageBytesFromUrl(string url, int width, int height)
        {
            byte[] dados;
            using (var cliente = new WebClient())
                dados = cliente.DownloadData(url);
            if (dados == null || dados.Length == 0) return null;

            using (var original = Image.FromStream(new MemoryStream(dados)))
            using (var redimensionada = new Bitmap(original, new Size(width, height)))
            using (var saida = new MemoryStream())
            {
                redimensionada.Save(saida, original.RawFormat);
                return saida.ToArray();
            }
        }
    }
}
