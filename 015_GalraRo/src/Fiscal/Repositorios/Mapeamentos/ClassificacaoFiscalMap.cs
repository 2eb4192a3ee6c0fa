/*
 * Tells NHibernate how ClassificacaoFiscal rows in CLAFISCCAD are loaded and saved by declaring
 * the key, one column per property and table-wide options. Fluent NHibernate reads this when the
 * session factory is built.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Fiscal;
using GalraRo.Fiscal;

namespace GalraRo.Fiscal.Repositorios.Mapeamentos
{
    public class ClassificacaoFiscalMap : ClassMap<ClassificacaoFiscal>
    {
        public ClassificacaoFiscalMap()
        {
            Table("CLAFISCCAD");
            // Generated UPDATE statements list only the properties that changed since load, not
            // every mapped column.
            DynamicUpdate();
            // Lets NHibernate return proxies that fetch the row on first use, so mapped members
            // must stay virtual.
            LazyLoad();
            // Read-write second-level caching, which takes effect only if a cache provider is
            // configured on the session factory.
            Cache.ReadWrite();

            // CF is the key column, and no generator is declared here.
            Id(m => m.Codigo, "CF");
            Map(m => m.CodigoExibicao, "CLASFISCAL");
            Map(m => m.Descricao, "DESCRICAO");
            Map(m => m.PercentualIPI, "PERCIPI");
            Map(m => m.CodigoMensagem, "CM");
            Map(m => m.IsentoOutras, "ISENOUTR");
            Map(m => m.SubstituicaoTributaria, "SUBSTRIB");
            Map(m => m.CodigoImpressao, "CODIGOIMPRESSAO");
            Map(m => m.TipoIsencaoPisCofins, "TIPOISENCAOPISCOFINS");
            Map(m => m.ValorMaximoIsencao23, "VALISENCAOPISCOFINS23");
            Map(m => m.ValorMaximoIsencao4, "VALISENCAOPISCOFINS4");
            Map(m => m.CstPisSaida, "CSTPIS_SAIDA");
            Map(m => m.CstCofinsSaida, "CSTCOFINS_SAIDA");
            Map(m => m.CstPisEntrada, "CSTPIS_ENTRADA");
            Map(m => m.CstCofinsEntrada, "CSTCOFINS_ENTRADA");
            Map(m => m.AliquotaPis, "ALIQUOTA_PIS");
            Map(m => m.AliquotaCofins, "ALIQUOTA_COFINS");
            Map(m => m.AliquotaCofinsImportacao, "ALIQCOFINSIMPORTACAO");
            Map(m => m.AliquotaImpostoImportacao, "ALIQUOTAII");
            // The _LP columns repeat the CST and rate set above, for the properties named
            // LucroPresumido.
            Map(m => m.CstPisSaidaLucroPresumido, "CSTPIS_SAIDA_LP");
            Map(m => m.CstCofinsSaidaLucroPresumido, "CSTCOFINS_SAIDA_LP");
            Map(m => m.CstPisEntradaLucroPresumido, "CSTPIS_ENTRADA_LP");
            Map(m => m.CstCofinsEntradaLucroPresumido, "CSTCOFINS_ENTRADA_LP");
            Map(m => m.AliquotaPisLucroPresumido, "ALIQUOTA_PIS_LP");
            Map(m => m.AliquotaCofinsLucroPresumido, "ALIQUOTA_COFINS_LP");
            Map(m => m.AliquotaCofinsImportacaoLucroPresumido, "ALIQCOFINSIMPORTACAO_LP");
        }
    }
}
