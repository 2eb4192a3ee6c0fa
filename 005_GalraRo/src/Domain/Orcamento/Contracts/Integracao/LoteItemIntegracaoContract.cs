/*
 * Lot allocation of an item: code and quantity, plus the lot name, internal lot, tonality and
 * gauge taken through Map paths.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public partial class LoteItemIntegracaoContract : ContractBase
    {
        public int Codigo { get; set; }
        public double Quantidade { get; set; }
        /// <summary>
        /// Each Map path in this type starts at LoteProduto.
        /// </summary>
        [Map("LoteProduto.LoteInterno")]
        public string LoteInterno { get; set; }
        [Map("LoteProduto.Nome")]
        public string Lote { get; set; }
        [Map("LoteProduto.Tonalidade.Nome")]
        public string DescricaoTonalidade { get; set; }
        [Map("LoteProduto.Bitola.Nome")]
        public string DescricaoBitola { get; set; }
    }

}
