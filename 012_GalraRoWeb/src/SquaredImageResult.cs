/*
 * Action result that asks ImageHelper for the image at Url resized to Width and Height, writes the
 * bytes typed from the URL's file name, and ends the response. When no bytes come back it returns
 * without writing anything, leaving the response to the rest of the pipeline.
 */
using System.IO;
using System.Web;
using System.Web.Mvc;
using GalraRo.Core.Drawing;

namespace GalraRo.Web {
    public class SquaredImageResult : ActionResult {
        public SquaredImageResult(string url, int width, int height) {
            Url = url;
            Width = width;
            Height = height;
        }

        public int Height { get; set; }

        public string Url { get; set; }

        public int Width { get; set; }

        public override void ExecuteResult(ControllerContext context) {
            byte[] imageBytes = ImageHelper.GetResizedImageBytesFromUrl(Url, Width, Height);
            if (imageBytes == null) {
                return;
            }
            HttpResponseBase response = context.HttpContext.Response;
            response.ContentType = MimeMapping.GetMimeMapping(Path.GetFileName(Url));
            response.OutputStream.Write(imageBytes, 0, imageBytes.Length);
            response.End();
        }
    }
}
