/*
 * Maps PROMOCAOPLANO rows, each linking a promotion to a payment plan and document type, to
 * PromocaoPlano through lazy references.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using GalraRo.Entidades.Produto.Preco;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Preco
{
    public class PromocaoPlanoMap : ClassMap<PromocaoPlano>
    {
        public PromocaoPlanoMap()
        {
            Table("PROMOCAOPLANO");

            // With an assigned id, Codigo must be set before the row is saved.
            Id(m => m.Codigo, "OID").GeneratedBy.Assigned();

            References(m => m.Promocao, "RPROMOCAO").LazyLoad().Fetch.Select();
            References(m => m.FormaPagamento, "RPLANODEPAGAMENTO").LazyLoad().Fetch.Select();
            References(m => m.TipoDocumento, "RTIPODOC").LazyLoad().Fetch.Select();
        }
    }
}
