/*
 * Exposes a read-only WCF lookup that returns the third-party integration settings for one
 * integrator id and internal name, mapped to a contract.
 */
namespace GalraRo.Integracao.Servicos
{
    using Contratos;
    using Core;
    using Domain.Orcamento.Entities.Integracao;
    using GalraRo.Repositorios.Integracao;
    using Spring.Data;
    using global::Spring.Transaction.Interceptor;
    using System.Data;
    using System.ServiceModel;

    [ServiceBehavior(
        AddressFilterMode = AddressFilterMode.Any,
        InstanceContextMode = InstanceContextMode.PerCall
    )]
    public class ParametrizacaoIntegracaoTerceirosService : IParametrizacaoIntegracaoTerceirosService
    {
        #region IParametrizacaoIntegracaoTerceirosService Members

        /// <summary>
        /// The transaction is read-only and may read uncommitted rows.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public ParametrizacaoIntegracaoTerceirosContract Obter(int oidIntegrador, string nomeInterno)
        {
            ParametrizacaoIntegracaoTerceiros parametrizacaoIntegracaoTerceiros = DomainBaseRepository<ParametrizacaoIntegracaoTerceiros, IParametrizacaoIntegracaoTerceirosRepository>.Repository.Obter(oidIntegrador, nomeInterno);
            // When no settings match, the result is null instead of an exception.
            return parametrizacaoIntegracaoTerceiros?.Transform<ParametrizacaoIntegracaoTerceirosContract>();
        }

        #endregion
    }
}
