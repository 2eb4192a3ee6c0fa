/*
 * Filters for searching order routing control records, built on a shared search contract. Each
 * criterion is nullable, so null means it was not supplied. The derived filter adds the item id.
 */
using GalraRo.Comum.Contratos;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class FiltroControleRoteirizadorPedidoBaseContract : GalraRo.Comum.Contratos.PesquisaPadraoContract
    {
        public int? NumeroPedido { get; set; }
        public int? Remessa { get; set; }
        public int? OidStatus { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }

    }

    public class FiltroControleRoteirizadorPedidoContract : FiltroControleRoteirizadorPedidoBaseContract
    {
        public int? IdItemPedido { get; set; }

    }
}
