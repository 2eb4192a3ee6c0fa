/*
 * Fluent NHibernate mapping of TransportadoraNH onto TABTRANFAT, the same table that
 * TransportadoraMap uses, here with the full set of columns. Several property names differ from
 * their columns, for example Telefone maps to TEL and TipoRodado to RTIPORODADO. The column
 * string, not the property name, ties each property to the database.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Transporte;

namespace GalraRo.Transporte.Repositorios.NH.Mapeamentos
{
    public class TransportadoraNHMap : ClassMap<TransportadoraNH>
    {
        public TransportadoraNHMap()
        {
            Table("TABTRANFAT");
            // With DynamicUpdate only changed columns are written, so saving this entity leaves
            // the other columns of the row untouched.
            DynamicUpdate();

            // With the Assigned generator, callers must set Codigo before saving; NHibernate
            // neither fetches nor generates one.
            Id(m => m.Codigo, "CODTRAN").GeneratedBy.Assigned(); // gerado pela Fenix
            // Not.Nullable marks the column NOT NULL for schema generation, and NHibernate's
            // nullability check refuses to save the entity while such a property is null.
            Map(m => m.Nome, "NOME").Not.Nullable();
            Map(m => m.Endereco, "ENDERECO").Not.Nullable();
            Map(m => m.Cidade, "CIDADE").Not.Nullable();
            Map(m => m.Estado, "ESTADO").Not.Nullable();
            Map(m => m.Placa, "PLACA").Not.Nullable();
            Map(m => m.Autonomo, "AUTONOMO").Not.Nullable();
            Map(m => m.UfVeiculo, "UF_VEIC").Not.Nullable();
            Map(m => m.CpfCnpj, "CGCCPF").Not.Nullable();
            Map(m => m.InscricaoEstadual, "INSCREST").Not.Nullable();
            Map(m => m.Bairro, "BAIRRO").Not.Nullable();
            Map(m => m.Cep, "CEP").Not.Nullable();
            Map(m => m.Telefone, "TEL").Not.Nullable();
            // Columns mapped without Not.Nullable, such as this one, are allowed to hold null.
            Map(m => m.FazMontagem, "FAZMONTAGEM");
            Map(m => m.TipoTransportadora, "TIPOTRANSPORTADORA");
            Map(m => m.Capacidade, "CAPACIDADE");
            Map(m => m.PesoInicial, "PESOINICIAL");
            Map(m => m.Apelido, "APELIDO");
            Map(m => m.ModeloEtiqueta, "MODELOETIQUETA").Not.Nullable();
            Map(m => m.OidFornecedor, "OIDFORNECEDOR");
            Map(m => m.PercentualComissao, "PERCCOMISSAO");
            Map(m => m.PercentualComissaoTransportadora, "PERCCOMISTRANS");
            Map(m => m.PercentualComissaoVenda, "PERCCOMISVENDA");
            Map(m => m.TipoTabelaFrete, "TIPOTABELAFRETE").Not.Nullable();
            Map(m => m.TipoTransporte, "TIPOTRANSPORTE");
            Map(m => m.TipoRodado, "RTIPORODADO").Not.Nullable();
            Map(m => m.TipoCarroceria, "RTIPOCARROCERIA").Not.Nullable();
            Map(m => m.RntrcProprietario, "RNTRCPROPRIETARIO");
            Map(m => m.EmiteMDFe, "EMITEMDFE").Not.Nullable();
            Map(m => m.TipoTransportador, "TIPOTRANSPORTADOR");
            Map(m => m.UrlRastreamento, "URLRASTREAMENTO");
            Map(m => m.CriadoEm, "CRIADOEM");
        }
    }
}
