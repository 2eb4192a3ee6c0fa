/*
 * Finds the ServicoApi entry for an application id, request type and route, with all three matched
 * by equality.
 */
using System.Linq;
using NHibernate;
using GalraRo.Data;
using GalraRo.Repositorios;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Repositorios.Integracao;
using GalraRo.Integracao;
using NHibernate.Linq;
using System.Transactions;

namespace GalraRo.Integracao.Repositorios
{
    public class ServicoApiRepository : RepositoryBase<ServicoApi>, IServicoApiRepository
    {
        public ServicoApi ObterServico(int Api, string tipoRequisicao, string rota)
        {
            ServicoApi servicoApiAlias = null;

            var cr = Session.QueryOver(() => servicoApiAlias)
                            .Where(() => servicoApiAlias.OidAplicativo == Api)
                            .And(() => servicoApiAlias.TipoRequisicao == tipoRequisicao)
                            .And(() => servicoApiAlias.Rota == rota);
            // SingleOrDefault returns null when nothing matches. There is no Take(1) here, so it
            // throws if more than one row has the same three values.
            return cr.SingleOrDefault();
        }
    }
}
