/*
 * Wraps the items returned by IItemOrcamentoService.ListarItensOrcamento in one data contract
 * rather than a bare list.
 */
using GalraRo.Domain.Contracts.Venda.Orcamento;
using GalraRo.Vendas.Contracts.ItemOrcamento;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace GalraRo.Venda.Contratos.Orcamento.ItemOrcamento
{
    [DataContract]
    public class ListarItensOrcamentoContract
    {
        [DataMember]
        public IList<ItemOrcamentoContract> Itens { get; set; }
    }
}
