/*
 * Budget totals together with the item list. It holds the subtotal, discounts overall and split
 * between national and imported goods, freight, insurance, IPI, substitution, the pending and
 * requested totals, lost-quotation entries and a last-update stamp.
 */
using GalraRo.Core;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using System;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class ItensTotaisOrcamentoContract : ContractBase
    {
        /// <summary>
        /// Stamps UltimaAtualizacao with the local DateTime.Now at construction; a setter or
        /// deserializer that assigns it afterwards replaces that value.
        /// </summary>
        public ItensTotaisOrcamentoContract()
        {
            UltimaAtualizacao = DateTime.Now;
        }

        public double DescontoAcumulado { get; set; }
        public IList<ItemOrcamentoContract> ItensOrcamento { get; set; }
        public double PercentualDesconto { get; set; }
        public double PercentualDescontoAcumulado { get; set; }
        public double PercentualSeguroEntrega { get; set; }
        public double SubTotal { get; set; }
        public double ValorAcrescimoFinanceiro { get; set; }
        public double ValorDesconto { get; set; }
        public double ValorDespesasInclusas { get; set; }
        public double ValorFrete { get; set; }
        public double ValorIPI { get; set; }
        public double ValorSeguroEntrega { get; set; }
        public double ValorSubstituicao { get; set; }
        public double ValorTotal { get; set; }
        public double ValorTotalSolicitado { get; set; }
        public double ValorTotalPendente { get; set; }
        /// <summary>
        /// This is the only nullable amount here, so a missing ICMS discount stays null while the
        /// other amounts default to 0.
        /// </summary>
        public double? ValorDescontoIcms { get; set; }
        public double ValorTotalMercadorias { get; set; }
        public double ValorTotalMercadoriasNacionais { get; set; }
        public double ValorTotalMercadoriasImportadas { get; set; }
        public double PercentualDescontoSobreMercadoriasNacionais { get; set; }
        public double PercentualDescontoSobreMercadoriasImportadas { get; set; }
        public double ValorDescontoSobreMercadoriasNacionais { get; set; }
        public double ValorDescontoSobreMercadoriasImportadas { get; set; }
        public short TipoTratamentoDesconto { get; set; }
        /// <summary>
        /// The property shares its name with the PerdaCotacao namespace segment that qualifies its
        /// element type.
        /// </summary>
        public IList<PerdaCotacao.PerdaCotacaoContract> PerdaCotacao { get; set; }
        public DateTime UltimaAtualizacao { get; set; }
    }
}
