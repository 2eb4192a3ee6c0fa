using System;
using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// One inventory count line sent by an integration (EstoqueIntegracaoService.InserirInventario): branch,
    /// product by code or reference, optional lot and depot, the counted quantity and the count's date.
    /// </summary>
    public class InventarioIntegracaoContract : ContractBase
    {
        public int OidFilial { get; set; }
        public string CodigoProduto { get; set; }
        public string ReferenciaProduto { get; set; }
        public string CodigoLote { get; set; }
        public string CodigoDeposito { get; set; }
        public double QuantidadeConferida { get; set; }
        public DateTime DataInventario { get; set; }
    }
}
