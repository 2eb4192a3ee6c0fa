/*
 * Shapes inbound invoices for transfer. NotaFiscalEntradaContract extends the shared invoice
 * contract with arrival date, included expenses and return data, and
 * NotaFiscalEntradaComItensContract adds the item list on top. Map attributes name dotted paths,
 * such as "TipoDocumento.Nome", for filling a flat property from a nested source member.
 */
using System;
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Core.Reflection;

namespace GalraRo.Fiscal.Contratos.NotaFiscal.Entrada
{
    /// <summary>
    /// Kept apart from the header contract so listings can load invoices without items.
    /// </summary>
    public class NotaFiscalEntradaComItensContract : NotaFiscalEntradaContract
    {
        public IList<ItemNotaFiscalEntradaContract> Itens { get; set; }
    }

    /// <summary>
    /// Pairs one invoice item with the purchase-order line it came from, so quantity, unit and
    /// price can be compared side by side.
    /// </summary>
    public class ItemNotaEntradaOrdemCompraContract : ContractBase
    {
        public int NumeroOrdemNota { get; set; }
        public string ItemNota { get; set; }
        public string CodigoProduto { get; set; }
        public decimal QuantidadeNota { get; set; }
        public string UnidadeNota { get; set; }
        public decimal PrecoNota { get; set; }
        public int NumeroPedidoCompra { get; set; }
        public decimal QuantidadeCompra { get; set; }
        public string UnidadeCompra { get; set; }
        public decimal PrecoCompra { get; set; }
        public string ItemCompra { get; set; }
        public string CodigoDepositoCompra { get; set; }
    }

    /// <summary>
    /// A payable linked to an inbound invoice. Both dates are nullable, so an unpaid entry can
    /// leave DataPagamento empty.
    /// </summary>
    public class ContaPagarNotaFiscalEntradaContract : ContractBase
    {
        public Nullable<DateTime> DataPagamento { get; set; }
        public Nullable<DateTime> DataVencimento { get; set; }

        [Map("TipoDocumento.Nome")]
        public string Documento { get; set; }

        [Map("Filial.Descricao")]
        public string Filial { get; set; }
        public string Numero { get; set; }

        [Map("Situacao.Nome")]
        public string Situacao { get; set; }
        public double Valor { get; set; }
        public double ValorPago { get; set; }
    }

    public class ItemNotaFiscalEntradaContract : ItemNotaFiscalContract
    {
        public NotaDevolvidaContract NotaDevolvida { get; set; }
        /// <summary>
        /// Declares DescontoUnitario again although ItemNotaFiscalContract already has one, so this
        /// hides the base property. Code that holds the object as the base type reads the base
        /// value.
        /// </summary>
        public double DescontoUnitario { get; set; }
        public double ValorIPI { get; set; }
    }

    public class NotaFiscalEntradaContract : NotaFiscalContract
    {
        public Nullable<DateTime> DataChegada { get; set; }
        public double ValorDespesaInclusa { get; set; }
        /// <summary>
        /// The same return reference also exists per item, so one invoice can refer to a returned
        /// note at both levels.
        /// </summary>
        public NotaDevolvidaContract NotaDevolvida { get; set; }
        public SituacaoDevolucao SituacaoDevolucao { get; set; }
    }
}
