/*
 * Repository for MuFicha, adding nothing beyond the RepositoryBase members.
 */
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Integracao.Repositorios
{
    public class MuFichaRepository : RepositoryBase<MuFicha>, IMuFichaRepository	{
    }
}
