/*
 * Maps the vendor entity onto the VENDEDOCAD table for NHibernate. The mapping covers scalar
 * columns, two read-only formula properties computed from the orders table, three lazy references
 * and three lazy collections. The RPESSOA column is read through CodigoPessoa but written only
 * through the Pessoa reference. CodigoPessoa in turn serves as the join key for the Comunicacoes
 * and ClientesRelacionados collections. Password-history rows are owned by the vendor and share
 * the CODVEND key with HistoricoSenhaVendedorMap.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Vendedor;

namespace GalraRo.Vendedor.Repositorios.Mapeamentos
{
    public class VendedorMap : ClassMap<Entidades.Vendedor.Vendedor>
    {
        public VendedorMap()
        {
            #region Tabela e Chave Primária
            Table("VENDEDOCAD");
            // With dynamic update, each UPDATE lists only the columns whose values changed since
            // load, so untouched columns are not rewritten.
            DynamicUpdate();
            // Loading a vendor by reference returns a proxy, and the row is fetched on first
            // member access.
            LazyLoad();
                Id(m => m.Codigo,"CODVEND").Length(5);
            #endregion

            #region Propriedades
                Map(m => m.Nome,"NOME");
                Map(m => m.SenhaVendedor,"SENHAVEN");
                // RPESSOA is also mapped by the Pessoa reference below, so this property only
                // reads it. It must stay excluded from insert and update, or NHibernate would
                // write the same column twice.
                Map(m => m.CodigoPessoa,"RPESSOA").Not.Update().Not.Insert();
                // NHibernate prefixes the unqualified codvend with this entity's table alias, so
                // the subquery picks the filial of the vendor's order with the highest numped. If
                // the vendor has no orders, the subquery returns null. A null filial on the latest
                // order becomes ''.
                Map(m => m.FilialUltimoPedido).Formula("(select top 1 isnull(pi.filial,'') from pediclicad pi where pi.codvend = codvend order by pi.numped desc)");
                // Same subquery as the one above, returning the highest numped itself. The value
                // is computed on every select and is never written.
                Map(m => m.UltimoPedido).Formula("(select top 1 isnull(pi.numped,'') from pediclicad pi where pi.codvend = codvend order by pi.numped desc)");
                // CODGER is written only through this property, because the Gerente reference
                // below is read-only.
                Map(m => m.Codger, "CODGER");
                Map(x => x.OidAreaVenda).Column("areavend");
                // Not.Nullable marks these columns NOT NULL, so the entity must supply a value for
                // each of them on insert.
                Map(x => x.TipoComissao).Column("tipocomi").Not.Nullable();
                Map(x => x.PercentualComissaoIndividual).Column("perccomind").Not.Nullable();
                Map(x => x.PercentualComissaoIndireta).Column("perccomidr").Not.Nullable();
                // There are twelve commission accumulators and twelve sales accumulators, one per
                // month, with suffixes 01 to 12.
                Map(x => x.AcumuladorComissaoMes01).Column("acucomis01").Not.Nullable();
                Map(x => x.AcumuladorComissaoMes02).Column("acucomis02").Not.Nullable();
                Map(x => x.AcumuladorComissaoMes03).Column("acucomis03").Not.Nullable();
                Map(x => x.AcumuladorComissaoMes04).Column("acucomis04").Not.Nullable();
                Map(x => x.AcumuladorComissaoMes05).Column("acucomis05").Not.Nullable();
                Map(x => x.AcumuladorComissaoMes06).Column("acucomis06").Not.Nullable();
                Map(x => x.AcumuladorComissaoMes07).Column("acucomis07").Not.Nullable();
                Map(x => x.AcumuladorComissaoMes08).Column("acucomis08").Not.Nullable();
                Map(x => x.AcumuladorComissaoMes09).Column("acucomis09").Not.Nullable();
                Map(x => x.AcumuladorComissaoMes10).Column("acucomis10").Not.Nullable();
                Map(x => x.AcumuladorComissaoMes11).Column("acucomis11").Not.Nullable();
                Map(x => x.AcumuladorComissaoMes12).Column("acucomis12").Not.Nullable();
                Map(x => x.AcumuladorVendaMes01).Column("acuvenda01").Not.Nullable();
                Map(x => x.AcumuladorVendaMes02).Column("acuvenda02").Not.Nullable();
                Map(x => x.AcumuladorVendaMes03).Column("acuvenda03").Not.Nullable();
                Map(x => x.AcumuladorVendaMes04).Column("acuvenda04").Not.Nullable();
                Map(x => x.AcumuladorVendaMes05).Column("acuvenda05").Not.Nullable();
                Map(x => x.AcumuladorVendaMes06).Column("acuvenda06").Not.Nullable();
                Map(x => x.AcumuladorVendaMes07).Column("acuvenda07").Not.Nullable();
                Map(x => x.AcumuladorVendaMes08).Column("acuvenda08").Not.Nullable();
                Map(x => x.AcumuladorVendaMes09).Column("acuvenda09").Not.Nullable();
                Map(x => x.AcumuladorVendaMes10).Column("acuvenda10").Not.Nullable();
                Map(x => x.AcumuladorVendaMes11).Column("acuvenda11").Not.Nullable();
                Map(x => x.AcumuladorVendaMes12).Column("acuvenda12").Not.Nullable();
                Map(x => x.PercentualComissaoFaturamento).Column("percomfat").Not.Nullable();
                Map(x => x.PercentualComissaoRecebimento).Column("percomrec").Not.Nullable();
                Map(x => x.Matricula).Column("matricula");
                Map(x => x.Relaciona).Column("relaciona");
                Map(x => x.TipoVendedor).Column("TIPOVENDEDOR");
                Map(x => x.UltimoNumeroPedido).Column("ULT_NUMPED");
                Map(x => x.DataUltimaAutorizacao).Column("DATAULTIMAAUTORIZACAO");
                Map(x => x.FilialAutorizada).Column("FILIALAUTORIZADA");
                Map(x => x.PercentualComissaoTroca).Column("PERCOMTRO");
                Map(x => x.Grupo).Column("GRUPO");
                Map(x => x.ComissaoAVista).Column("ComissaoAVista");
                Map(x => x.ComissaoaPrazo).Column("ComissaoAPrazo");
                Map(x => x.BloqueiaEdicaoValorServico).Column("BloqueiaEdicaoVlrServico");
                Map(x => x.AlteraDeposito).Column("ALTERA_DEPOSITO");
                Map(x => x.AlteraOrcamentoOutroVendedor).Column("ALTERAORCOUTVENDEDOR");
                Map(x => x.Cobrador).Column("COBRADOR");
                Map(x => x.IgnoraVendedorRelacionado).Column("IGNORAVENDEDORRELACIONADO");
                Map(x => x.Inativo).Column("INATIVO");
                Map(x => x.PercentualComissaoRateada).Column("PERCCOMRATEADA");
                Map(x => x.PercentualComissaoRateadaMetaAtingida).Column("PERCOMMETAATINGIDA").Not.Nullable();
                Map(x => x.PercentualComissaoRateadaMetaNaoAtingida).Column("PERCOMMETANATINGIDA").Not.Nullable();
            #endregion

            #region Propriedades de Relacionamento
                // FILIAL is matched against the Filial entity's Codigo property rather than its
                // Id. NotFound.Ignore leaves Filial null when no matching row exists, instead of
                // raising an error.
                References(m => m.Filial, "FILIAL").PropertyRef(m => m.Codigo).NotFound.Ignore().Cascade.None().LazyLoad().Fetch.Select();
                // This reference is the one that writes RPESSOA when the vendor is saved.
                References(m => m.Pessoa, "RPESSOA").LazyLoad().Cascade.None().Fetch.Select();
                References(m => m.Gerente, "CODGER").ReadOnly().LazyLoad().Cascade.None().Fetch.Select();
            #endregion
            #region Relacionamentos
                // The key CODVEND is the column HistoricoSenhaVendedorMap references. Saving the
                // vendor saves its entries, and an entry removed from the collection is deleted.
                HasMany(m => m.HistoricoSenha)
                    .KeyColumn("CODVEND")
                    .LazyLoad()
                    .Fetch.Select().Cascade.AllDeleteOrphan();

                // RITEM is matched to CodigoPessoa, not to the vendor's Codigo. Orphaned
                // communications are deleted when the vendor is saved.
                HasMany(m => m.Comunicacoes)
                    .KeyColumn("RITEM")
                    .PropertyRef("CodigoPessoa")
                    .LazyLoad()
                    .Fetch.Select().Cascade.AllDeleteOrphan();
             
                // The NVALOR parent key joins against CodigoPessoa, and the filter
                // keeps only vendor-client additive rows with NVALOR above 7.
                HasManyToMany(m => m.ClientesRelacionados)
                    .Table("ADITIVO")
                    .ParentKeyColumn("NVALOR")
                    .PropertyRef("CodigoPessoa")
                    .ChildKeyColumn("RITEM")
                    .Where(string.Format("RDEFINICAO  = {0} AND NVALOR > 7", GalraRo.Comum.Constantes.VendedorRelacionado))
                    .LazyLoad()
                    .Fetch.Select().Cascade.SaveUpdate();
            #endregion
        }
    }
}
