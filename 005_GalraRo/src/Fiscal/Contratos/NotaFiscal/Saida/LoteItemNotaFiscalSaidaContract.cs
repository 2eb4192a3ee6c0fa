/*
 * Flattens an outbound lot, taking gauge, tonality, name and date through LoteProduto paths and
 * the product code and description through Produto.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Fiscal.Contratos.NotaFiscal.Saida
{
    public class LoteItemNotaFiscalSaidaContract : ContractBase
    {
        [Map("LoteProduto.Bitola.Nome")]
        public string Bitola { get; set; }

        /// <summary>
        /// The only member besides Quantidade that is copied without a Map path.
        /// </summary>
        public int Codigo { get; set; }

        [Map("Produto.CodigoProduto")]
        public string CodigoProduto { get; set; }

        [Map("LoteProduto.Data")]
        public DateTime Data { get; set; }

        [Map("Produto.DescricaoExibicao")]
        public string DescricaoProduto { get; set; }

        [Map("LoteProduto.Nome")]
        public string Nome { get; set; }

        public double Quantidade { get; set; }

        [Map("LoteProduto.Tonalidade.Nome")]
        public string Tonalidade { get; set; }
    }
}
