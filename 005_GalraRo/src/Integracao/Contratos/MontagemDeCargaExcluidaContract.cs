using System;
using GalraRo.Core.Reflection;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// A load assembly removed, from its integration control record; Numero is the record's key.
    /// </summary>
    public class MontagemDeCargaExcluidaContract
    {
        [Map("ChavePrimaria")]
        public string Numero { get; set; }
        public int OidFilial { get; set; }
        public DateTime DataOperacao { get; set; }
    }
}
