/*
 * Merges a report data object into a copy of a Word template and exports the result. The
 * constructor copies the template to PathToSave and opens the copy for editing. Merge walks
 * headers, body and footers through element parts, repairs drawing anchors and inlines, then saves
 * and closes the package. SaveAsPdf and SaveAsDoc merge first if needed, then reopen the saved
 * file with Aspose.Words to convert it. ConvertDocToPDF works on streams alone.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GalraRo.OpenXml
{
    public class WordDocument
    {
        /// <summary>
        /// Counter behind GetUniqueId; it is per document instance and starts at 0, so the first id
        /// handed out is 1.
        /// </summary>
        private int _id;

        public WordDocument(ReportData reportData, string pathTemplate, string pathToSave = null)
        {
            Instance = reportData;
            PathTemplate = pathTemplate;
            // PathTemplate is assigned before this call because GetTempFileName reads it when no
            // save path is given.
            Document = GetDocument(pathTemplate, pathToSave);
        }

        /// <summary>
        /// Each access builds a new Descendants query, so these properties reflect edits made since
        /// the last read.
        /// </summary>
        public IEnumerable<SdtBlock> BlocksWithPlaceHolder
        {
            get { return Document.MainDocumentPart.Document.Descendants<SdtBlock>().Where(b => b.Descendants<SdtPlaceholder>().Any()); }
        }

        public Body Body
        {
            get { return Document.MainDocumentPart.Document.Body; }
        }

        public WordprocessingDocument Document { get; set; }

        public ReportData Instance { get; set; }

        public string InstanceName
        {
            get { return Instance.GetType().Name; }
        }

        public bool Merged { get; set; }

        public string PathTemplate { get; set; }

        public string PathToSave { get; set; }

        public IEnumerable<SdtPlaceholder> PlaceHolders
        {
            get { return Document.MainDocumentPart.Document.Descendants<SdtPlaceholder>(); }
        }

        public IEnumerable<Table> TablesWithPlaceHolder
        {
            get { return Document.MainDocumentPart.Document.Descendants<Table>().Where(t => t.Descendants<SdtPlaceholder>().Any()); }
        }

        private WordprocessingDocument GetDocument(string pathTemplate, string pathToSave)
        {
            var templateFileBytes = File.ReadAllBytes(pathTemplate);
            
            PathToSave = !string.IsNullOrEmpty(pathToSave) ? pathToSave : GetTempFileName();
            File.WriteAllBytes(PathToSave, templateFileBytes);

            return WordprocessingDocument.Open(PathToSave, true);
        }

        private string GetTempFileName()
        {
            var directory = Path.Combine(Path.GetDirectoryName(PathTemplate), "Generated");
            if(!Directory.Exists(directory)) Directory.CreateDirectory(directory);

            // Example: the template Report.docx yields Report-{ticks}.docx in a Generated folder
            // beside it, and the folder is created if absent.
            var filename = string.Format("{0}-{1}{2}", Path.GetFileNameWithoutExtension(PathTemplate), System.DateTime.Now.Ticks, Path.GetExtension(PathTemplate));
            return Path.Combine(directory, filename);
        }

        public int GetUniqueId()
        {
            return ++_id;
        }

        public void Merge()
        {
            Process();

            OpenXmlHelper.RepairAnchors(Document.MainDocumentPart.Document, this);
            OpenXmlHelper.RepairInlines(Document.MainDocumentPart.Document, this);

            OpenXmlValidator validator = new OpenXmlValidator();
            var errors = validator.Validate(Document);

            // After Close the package can no longer be edited, and Merged stops the export methods
            // from merging again.
            Document.MainDocumentPart.Document.Save();
            Document.Close();
            Merged = true;
        }

        private void Process()
        {
            // Headers are handled before the body and footers after it, each from its root element
            // with the full report data as instance.
            if (Document.MainDocumentPart.HeaderParts != null && Document.MainDocumentPart.HeaderParts.Any())
            {
                foreach (var header in Document.MainDocumentPart.HeaderParts)
                {
                    var part = ElementPart.Create(this, header.RootElement, Instance);
                    part?.Process();
                }
            }
            
            // ToList takes a snapshot so that parts which add or remove body elements do not
            // disturb this loop.
            foreach (var element in Document.MainDocumentPart.Document.Body.Elements().ToList())
            {
                var part = ElementPart.Create(this, element, Instance);
                part?.Process();
            }
            
            if (Document.MainDocumentPart.FooterParts != null && Document.MainDocumentPart.FooterParts.Any())
            {
                foreach (var footer in Document.MainDocumentPart.FooterParts)
                {
                    var part = ElementPart.Create(this, footer.RootElement, Instance);
                    part?.Process();
                }
            }
        }

        public byte[] SaveAsPdf()
        {
            string emptyTmpPath = null;
            string tmpPath = null;
            try
            {
                if (!Merged) Merge();

                // Path.GetTempFileName creates an empty file, and only its name is reused with a
                // .pdf extension, which also tells Aspose.Words the output format. Both paths are
                // deleted in finally. If conversion fails before the rename they are the same
                // path, and deleting the already missing file a second time does nothing.
                tmpPath = Path.GetTempFileName();
                emptyTmpPath = tmpPath;
                var license = new Aspose.Words.License();
                license.SetLicense("GalraRo.Infrastructure.CC.OpenXml");

                var doc = new Aspose.Words.Document(PathToSave);
                tmpPath = Path.Combine(Path.GetDirectoryName(tmpPath), Path.GetFileNameWithoutExtension(tmpPath) + ".pdf");

                doc.Save(tmpPath);
                return File.ReadAllBytes(tmpPath);
            }
            finally
            {
                if (emptyTmpPath != null) File.Delete(emptyTmpPath);
                if (tmpPath != null) File.Delete(tmpPath);
            }
        }
        /// <summary>
        /// Same steps as SaveAsPdf, with the .doc extension selecting the legacy Word format.
        /// </summary>
        public byte[] SaveAsDoc()
        {
            string emptyTmpPath = null;
            string tmpPath = null;
            try
            {
                if (!Merged) Merge();
                tmpPath = Path.GetTempFileName();
                emptyTmpPath = tmpPath;
                var license = new Aspose.Words.License();
                license.SetLicense("GalraRo.Infrastructure.CC.OpenXml");

                var doc = new Aspose.Words.Document(PathToSave);
                tmpPath = Path.Combine(Path.GetDirectoryName(tmpPath), Path.GetFileNameWithoutExtension(tmpPath) + ".doc");

                doc.Save(tmpPath);
                return File.ReadAllBytes(tmpPath);
            }
            finally
            {
                if (emptyTmpPath != null) File.Delete(emptyTmpPath);
                if (tmpPath != null) File.Delete(tmpPath);
            }
        }

        /// <summary>
        /// Reads the document from the given stream and returns the PDF bytes from an in-memory
        /// stream, writing no files.
        /// </summary>
        public static byte[] ConvertDocToPDF(MemoryStream docBytes)
        {
            var license = new Aspose.Words.License();
            license.SetLicense("GalraRo.Infrastructure.CC.OpenXml");

            var doc = new Aspose.Words.Document(docBytes);

            var memStream = new MemoryStream();
            doc.Save(memStream, Aspose.Words.SaveFormat.Pdf);

            var response = memStream.ToArray();
            return response;
        }
    }
}
