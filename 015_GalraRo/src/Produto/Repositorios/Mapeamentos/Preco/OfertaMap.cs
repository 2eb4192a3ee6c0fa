/*
 * Maps OFERTASEST rows to Oferta, linking each offer to its per-branch prices, payment forms,
 * product, sale area and item; the database computes QuantidadeDisponivel at load time.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using GalraRo.Entidades.Produto.Preco;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Preco
{    
    public class OfertaMap : ClassMap<Oferta>
    {
        public OfertaMap()
        {
            Table("OFERTASEST");
            Id(m => m.Codigo, "ID");

            // Branch offers are matched by their CODPRO against this offer's CodigoProduto, not
            // its ID; Inverse leaves the key to the child side, and saving the offer cascades to
            // them.
            HasMany<OfertaFilial>(m => m.OfertasFiliais).KeyColumn("CODPRO").PropertyRef("CodigoProduto")
                .LazyLoad().Fetch.Select().NotFound.Ignore().Inverse().Cascade.SaveUpdate();

            // Payment forms come through AGRUPAMENTO, where RGRUPO matches CodigoItem and RITEM
            // points to the payment form, limited to rows with the fixed RPAPEL value.
            HasManyToMany<FormaPagamento>(m => m.FormasPagamento)
                .LazyLoad().NotFound.Ignore().Table("AGRUPAMENTO").ParentKeyColumn("RGRUPO").PropertyRef("CodigoItem").ChildKeyColumn("RITEM").Where($"RPAPEL = {27790}")
                .Fetch.Select().NotFound.Ignore().Cascade.SaveUpdate();

            Map(m => m.Descricao, "DESCR");
            Map(m => m.Unidade, "UNIDADE");
            Map(m => m.DataInicial, "DTVALIDINI");
            Map(m => m.DataFinal, "DTVALIDFIN");
            Map(m => m.Preco, "PRECOUNIT");
            Map(m => m.QuantidadeOfertada, "QUANTOFER");
            Map(m => m.QuantidadeVendida, "QUANTVENDIDAOFERTA");
            Map(m => m.QuantidadeReserva, "QUANTRESERVADAOFERTA");
            // Example: QUANTOFER 100, QUANTVENDIDAOFERTA 30 and a null reserve give 70, since
            // nulls count as zero.
            Map(m => m.QuantidadeDisponivel).Formula("QUANTOFER - isnull(QUANTVENDIDAOFERTA, 0) - isnull(QUANTRESERVADAOFERTA, 0)");

            Map(m => m.CodigoItem, "ITEM").Not.Update().Not.Insert();
            Map(m => m.CodigoProduto, "CODPRO").Not.Insert().Not.Update();

            References(m => m.Produto, "CODPRO").LazyLoad().ReadOnly().NotFound.Ignore().Fetch.Select();
            // The two columns must follow the key order of the referenced composite id; a missing
            // row leaves AreaVenda null instead of throwing.
            References(m => m.AreaVenda).Columns(new string[2] { "AREAVENDA", "CODPRO" }).NotFound.Ignore().ReadOnly().LazyLoad().Fetch.Select();
            References(m => m.Item, "ITEM").LazyLoad().ReadOnly().Fetch.Select();
        }
    }
}
