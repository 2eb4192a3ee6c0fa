/*
 * Budget history header: the update date mapped from DataAtualizacao, customer, branch and seller
 * names taken by Map paths, the number, the total, and a paged list of history entries.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using GalraRo.Data.Pagging;
using System;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class HistoricoOrcamentoContract : ContractBase
    {
        [Map("DataAtualizacao")]
        public DateTime? Data { get; set; }

        /// <summary>
        /// A PageMessage page of entries rather than a plain list.
        /// </summary>
        public PageMessage<ItemHistoricoOrcamentoContract> Itens { get; set; }

        [Map("Cliente.Nome")]
        public string NomeCliente { get; set; }

        [Map("Filial.Nome")]
        public string NomeFilial { get; set; }

        [Map("Vendedor.Nome")]
        public string NomeVendedor { get; set; }

        public int? Numero { get; set; }

        public double ValorTotal { get; set; }
    }
}
