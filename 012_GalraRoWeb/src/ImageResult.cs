/*
 * Action result that copies the given stream to the response in 4 KB chunks, sets the content type
 * from the file name's extension and then ends the response. The stream is read from its current
 * position and is not disposed here, so the caller keeps ownership of it.
 */
using System;
using System.IO;
using System.Net.Mime;
using System.Web.Mvc;
using System.Web;

namespace GalraRo.Web {
    public class ImageResult : ActionResult {
        /// <summary>
        /// Both arguments are checked at construction, so ExecuteResult can use them without null
        /// checks.
        /// </summary>
        public ImageResult(Stream imageStream, string fileName) {
            if (imageStream == null) {
                throw new ArgumentNullException("imageStream");
            }
            if (String.IsNullOrEmpty(fileName)) {
                throw new ArgumentNullException("fileName");
            }
            ImageStream = imageStream;
            FileName = fileName;
        }

        public string FileName { get; }

        public Stream ImageStream { get; }

        public override void ExecuteResult(ControllerContext context) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }
            HttpResponseBase response = context.HttpContext.Response;
            // Only the extension counts: "logo.png" maps to image/png, and an unknown extension
            // gives application/octet-stream.
            response.ContentType = MimeMapping.GetMimeMapping(FileName);
            var buffer = new byte[4096];
            while (true) {
                int read = ImageStream.Read(buffer, 0, buffer.Length);
                if (read == 0) {
                    break;
                }
                response.OutputStream.Write(buffer, 0, read);
            }
            // Ending the response stops the request right after the image, so nothing else is
            // written after it.
            response.End();
        }
    }
}
