/*
 * Maps MuLogEstoqueArmazem to MULOGESTOQUEARMAZEM, keyed by a database-generated ID. A row records
 * a product and reference with a quantity for a warehouse, the ERP's available and reserved
 * quantities (QUANTBD, QTDRESERVBD), date, platform, station and web-service user.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class MuLogEstoqueArmazemMap : ClassMap<MuLogEstoqueArmazem>
    {
        public MuLogEstoqueArmazemMap()
        {
            Table("MULOGESTOQUEARMAZEM");
            DynamicUpdate();

            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.CodigoProduto, "CODPRO");
            Map(m => m.CodigoReferencia, "CODIGOREF");
            // Every column from IDSKU on is declared nullable; only CODPRO and CODIGOREF are not.
            Map(m => m.IdSku, "IDSKU").Nullable();
            Map(m => m.Data, "DATA").Nullable();
            Map(m => m.OidPlataforma, "RPLATAFORMA").Nullable();
            Map(m => m.Quantidade, "QUANT").Nullable();
            Map(m => m.Estacao, "ESTACAO").Nullable();
            Map(m => m.UsuarioWS, "USUARIOWS").Nullable();
            Map(m => m.CodigoArmazem, "CODIGOARMAZEM").Nullable();
            Map(m => m.QuantidadeDisponivelERP, "QUANTBD").Nullable();
            Map(m => m.QuantidadeReservadaERP, "QTDRESERVBD").Nullable();
        }
    }
}
