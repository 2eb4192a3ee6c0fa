/*
 * Contract for one order history entry: branch, order number, release code and type, sale and
 * check situations, history text, seller and reservation.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Serialization;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento
{
    public class HistoricoPedidoContract : ContractBase
    {
        /// <summary>
        /// id, Data and OidUsuario are the only members tagged SwaggerExcludeAttribute; keep the
        /// tag on them if they are renamed or moved.
        /// </summary>
        [SwaggerExcludeAttribute]
        public int id { get; set; }

        [SwaggerExcludeAttribute]
        public DateTime? Data { get; set; }

        public string CodigoFilial { get; set; }

        public int NumeroPedido { get; set; }

        [SwaggerExcludeAttribute]
        public int OidUsuario { get; set; }

        public string CodigoLiberacao { get; set; }

        /// <summary>
        /// SituacaoVenda is an enum, while SituacaoConferencia is a plain int.
        /// </summary>
        public SituacaoVenda SituacaoVenda { get; set; }

        public int SituacaoConferencia { get; set; }

        public string TipoLiberacao { get; set; }

        public string Historico { get; set; }

        public string CodigoVendedor { get; set; }

        public string Reserva { get; set; }
    }
}
