/*
 * Reads and writes Acompanhamento rows, which are history entries tied to an item by OidItem and
 * classified by OidTipo. One read path returns every entry of the sales-order-item type for an
 * item. The paged path takes an optional type filter and treats an empty result as an error.
 * Gravar creates entries and ObterAcompanhamento finds one by exact content.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Dominio.Repositorios
{
    /// <summary>
    /// Implementação do repositório do Historico do agendamento do item
    /// </summary>
    public class AcompanhamentoRepository : RepositoryBase<Acompanhamento>,
        IAcompanhamentoRepository
    {
        /// <summary>
        /// Pesquisa os acompanhamento 
        /// </summary>
        /// <param name="filtros">Os filtros da pesquisa</param>
        /// <returns>Lista de acompanhamento</returns>
        public IEnumerable<Acompanhamento> PesquisarAcompanhamento(PesquisarAcompanhamentoContract filtros)
        {
            // Filtering runs in the database, but sorting runs in memory: the whole matching list
            // is loaded, then ordered newest first by Data.
            var retorno = Session.QueryOver<GalraRo.Entidades.Comum.Acompanhamento>()
                .Where(a => a.OidTipo == (int) GalraRo.Comum.TipoAcompanhamento.ItemPedidoVenda &&
                            a.OidItem == filtros.OidItem).List<GalraRo.Entidades.Comum.Acompanhamento>();

            return retorno.OrderByDescending(a => a.Data);
               
        }

        /// <summary>
        /// Lista todos os acompanhamentos de um item requisição
        /// </summary>
        /// <param name="filtros">Os filtros da pesquisa</param>
        /// <returns>A listagem</returns>
        public PageMessage<Acompanhamento> Listar(PesquisarAcompanhamentoContract filtros)
        {
            Acompanhamento acompanhamentoAlias = null;

            // Only rows whose Oid is above 7 are listed.
            var consulta = Session.QueryOver(() => acompanhamentoAlias)
                .Where(() => acompanhamentoAlias.Oid > 7)
                .Where(() => acompanhamentoAlias.OidItem == filtros.OidItem);

            // The type filter applies only when filtros.OidTipo is above 7; with 0, for example,
            // entries of every type for the item are returned.
            if (filtros.OidTipo > 7)
            {
                consulta.Where(() => acompanhamentoAlias.OidTipo == filtros.OidTipo);
            }

            var retorno = consulta.OrderBy(() => acompanhamentoAlias.Data).Desc
                               .Page<Acompanhamento>(
                                new PageMessage() { ActualPage = filtros.NumeroPagina, PageSize = filtros.TamanhoPagina },
                                null);

            // An empty page raises RegisterNotFoundException, so callers get an exception rather
            // than an empty PageMessage.
            if (retorno == null || !retorno.HasEntities)
                throw new RegisterNotFoundException();

            return retorno;
        }

        /// <summary>
        /// Gravar comum.
        /// </summary>
        /// <param name="tipo">The tipo</param>
        /// <param name="oidItem">The oid item</param>
        /// <param name="observacao">The observacao</param>
        public Acompanhamento Gravar(GalraRo.Comum.TipoAcompanhamento tipo, int oidItem, string observacao)
        {
            var acompanhamento = new Acompanhamento() { OidTipo = (int)tipo, OidItem = oidItem, Observacao = observacao };
            // Every entry written here records OidUsuario 1, whatever the caller; this method sets
            // no date.
            acompanhamento.OidUsuario = 1;
            acompanhamento.SaveOrUpdate();
            return acompanhamento;
        }

        public Acompanhamento ObterAcompanhamento(GalraRo.Comum.TipoAcompanhamento tipo, int oidItem, string observacao)
        {
            // Matches type, item and the exact observation text. Take(1) limits the query to one
            // row, so SingleOrDefault cannot fail on duplicates and returns null when nothing
            // matches.
            return Session.QueryOver<GalraRo.Entidades.Comum.Acompanhamento>()
                .Where(a => a.OidTipo == (int)tipo && a.OidItem == oidItem && a.Observacao == observacao)
                .Take(1)
                .SingleOrDefault();
        }
    }
}
