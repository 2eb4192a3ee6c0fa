using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GalraRo.Core.IO
{
    /// <summary>
    /// Reads the name/value pairs of a .resx file; null when the file does not exist.
    /// </summary>
    public static class ResourceHelper
    {
        public static Dictionary<string, string> GerResourceValues(string caminhoArquivo)
        {
            if (!System.IO.File.Exists(caminhoArquivo))
                return null;

            return XDocument.Load(caminhoArquivo).Root.Elements("data")
                .ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value"));
        }
    }
}
