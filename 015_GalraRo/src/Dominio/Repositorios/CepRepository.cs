/*
 * Searches postal-code records by address and returns one page of them. Each non-empty field of
 * the search contract adds a case-insensitive prefix match on its column, and the matches are
 * sorted by street type, street, complement, district, city and state. The contract's page number
 * and size are then handed to Page.
 */
using System.Linq;
using GalraRo.Comum.Contratos;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Dominio.Repositorios
{
    public class CepRepository : RepositoryBase<Cep>, ICepRepository
    {
        public PageMessage<Cep> ObterCepPorEndereco(PesquisaCepContract pesquisaCEP)
        {
            // The null alias only names the root entity inside the lambda expressions that
            // NHibernate reads; its value is never used.
            Cep cep = null;

            var query = Session.QueryOver(() => cep);

            // Filters combine as AND conditions, and each call changes the query in place. With
            // every field empty, all records match and only paging limits the result. For example,
            // Bairro "cen" matches "Centro" but not "Vila Central".
            if (!string.IsNullOrEmpty(pesquisaCEP.Bairro))
                query.WhereRestrictionOn(() => cep.Bairro).IsInsensitiveLike(pesquisaCEP.Bairro, MatchMode.Start);

            if (!string.IsNullOrEmpty(pesquisaCEP.NomeCidade))
                query.WhereRestrictionOn(() => cep.NomeCidade).IsInsensitiveLike(pesquisaCEP.NomeCidade, MatchMode.Start);

            if (!string.IsNullOrEmpty(pesquisaCEP.SiglaUf))
                query.WhereRestrictionOn(() => cep.SiglaUf).IsInsensitiveLike(pesquisaCEP.SiglaUf, MatchMode.Start);

            if (!string.IsNullOrEmpty(pesquisaCEP.Logradouro))
                query.WhereRestrictionOn(() => cep.Logradouro).IsInsensitiveLike(pesquisaCEP.Logradouro, MatchMode.Start);

            // A full ordering is set before paging, so the same search splits rows into pages the
            // same way from one request to the next.
            query = query.OrderBy(() => cep.TipoLogradouro).Asc
                 .ThenBy(() => cep.Logradouro).Asc
                 .ThenBy(() => cep.InfoComplementar).Asc
                 .ThenBy(() => cep.Bairro).Asc
                 .ThenBy(() => cep.NomeCidade).Asc
                 .ThenBy(() => cep.SiglaUf).Asc;

            var retorno = query.Page(new PageMessage
            {
                ActualPage = pesquisaCEP.NumeroPagina,
                PageSize = pesquisaCEP.TamanhoPagina
            });

            return retorno;
        }
    }
}
