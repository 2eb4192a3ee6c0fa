/*
 * Reads and writes an item's status history. A query finds the item's newest status whose category
 * sits under a fixed parent category. Two methods convert between those status oids and small
 * signed codes, each the inverse of the other. Writing a status stamps it with the database clock
 * and flushes it at once.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Compra;
using GalraRo.Repositorios.Compra;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using NHibernate.Criterion.Lambda;
using Spring.Transaction.Interceptor;
using System.Data;
using System.Linq;

namespace GalraRo.Compra.Repositorios
{
    public class StatusDoItemRepository : RepositoryBase<StatusDoItem>, IStatusDoItemRepository
    {
        /// <summary>
        /// Returns the raw status oid, or 0 when the item has no matching status row.
        /// </summary>
        public int ObterOidUltimaSituacaoPrevisao(int oidItem)
        {
            return _ObterOidUltimaSituacaoPrevisao(oidItem);
        }

        /// <summary>
        /// Any oid outside the five listed, including the 0 returned when nothing matches, gives
        /// code 0; for example, oid 24177 gives code 2.
        /// </summary>
        public int ObterCodigoUltimaSituacaoPrevisao(int oidItem)
        {
            var oidUltimaSituacaoPrevisao = _ObterOidUltimaSituacaoPrevisao(oidItem);

            var codigoUltimaSituacaoPrevisao = 0;

            if (oidUltimaSituacaoPrevisao == 24182)
                codigoUltimaSituacaoPrevisao = 3;
            else if (oidUltimaSituacaoPrevisao == 24172)
                codigoUltimaSituacaoPrevisao = 1;
            else if (oidUltimaSituacaoPrevisao == 24177)
                codigoUltimaSituacaoPrevisao = 2;
            else if (oidUltimaSituacaoPrevisao == 28744)
                codigoUltimaSituacaoPrevisao = -3;
            else if (oidUltimaSituacaoPrevisao == 28743)
                codigoUltimaSituacaoPrevisao = -1;

            return codigoUltimaSituacaoPrevisao;
        }

        /// <summary>
        /// Reverses the mapping above, so a code outside 3, 1, 2, -3 and -1 returns oid 0 rather
        /// than failing.
        /// </summary>
        public int ObterOidStatusSituacaoPrevisao(int codigoSituacaoPrevisao)
        {
            var oidStatus = 0;

            if (codigoSituacaoPrevisao == 3) oidStatus = 24182;
            else if (codigoSituacaoPrevisao == 1) oidStatus = 24172;
            else if (codigoSituacaoPrevisao == 2) oidStatus = 24177;
            else if (codigoSituacaoPrevisao == -3) oidStatus = 28744;
            else if (codigoSituacaoPrevisao == -1) oidStatus = 28743;

            return oidStatus;
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public void GravarNovoStatusDoItem(int oidItem, int oidStatus, string observacao = "")
        {
            // Mudanca is the column the lookup query sorts on, so it is set from the database
            // time.
            var statusDesejado = new StatusDoItem()
            {
                Status = oidStatus,
                Item = oidItem,
                Mudanca = ObterDataHoraBancoDeDados(),
                Observacao = observacao
            };

            statusDesejado.SaveOrUpdate();

            statusDesejado.Flush(); // Sincroniza a sessão do NH com a base de dados
        }

        private int _ObterOidUltimaSituacaoPrevisao(int oidItem)
        {
            StatusDoItem statusAlias = null;
            Categoria categoriaAlias = null;

            // The query keeps the item's rows whose Status equals the Codigo of a Categoria with
            // OidSuper 24169. It sorts them by Mudanca, newest first, and projects the first row's
            // Status. SingleOrDefault gives 0 when no row qualifies.
            var oidUltimaSituacaoPrevisao = Session.QueryOver(() => statusAlias)
                    .Where(() => statusAlias.Item == oidItem)
                    .WithSubquery
                    .WhereExists(
                        QueryOver.Of(() => categoriaAlias)
                            .Where(() => categoriaAlias.Codigo == statusAlias.Status)
                            .Where(() => categoriaAlias.OidSuper == 24169)
                            .Select(Projections.Property(() => categoriaAlias.Codigo))
                    )
                    .OrderBy(() => statusAlias.Mudanca).Desc
                    .Select(Projections.Property(() => statusAlias.Status))
                    .Take(1)
                    .SingleOrDefault<int>();

            return oidUltimaSituacaoPrevisao;
        }
    }
}
