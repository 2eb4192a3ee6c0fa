/*
 * Maps PRODUTOAGREGADO rows, each linking a superior product (CODPROSUPER) to a sub product
 * (CODPROSUB) with an optional quantity.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entidades.NH.Produto;

namespace GalraRo.Produto.Repositorios.Mapeamentos
{

    public class ProdutoAgregadoMap : ClassMap<ProdutoAgregado>
    {
        public ProdutoAgregadoMap()
        {
            Table("PRODUTOAGREGADO");

            // Updates write only changed columns, and the entity itself is loaded through a lazy
            // proxy.
            DynamicUpdate();
            LazyLoad();

            // The application assigns IDs, so each must be set before saving.
            Id(m => m.Id, "ID").GeneratedBy.Assigned();
            Map(m => m.Quantidade, "QUANTIDADE").Nullable();

            References(m => m.ProdutoSuperior, "CODPROSUPER").Nullable().LazyLoad().Fetch.Select();
            References(m => m.Produto, "CODPROSUB").Nullable().LazyLoad().Fetch.Select();

        }
    }

}
