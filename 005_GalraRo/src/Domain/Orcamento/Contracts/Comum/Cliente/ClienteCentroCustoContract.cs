namespace GalraRo.Domain.Orcamento.Contracts.Comum.Cliente
{
    using GalraRo.Core;

    /// <summary>
    /// Cost centre of a client. OidCliente is nullable, so a cost centre can exist without a client
    /// being set.
    /// </summary>
    public class ClienteCentroCustoContract : ContractBase
    {
        /// <summary>
        /// Descricao do centro de custo
        /// </summary>
        public string NomeCentroCusto { get; set; }

        /// <summary>
        /// oid do cliente
        /// </summary>
        public int? OidCliente { get; set; }

        /// <summary>
        /// Identificador da entidade 
        /// </summary>
        public int IdClienteCentroCusto { get; set; }

        /// <summary>
        /// Ramal do telefone
        /// </summary>
        public string Ramal { get; set; }
        
        /// <summary>
        /// Nome do solicitante
        /// </summary>
        public string Solicitante { get; set; }
    }
}
