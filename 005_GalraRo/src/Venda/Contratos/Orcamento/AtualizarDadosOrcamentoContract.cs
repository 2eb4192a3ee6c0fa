/*
 * Extends the budget totals contract with the editable header data of a budget: validity date,
 * sale purpose, customer purchase order, situation, operation type and invoice notes.
 */
using GalraRo.Comum;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class AtualizarDadosOrcamentoContract : TotaisOrcamentoContract
    {
        public DateTime? DataValidade { get; set; }
        public string FinalidadeVenda { get; set; }
        public string PedidoCompraCliente { get; set; }
        public SituacaoVenda? Situacao { get; set; }

        /// <summary>
        /// Mapped from the path TPO.Oid; it is not nullable, so an absent value is 0.
        /// </summary>
        [Map("TPO.Oid")]
        public int TipoOperacao { get; set; }

        public bool VendaComAutorizado { get; set; }
        public string ObservacaoNF { get; set; }
        public string ObservacaoOrcamento { get; set; }
        public bool UsarObservacaoTextoLivreNF { get; set; }
    }
}
