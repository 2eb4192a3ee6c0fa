/*
 * Keeps each user's history of product search filters and lets up to ten be marked as favourites.
 * GravarPesquisa uses Obter to find a matching entry, then refreshes its date or creates a new
 * one. AtualizaPesquisaProduto toggles the favourite flag. Listar returns every favourite, newest
 * first, and fills the list up to twenty with the newest non-favourites. All queries run on the
 * NHibernate session inherited from RepositoryBase.
 */
namespace GalraRo.Produto.Repositorios
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Exceptions;
    using Entidades.Produto;
    using GalraRo.Repositorios.Produto;
    using NHibernate.Criterion;
    using Spring.Data.NHibernate;
    using global::Spring.Transaction;
    using global::Spring.Transaction.Interceptor;

    #endregion Usings

    public class HistoricoPesquisaRepository : RepositoryBase<HistoricoPesquisa>, IHistoricoPesquisaRepository
    {
        public void AtualizaPesquisaProduto(int oidUsuario, int tipoPesquisa, int? oidCliente, string codVendedor, int idFiltro)
        {
            // A zero or negative id is ignored without an error.
            if (idFiltro > 0)
            {
                var historico = new HistoricoPesquisa();
                Load(historico, idFiltro);
                // If Id is still 0 after Load, no record was found and nothing is changed.
                if (historico.Id != 0)
                {
                    // The limit is checked only when marking a favourite; unmarking is always
                    // allowed.
                    if (!historico.Selecionado)
                    {
                        // LoadAll brings every record into memory before filtering. A null client
                        // or seller matches only entries where that value is also null.
                        var consultaMaxima = LoadAll().Where(o => o.Usuario == oidUsuario && o.TipoPesquisa == tipoPesquisa && o.OidCliente == oidCliente && o.CodVendedor == codVendedor).Count(o => o.Selecionado);

                        // Nine existing favourites let the tenth through; the eleventh is refused.
                        if (consultaMaxima == 10)
                        {
                            throw new DomainLayerException(@"Somente 10 filtros podem ser marcados como favorito.");
                        }
                    }

                    historico.Selecionado = !historico.Selecionado;
                    SaveOrUpdate(historico);
                }
            }
        }

        public IList<HistoricoPesquisa> Listar(int oidUsuario, int tipoPesquisa, int? oidCliente, string codVendedor)
        {
            HistoricoPesquisa historicoAlias = null;

            var consulta = Session
                .QueryOver(() => historicoAlias);

            // A null client or seller adds no condition, so entries for any client or seller
            // match.
            if (codVendedor != null) consulta.Where(() => historicoAlias.CodVendedor == codVendedor);
            if (oidCliente != null) consulta.Where(() => historicoAlias.OidCliente == oidCliente);

            // Entries with Usuario 0 come back for every user, together with the caller's own
            // entries.
            var result = consulta
                .Where(() => (historicoAlias.Usuario == 0 || historicoAlias.Usuario == oidUsuario) && historicoAlias.TipoPesquisa == tipoPesquisa && historicoAlias.Selecionado)
                .OrderBy(x => x.Data)
                .Desc
                .List();

            var selecionados = result == null ? 0 : result.Count;

            // For example, 7 favourites leave room for 13 non-favourites; 20 or more favourites
            // skip this query.
            if (selecionados < 20)
            {
                var consulta2 = Session.QueryOver(() => historicoAlias);

                if (codVendedor != null) consulta2.Where(() => historicoAlias.CodVendedor == codVendedor);
                if (oidCliente != null) consulta2.Where(() => historicoAlias.OidCliente == oidCliente);

                var result2 = consulta2
                    .Where(() => (historicoAlias.Usuario == 0 || historicoAlias.Usuario == oidUsuario) && historicoAlias.TipoPesquisa == tipoPesquisa && !historicoAlias.Selecionado)
                    .OrderBy(x => x.Data)
                    .Desc
                    .Take(20 - selecionados)
                    .List();

                // Non-favourites are appended after favourites, so favourites always come first.
                if (result == null) result = new List<HistoricoPesquisa>();
                ((List<HistoricoPesquisa>)result).AddRange(result2);
            }

            // An empty result throws instead of returning an empty list.
            if (result == null || !result.Any())
            {
                throw new RegisterNotFoundException();
            }

            return result;
        }

        /// <summary>
        /// RequiresNew suspends the caller's transaction and commits this save on its own, so a
        /// later rollback in the caller does not undo it.
        /// </summary>
        [Transaction(TransactionPropagation.RequiresNew)]
        public void GravarPesquisa(int oidUsuario, int tipoPesquisa, int? oidCliente, string codVendedor, string filtro)
        {
            // Reusing the matching entry means a repeated search only moves its date instead of
            // adding a duplicate.
            var registro = Obter(oidUsuario, tipoPesquisa, oidCliente, codVendedor, filtro) ?? new HistoricoPesquisa();
            registro.Usuario = oidUsuario;
            registro.Filtro = filtro;
            registro.TipoPesquisa = tipoPesquisa;
            registro.OidCliente = oidCliente;
            registro.CodVendedor = codVendedor;
            // The new date puts the entry at the top of Listar's newest-first order.
            registro.Data = DateTime.Now;
            SaveOrUpdate(registro);
        }

        /// <summary>
        /// Matches on the user's own entries by type, client, seller and filter; more than one
        /// match makes SingleOrDefault throw.
        /// </summary>
        public HistoricoPesquisa Obter(int oidUsuario, int tipoPesquisa, int? oidClient, string codVendedor, string filtro)
        {
            HistoricoPesquisa historicoAlias = null;

            var query = Session
                .QueryOver(() => historicoAlias)
                .Where(() => historicoAlias.Usuario == oidUsuario && historicoAlias.TipoPesquisa == tipoPesquisa && historicoAlias.Filtro == filtro);

            // A null argument matches only entries where the value is null, unlike Listar, which
            // drops the condition.
            if (oidClient != null) query.Where(() => historicoAlias.OidCliente == oidClient);
            else query.Where(() => historicoAlias.OidCliente == null);
            if (codVendedor != null) query.Where(() => historicoAlias.CodVendedor == codVendedor);
            else query.Where(() => historicoAlias.CodVendedor == null);

            var consulta = query.SingleOrDefault();

            return consulta;
        }
    }
}
