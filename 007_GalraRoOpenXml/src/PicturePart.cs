/*
 * Fills a picture content control with an image whose path comes from the report instance, using
 * the control's alias as the member name. A path starting with "http" is downloaded and any other
 * is read from disk. The bytes become a new image part of the main document, and the element's
 * first Blip is pointed at that part's relationship id.
 */
using System;
using System.IO;
using System.Linq;
using Df = DocumentFormat;
using A = DocumentFormat.OpenXml.Drawing;
using System.Diagnostics;
using GalraRo.Core;
using DocumentFormat.OpenXml.Packaging;
using GalraRo.Core.Reflection;
using GalraRo.Web;

namespace GalraRo.OpenXml
{
    public class PicturePart : ElementPart
    {
        public PicturePart(WordDocument wordDocument, Df.OpenXml.OpenXmlElement element, object instance) : base(wordDocument, element, instance) { }

        public override void Process()
        {
            // The text of the first SdtAlias under Element names the member read from Instance.
            var propertyName = OpenXmlHelper.GetAliasValue(Element);

            // Valida a property
            if (string.IsNullOrEmpty(propertyName))
                return;

            // Resgata o url
            var path = MemberHelper.GetValue(Instance, propertyName)?.ToString();

            // A null or empty value leaves the picture as it is, and so does an extension
            // GetImagePartType does not map (for example ".svg") or an empty byte array.
            if (string.IsNullOrEmpty(path))
                return;

            // Resgata o tipo
            var imagePartType = OpenXmlHelper.GetImagePartType(path);

            // Valida o tipo
            if (!imagePartType.HasValue)
                return;

            // Resgata o array de imagem
            var imgBytes =
                path.StartsWith("http")
                        ? WebHelper.DownloadAllBytes(path, null)
                        : File.ReadAllBytes(path);


            // Valida a image
            if (imgBytes == null || imgBytes.Length == 0)
                return;

            // Cria a small imagem
            var part = WordDocument.Document.MainDocumentPart.AddImagePart(imagePartType.Value);
            part.FeedData(new MemoryStream(imgBytes));

            // Resgata o blip                
            var blip = Element.Descendants<A.Blip>().FirstOrDefault();

            // Valida o blip
            if (blip == null)
                return;

            // Atualiza o blip
            blip.Embed = WordDocument.Document.MainDocumentPart.GetIdOfPart(part);
        }
    }
}
