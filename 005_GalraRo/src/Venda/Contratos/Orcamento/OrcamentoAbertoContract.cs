/*
 * Summary row of an open budget: the seller code and name, the order date and number, the branch,
 * and a decimal order value.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class OrcamentoAbertoContract : ContractBase
    {
        public string CodigoVendedor { get; set; }

        public DateTime DataPedido { get; set; }

        public string Filial { get; set; }

        public string NomeVendedor { get; set; }

        public int NumeroPedido { get; set; }

        public decimal ValorPedido { get; set; }
    }
}
