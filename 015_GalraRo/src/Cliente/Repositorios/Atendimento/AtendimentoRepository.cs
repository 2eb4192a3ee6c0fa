/*
 * Builds one page of Atendimento records filtered by the Listar contract. A single QueryOver
 * starts on the Atendimento alias and left-joins Cliente and Vendedor. Each filter set in the
 * contract adds one Where restriction, an optional descending order is applied, and the query is
 * paged with the contract's page number and size. A result with no rows raises
 * RegisterNotFoundException instead of being returned.
 */
using System.Linq;
using GalraRo.Cliente.Contratos.Atendimento;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Cliente.Atendimento;
using GalraRo.Entidades.Vendedor;
using GalraRo.Repositorios.Cliente.Atendimento;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;

namespace GalraRo.Cliente.Repositorios.Atendimento
{
    public class AtendimentoRepository : RepositoryBase<Entidades.Cliente.Atendimento.Atendimento>, IAtendimentoRepository
    {
        public PageMessage<Entidades.Cliente.Atendimento.Atendimento> Listar(FiltrosListarAtendimentoContract filtros)
        {
            // These null locals are only aliases: QueryOver reads them from the expression trees
            // and never dereferences them at runtime.
            Entidades.Cliente.Cliente cliente = null;
            Entidades.Cliente.Atendimento.Atendimento atendimento = null;
            Entidades.Vendedor.Vendedor vendedor = null;

            // Left outer joins keep records that have no matching Cliente or Vendedor row, so the
            // joins alone never drop a record.
            var queryOver = Session.QueryOver(() => atendimento)
                .JoinAlias(() => atendimento.Cliente, () => cliente, JoinType.LeftOuterJoin)
                .JoinAlias(() => atendimento.Vendedor, () => vendedor,JoinType.LeftOuterJoin);

            // Filters add up: each field that is set adds another AND restriction, and a field
            // left unset leaves that column unrestricted.
            if(filtros.CodigoCliente.HasValue)
                queryOver.Where(() => atendimento.Cliente.Codigo == filtros.CodigoCliente.Value);

            if (!string.IsNullOrEmpty(filtros.CodigoVendedor))
                queryOver.Where(() => atendimento.Vendedor.Codigo == filtros.CodigoVendedor);

            // Both date bounds are inclusive. The lower bound goes through GetWithoutTime and the
            // upper through ToLastDayTime, and the same pattern is repeated for DataProximoContato
            // below.
            if (filtros.DataInicial.HasValue)
                queryOver.Where(() => atendimento.Data >= filtros.DataInicial.Value.GetWithoutTime());

            if (filtros.DataFinal.HasValue)
                queryOver.Where(() => atendimento.Data <= filtros.DataFinal.Value.ToLastDayTime());

            if(filtros.DataInicialProximoContato.HasValue)
                queryOver.Where(() => atendimento.DataProximoContato >= filtros.DataInicialProximoContato.Value.GetWithoutTime());

            if (filtros.DataFinalProximoContato.HasValue)
                queryOver.Where(() => atendimento.DataProximoContato <= filtros.DataFinalProximoContato.Value.ToLastDayTime());

            // When SomenteNaoLidos is false, read and unread records both come back; only true
            // limits the list to records whose Lido is false.
            if (filtros.SomenteNaoLidos)
                queryOver.Where(() => !atendimento.Lido);

            // With no Ordenacao, or a value that matches neither case, no ORDER BY is added and
            // the row order is left to the database.
            if (filtros.Ordenacao.HasValue)
            {
                switch (filtros.Ordenacao.Value)
                {
                    case OrdenacaoAtendimento.PorData:
                        queryOver = queryOver.OrderBy(() => atendimento.Data).Desc;
                        break;
                    case OrdenacaoAtendimento.PorDataProximoContato:
                        queryOver = queryOver.OrderBy(() => atendimento.DataProximoContato).Desc;
                        break;
                }
            }
            // Page takes ActualPage and PageSize straight from the contract and returns the
            // PageMessage that the method hands back.
            var result = queryOver.Page(new PageMessage
                                            {
                                                ActualPage = filtros.NumeroPagina,
                                                PageSize = filtros.TamanhoPagina
                                            });

            // When RowsCount is zero, the caller gets RegisterNotFoundException rather than an
            // empty page.
            if(result.RowsCount == 0)
                throw new RegisterNotFoundException();
            
            return result;
        }
    }
}
