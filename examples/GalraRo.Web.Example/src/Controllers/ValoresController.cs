using System;
using System.Web.Http;

namespace GalraRo.Web.Example.Controllers
{
    /// <summary>Web API on GalraRo.Web's ApiControllerBase: failures come back as Message and Type.</summary>
    public class ValoresController : ApiControllerBase
    {
        public object Get()
        {
            return GetResult(() => new[] { "um", "dois", "tres" });
        }

        public object Get(int id)
        {
            return GetResult(() => id > 0 ? (object)("valor " + id) : throw new ArgumentOutOfRangeException(nameof(id), "Id deve ser positivo."));
        }
    }
}
