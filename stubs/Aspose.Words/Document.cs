// Stand-in for Aspose.Words.Document and SaveFormat (Aspose.Words needs a paid licence and is not served here).
// It holds the Word (.docx) bytes it is given and writes them back as .docx; conversion to other formats needs
// the real library, so it is refused.
using System;
using System.IO;

namespace Aspose.Words
{
    public enum SaveFormat { Docx, Doc, Pdf }

    public class Document
    {
        private readonly MemoryStream _docx = new MemoryStream();

        public Document(string fileName) : this(File.OpenRead(fileName)) { }

        public Document(Stream stream) { stream.CopyTo(_docx); }

        public void Save(string fileName)
        {
            var ext = Path.GetExtension(fileName).ToLowerInvariant();
            var format = ext == ".pdf" ? SaveFormat.Pdf : ext == ".doc" ? SaveFormat.Doc : SaveFormat.Docx;
            using (var stream = new MemoryStream())
            {
                Save(stream, format);
                File.WriteAllBytes(fileName, stream.ToArray());
            }
        }

        public void Save(Stream stream, SaveFormat format)
        {
            if (format != SaveFormat.Docx) throw new NotSupportedException("Conversion to " + format + " needs Aspose.Words itself.");
            _docx.WriteTo(stream);
        }
    }
}
