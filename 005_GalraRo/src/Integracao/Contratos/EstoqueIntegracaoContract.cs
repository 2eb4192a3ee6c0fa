using System;
using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// The external stock of a product at a branch's depot, as an integration reports it
    /// (EstoqueIntegracaoService.Gravar). The product goes by code, or by reference when no code is sent.
    /// </summary>
    public class EstoqueIntegracaoContract : ContractBase
    {
        public int OidTipoIntegracao { get; set; }
        public int OidFilial { get; set; }
        public string CodigoDeposito { get; set; }
        public string CodigoProduto { get; set; }
        public string ReferenciaProduto { get; set; }
        public decimal? QuantidadeExterna { get; set; }
        public DateTime? DataAtualizacao { get; set; }
    }
}
