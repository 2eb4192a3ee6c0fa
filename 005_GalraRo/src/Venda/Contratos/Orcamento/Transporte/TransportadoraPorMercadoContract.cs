namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using GalraRo.Core;
    using GalraRo.Core.Reflection;

    /// <summary>
    /// Carrier mapping for a market, branch and platform. The carrier name used by the integrator
    /// is filled from ValorIntegrador, and the code used by the ERP from ValorCorrespondente.
    /// </summary>
    public class TransportadoraPorMercadoContract : ContractBase
    {
        public int OidPlataforma { get; set; }

        public int IdMercado { get; set; }

        public int OidDadoAdicional { get; set; }

        public int OidFilial { get; set; }

        /// <summary>
        /// Propriedade que armazena o retorno da coluna VLR_INTEGRADOR na sp_recuperar_correspondente.
        /// </summary>
        [Map("ValorIntegrador")]
        public string NomeTransportadoraNoIntegrador { get; set; }

        /// <summary>
        /// Propriedade que armazena o retorno da coluna VLR_CORRESPONDENTE na sp_recuperar_correspondente.
        /// </summary>
        [Map("ValorCorrespondente")]
        public string CodigoTransportadoraNoERP { get; set; }

        /// <summary>
        /// (2017/07/03)
        /// Adicionado para resolver chamado de regimes especiais.
        /// </summary>
        public int Id { get; set; }
    }
}
