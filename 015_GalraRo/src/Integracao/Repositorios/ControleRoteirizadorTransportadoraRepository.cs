/*
 * Looks up the routing-control record for a carrier with NHibernate QueryOver, adding this lookup
 * to the persistence that RepositoryBase supplies.
 */
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Integracao.Repositorios
{
    public class ControleRoteirizadorTransportadoraRepository : RepositoryBase<ControleRoteirizadorTransportadora>, IControleRoteirizadorTransportadoraRepository
    {
        /// <summary>
        /// Filters on the contract's CodigoTransportadora. Take(1) with SingleOrDefault returns the
        /// first match, or null when the carrier has no record.
        /// </summary>
        public ControleRoteirizadorTransportadora ObterPorCodigoTransportadora(ControleRoteirizadorTransportadoraContract controleRoteirizadorTransportadoraContract)
        {
            ControleRoteirizadorTransportadora controleRoteirizadorTransportadoraAlias = null;
            return Session.QueryOver(() => controleRoteirizadorTransportadoraAlias)
                          .Where(() => controleRoteirizadorTransportadoraAlias.CodigoTransportadora == controleRoteirizadorTransportadoraContract.CodigoTransportadora)
                          .Take(1)
                          .SingleOrDefault();
        }
    }
}
