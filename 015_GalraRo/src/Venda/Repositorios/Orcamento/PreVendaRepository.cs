/*
 * Lists pre-sales that have not become an order and that the logged-in seller may see. The list
 * can be narrowed by a search text, is sorted newest first and comes back as one page.
 */
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using GalraRo.Comum.Contratos;
using GalraRo.Entidades.Venda;
using GalraRo.Data.Pagging;
using GalraRo.Produto.Contratos;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Security;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    using GalraRo.Spring.Data.NHibernate;

    public class PreVendaRepository : RepositoryBase<GalraRo.Entidades.Venda.PreVenda>, IPreVendaRepository
    {
        public PageMessage<PreVenda> Listar(FiltrosPreVendasContract filtros)
        {
            PreVenda preVendaAlias = null;

            IQueryOver<PreVenda, PreVenda> query = Session.QueryOver(() => preVendaAlias);

            // A row is visible when NumPed is null and CodigoVendedor equals the current user's
            // CodigoVendedor credential, is null, or is empty, so unassigned pre-sales show for
            // every seller.
            query.Where(() => preVendaAlias.NumPed == null)
            .Where(Restrictions.Disjunction()
            .Add(Restrictions.Eq("CodigoVendedor", UsuarioLogado.Current.UserCredential.GetData<string>("CodigoVendedor")))
            .Add(Restrictions.IsNull("CodigoVendedor"))
            .Add(Restrictions.Eq("CodigoVendedor", "")));

            
            if (!string.IsNullOrWhiteSpace(filtros.Localizar))
            {
                Disjunction dis = Restrictions.Disjunction();

                int i;
                string pattern = "[^\\d]";
                string replacement = "";
                Regex rgx = new Regex(pattern);
                // Removing every non-digit and comparing lengths tests for digits only: "123"
                // keeps length 3 and also matches by Id, while "12a" or "-5" shortens and searches
                // only Descricao.
                string result = rgx.Replace(filtros.Localizar, replacement);

                if (result.Length == filtros.Localizar.Length && int.TryParse(filtros.Localizar, out i))
                {
                    dis.Add(Restrictions.Eq("Id", i));
                }
                // The description is matched anywhere in the text and is OR-ed with any Id match.
                dis.Add(Restrictions.Like("Descricao", filtros.Localizar, MatchMode.Anywhere));

                query.Where(dis);
            }

            // Creation date descending comes first, then Id descending and then seller code
            // ascending to order ties.
            query.OrderBy(() => preVendaAlias.DataCriacao).Desc()
                .OrderBy(() => preVendaAlias.Id).Desc()
                .OrderBy(() => preVendaAlias.CodigoVendedor).Asc();

            PageMessage page = new PageMessage (){ActualPage = filtros.NumeroPagina, PageSize = filtros.TamanhoPagina };
            return query.Page<PreVenda>(page);
        }        
    }
}
