/*
 * Access to route planner events: the id of the last event, one event by its internal id, and the
 * list of events not yet processed.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Integracao
{
    [ObjectMap("EventoRoteirizadorRepository")]
    public interface IEventoRoteirizadorRepository : IRepositoryBase<EventoRoteirizador>
	{
        int ObterIdUltimoEventoRoteirizador();

        EventoRoteirizador ObterPorIdEventoRoteirizador(int IdInternoEventoRoteirizador);

        IList<EventoRoteirizador> ListarEventosNaoProcessados();
	}
}
