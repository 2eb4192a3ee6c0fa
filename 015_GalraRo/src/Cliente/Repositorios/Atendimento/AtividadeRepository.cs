/*
 * Finds Atividade records whose Descricao begins with the given text, ignoring case, and returns
 * every match as a list.
 */
using System.Collections.Generic;
using GalraRo.Entidades.Cliente.Atendimento;
using GalraRo.Repositorios.Cliente.Atendimento;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Cliente.Repositorios.Atendimento
{
    public class AtividadeRepository : RepositoryBase<Entidades.Cliente.Atendimento.Atividade>, IAtividadeRepository
    {
        public IList<Entidades.Cliente.Atendimento.Atividade> ListarPorDescricao(string descricao)
        {
            Entidades.Cliente.Atendimento.Atividade atividade = null;
            // MatchMode.Start places the wildcard only at the end, so "vis" matches "Visita" but
            // not "Revisão".
            var queryOver = Session.QueryOver(() => atividade)
                .WhereRestrictionOn(() => atividade.Descricao).IsInsensitiveLike(descricao, MatchMode.Start);

            return queryOver.List();
        }
    }
}
