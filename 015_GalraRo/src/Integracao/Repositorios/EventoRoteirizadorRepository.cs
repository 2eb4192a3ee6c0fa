/*
 * Repository for EventoRoteirizador records. It lists pending events, reads the highest internal
 * id and loads one event by that id. Pending means AdicionarControleRoteirizadorNotaFiscal equals
 * 0.
 */
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Integracao.Repositorios {
    public class EventoRoteirizadorRepository : RepositoryBase<EventoRoteirizador>, IEventoRoteirizadorRepository {

        public IList<EventoRoteirizador> ListarEventosNaoProcessados()
        {
            EventoRoteirizador eventoRoteirizador = null;

            return Session.QueryOver<EventoRoteirizador>(() => eventoRoteirizador)
                .Where(() => eventoRoteirizador.AdicionarControleRoteirizadorNotaFiscal == 0)
                .OrderBy(e => e.IdRomaneio).Asc
                .OrderBy(e => e.DataEvento).Asc
                .List();
        }

        public int ObterIdUltimoEventoRoteirizador()
        {
            EventoRoteirizador eventoRoteirizador = null;

            // Max projection returns only the largest IdInternoEventoRoteirizador, not a full
            // entity.
            var id = Session.QueryOver<EventoRoteirizador>(() => eventoRoteirizador)
                .Select(Projections.Max(() => eventoRoteirizador.IdInternoEventoRoteirizador))
                .SingleOrDefault<int>();

            return id;
        }

        public EventoRoteirizador ObterPorIdEventoRoteirizador(int IdInternoEventoRoteirizador)
        {
            EventoRoteirizador eventoRoteirizador = null;

            // Returns null when no event has the given internal id.
            return Session.QueryOver<EventoRoteirizador>(() => eventoRoteirizador)
                .Where(() => eventoRoteirizador.IdInternoEventoRoteirizador == IdInternoEventoRoteirizador)
                .SingleOrDefault();
        }
    }
}
