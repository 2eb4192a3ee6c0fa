/*
 * Writes the in-use flag of a fulfilment-check list with raw SQL. It also finds the list that
 * holds at least one item for a given entry order note, using a correlated EXISTS subquery over
 * the item entity.
 */
using GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia;

using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using System.Data;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Compra.Conferencia
{
    public class ConferePedidoRepository : RepositoryBase<ConferePedido>, IConferePedidoRepository
    {
        /// <summary>
        /// The raw UPDATE skips the session's entity tracking, so a ConferePedido already loaded in
        /// this session keeps its old EmUso value.
        /// </summary>
        public void GravarEmUso(int numeroLista, int situacao)
        {
            Session.CreateSQLQuery("UPDATE CONFEREPEDIDO SET EMUSO=:situacao WHERE NUMEROLISTA =:numeroLista")
                .SetInt32("numeroLista", numeroLista)
                .SetInt32("situacao", situacao)
                .ExecuteUpdate();
        }

        public ConferePedido ObterPeloNumeroOrdemNota(int numeroOrdemNotaEntrada)
        {
            // The alias stays null at runtime; the subquery lambda needs it only so it can refer
            // to the outer list's NumeroLista.
            ConferePedido conferePedidoAlias = null;

            // Take(1) keeps only the first list when several lists contain items for the note, and
            // no match returns null.
            var item = Session.QueryOver<ConferePedido>(() => conferePedidoAlias)
                .WithSubquery
                .WhereExists(QueryOver.Of<ConferePedidoItem>()
                    .Where(i => i.NumeroLista == conferePedidoAlias.NumeroLista)
                    .Where(i => i.NumeroOrdemNota == numeroOrdemNotaEntrada)
                    .Select(i => i.NumeroLista))
                .Take(1)
                .SingleOrDefault();
            return item;
        }
    }
}
