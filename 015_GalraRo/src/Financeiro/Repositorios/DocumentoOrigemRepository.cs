/*
 * Gives DocumentoOrigem entities the persistence inherited from the generic RepositoryBase and
 * adds no queries.
 */
using GalraRo.Entidades.Financeiro;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Financeiro.Repositorios
{
    public class DocumentoOrigemRepository : RepositoryBase<DocumentoOrigem>, IDocumentoOrigemRepository
    {
    }
}
