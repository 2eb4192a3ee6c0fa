/*
 * A stored pre-sale: the fields of CriarPreVendaContract plus Id and QuantidadeItens, with the
 * item list named ItensPreVenda instead of Produtos.
 */
using GalraRo.Core;
using System;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class PreVendaContract : ContractBase
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public string CodigoVendedor { get; set; }
        public DateTime? DataCriacao { get; set; }
        public int? NumPed { get; set; }
        public int QuantidadeItens { get; set; }
        public IList<ItemPreVendaContract> ItensPreVenda { get; set; }
    }
}
