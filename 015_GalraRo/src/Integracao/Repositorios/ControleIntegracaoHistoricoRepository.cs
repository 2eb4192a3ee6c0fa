/*
 * Repository for ControleIntegracaoHistorico entities that adds no members beyond what
 * RepositoryBase provides.
 */
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Integracao.Repositorios {

	public class ControleIntegracaoHistoricoRepository : RepositoryBase<ControleIntegracaoHistorico>, IControleIntegracaoHistoricoRepository {

	}
}
