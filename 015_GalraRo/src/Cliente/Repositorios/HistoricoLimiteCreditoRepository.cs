/*
 * Returns one page of the credit limit history for a single client, newest first. The query
 * left-joins Usuario and SenhaLiberacao and keeps only rows whose Cliente.Codigo equals the
 * contract's CodigoCliente. It then sorts by Data descending and pages with the contract's page
 * number and size. An empty page raises RegisterNotFoundException.
 */
using System.Linq;
using GalraRo.Cliente.Contratos;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Data.Pagging;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Cliente.Repositorios
{
    public class HistoricoLimiteCreditoRepository : RepositoryBase<HistoricoLimiteCredito>, IHistoricoLimiteCreditoRepository
    {
        public PageMessage<HistoricoLimiteCredito> Listar(ListarHistoricoLimiteCreditoContract filtros)
        {
            HistoricoLimiteCredito historicoLimiteCreditoAlias = null;
            Item itemAlias = null;
            SenhaLiberacao senhaLiberacaoAlias = null;

            // The left outer joins keep history rows whose Usuario or SenhaLiberacao is absent, so
            // only the client filter removes rows.
            var pedidosCotacoesVendas = Session.QueryOver(() => historicoLimiteCreditoAlias)
                .JoinAlias(() => historicoLimiteCreditoAlias.Usuario, () => itemAlias, NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                .JoinAlias(() => historicoLimiteCreditoAlias.SenhaLiberacao, () => senhaLiberacaoAlias, NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                .Where(() => historicoLimiteCreditoAlias.Cliente.Codigo == filtros.CodigoCliente)
                .OrderBy(() => historicoLimiteCreditoAlias.Data)
                .Desc
                .Page(new PageMessage
                {
                    ActualPage = filtros.NumeroPagina,
                    PageSize = filtros.TamanhoPagina
                });

            // When HasEntities is false, the caller gets RegisterNotFoundException instead of an
            // empty page.
            if (!pedidosCotacoesVendas.HasEntities)
                throw new RegisterNotFoundException();

            return pedidosCotacoesVendas;
        }
    }
}
