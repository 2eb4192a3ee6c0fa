/*
 * Maps MuFicha to the Mu_Ficha table, keyed by the database-generated Numficha column, with every
 * other property as a plain column. MuFichaProdutoMap links its rows back here only through a
 * matching Numficha value, not through a mapped association.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using System.Diagnostics.CodeAnalysis;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Integracao
{
    [ExcludeFromCodeCoverage]
    public class MuFichaMap : ClassMap<MuFicha>
    {
        public MuFichaMap()
        {
            Table("Mu_Ficha");
            DynamicUpdate();

            // Identity generation means the key exists only after the INSERT runs, so NHibernate
            // issues that insert as soon as a new ficha is saved.
            Id(m => m.Numeroficha, "Numficha").GeneratedBy.Identity();

            // Data and Diagnostico are the only columns declared not-null in this map; every other
            // column is mapped as nullable.
            Map(x => x.Data).Column("Data").Not.Nullable();
            Map(x => x.Situacao).Column("Situacao").Nullable();
            Map(x => x.Descricao).Column("Descricao").Nullable();
            Map(x => x.FuncionarioHistorico).Column("Funcionario_Hist").Nullable();
            Map(x => x.Cliente).Column("Cliente").Nullable();
            Map(x => x.Observacao).Column("observacao").Nullable();
            Map(x => x.Motivo).Column("motivo").Nullable();
            Map(x => x.CriadoPor).Column("criadopor").Nullable();
            Map(x => x.Filial).Column("filial").Nullable();
            Map(x => x.NumeroNota).Column("numNota").Nullable();
            Map(x => x.Serie).Column("serie").Nullable();
            Map(x => x.DataOcorrencia).Column("DataOcorrencia").Nullable();
            Map(x => x.Carga).Column("carga").Nullable();
            Map(x => x.Motorista).Column("motorista").Nullable();
            Map(x => x.Placa).Column("placa").Nullable();
            Map(x => x.TipoOcorrencia).Column("tipoocorrencia").Nullable();
            Map(x => x.GeracaoOcorrencia).Column("geracaoocorrencia").Nullable();
            Map(x => x.Diagnostico).Column("Diagnostico").Not.Nullable();
        }
    }
}
