/*
 * Maps each product line of a ficha to Mu_Ficha_ProdutoCad, where each line has its own identity
 * key.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using System.Diagnostics.CodeAnalysis;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Integracao
{
    [ExcludeFromCodeCoverage]
    public class MuFichaProdutoMap : ClassMap<MuFichaProduto>
    {
        public MuFichaProdutoMap()
        {
            Table("Mu_Ficha_ProdutoCad");
            DynamicUpdate();

            Id(m => m.Id, "Id").GeneratedBy.Identity();

            // Holds the ficha number as a plain value rather than a reference, so loading a line
            // never loads its MuFicha.
            Map(x => x.Numeroficha).Column("Numficha").Not.Nullable();
            Map(x => x.CodigoProduto).Column("codpro").Not.Nullable();
            Map(x => x.Quantidade).Column("quantidade");
            Map(x => x.ItemPedido).Column("itempedido").Nullable();
        }
    }
}
