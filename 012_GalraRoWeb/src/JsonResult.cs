/*
 * Replaces the MVC JsonResult serializer with Json.NET, giving indented output, ISO 8601 dates and
 * reference loops skipped instead of an error. The content type and encoding set on the result are
 * still honoured before the data is written.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalraRo.Web {
    public class JsonResult : System.Web.Mvc.JsonResult {
        public override void ExecuteResult(ControllerContext context) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }

            HttpResponseBase response = context.HttpContext.Response;
            // Falls back to application/json only when ContentType is null or empty.
            response.ContentType = !String.IsNullOrEmpty(ContentType) ? ContentType : "application/json";
            if (ContentEncoding != null) {
                response.ContentEncoding = ContentEncoding;
            }

            // ReferenceLoopHandling.Ignore leaves out a property that points back to an object
            // already being serialized, instead of throwing.
            var serializerSettings = new JsonSerializerSettings {
                Formatting = Formatting.Indented,
                Converters = new List<JsonConverter> {
                    new IsoDateTimeConverter()
                },
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            string serialized = JsonConvert.SerializeObject(Data, serializerSettings);
            response.Write(serialized);

        }
    }
}
