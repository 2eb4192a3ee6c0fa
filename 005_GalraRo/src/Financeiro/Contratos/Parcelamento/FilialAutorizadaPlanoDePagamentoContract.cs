/*
 * Branch authorized for a payment plan, flattened from the nested Filial's Oid, Codigo and Nome.
 * Here Oid is a string.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Financeiro.Contratos.Parcelamento
{
    public class FilialAutorizadaPlanoDePagamentoContract : ContractBase
    {
        [Map("Filial.Oid")]
        public string Oid { get; set; }
        [Map("Filial.Codigo")]
        public string Filial { get; set; }
        [Map("Filial.Nome")]
        public string Nome { get; set; }
    }
}
