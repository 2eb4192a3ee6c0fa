/*
 * Input for creating a pre-sale, with a description, the seller, an optional creation date and
 * order number, and its product list.
 */
using GalraRo.Core;
using System;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class CriarPreVendaContract : ContractBase
    {
        public string Descricao { get; set; }
        public string CodigoVendedor { get; set; }
        public DateTime? DataCriacao { get; set; }
        public int? NumPed { get; set; }
        public IList<ItemPreVendaContract> Produtos { get; set; }
    }
}
