/*
 * Gives ControleRoteirizadorTransportadoraHistorico entities only the persistence that
 * RepositoryBase provides, with no queries of its own.
 */
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Integracao.Repositorios
{
    public class ControleRoteirizadorTransportadoraHistoricoRepository : RepositoryBase<ControleRoteirizadorTransportadoraHistorico>, IControleRoteirizadorTransportadoraHistoricoRepository
    {
    }
}
