/*
 * Maps product packaging rows of table ItVolumeProduto to EmbalagemProduto, keyed by the barcode
 * column IDENTIFICACAO.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Produto;

namespace GalraRo.Produto.Repositorios.Mapeamentos
{
    public class EmbalagemProdutoMap : ClassMap<EmbalagemProduto>
    {
        public EmbalagemProdutoMap()
        {
            Table("ItVolumeProduto");
            // Updates send only the changed columns, and the class may be loaded as a lazy proxy.
            DynamicUpdate();
            LazyLoad();

            Id(m => m.CodigoDeBarras, "IDENTIFICACAO");

            Map(m => m.CodigoProduto, "CODPRO");
            Map(m => m.Quantidade, "QUANTPROD");
            Map(m => m.ItemVolume, "ITEMVOLUME");
            Map(m => m.TipoVolume, "TIPOVOLUME");
            Map(m => m.Descricao, "DESCRICAO");
        }
    }
}
