/*
 * Maps product, pricing-research, scheduling, e-commerce and log entities to their tables through
 * FluentNHibernate class maps, one map class per entity. FluentNHibernate reads each constructor
 * when the session factory is built from these maps, and NHibernate then uses the table,
 * identifier strategy and property-to-column pairs to generate its SQL. The maps share no state.
 * Where they differ is in identifier generation, dynamic updates, lazy proxies, second-level
 * caching and a row filter.
 */
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using GalraRo.Domain.Orcamento.Entities.Produto;
using GalraRo.Entidades.Produto;
using System;

namespace GalraRo.Produto.Repositorios.Mapeamentos
{
    public class LogOperCadMap : FluentNHibernate.Mapping.ClassMap<LogOperCad>
    {
        public LogOperCadMap()
        {
            // The table name is written with the same casing the SQL will use.
            Table("LogOperCad");            

            // DynamicUpdate makes NHibernate issue UPDATEs that list only the columns whose values
            // changed, instead of every mapped column.
            DynamicUpdate();

            // Class-level lazy loading lets NHibernate hand out proxies, so the mapped properties
            // of the entity need to be overridable for proxying to work.
            LazyLoad();

            // Assigned means NHibernate never generates OID. The caller must set it before saving,
            // or the insert will use whatever value the property holds.
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();
            // This SQL restriction is appended to queries for this entity, so rows with OID 7 or
            // lower are not returned by them.
            Where(@"OID > 7");
            Map(m => m.NumOrd, "NUMORD");
            Map(m => m.Data, "DATA");
            Map(m => m.Arquivo, "ARQUIVO");
            Map(m => m.CodOpera, "CODOPERA");
            Map(m => m.Filial, "FILIAL");
            Map(m => m.Referencia, "REFERENCIA");
            Map(m => m.CodClie, "CODCLIE");
            Map(m => m.CodPro, "CODPRO");
            Map(m => m.Sist, "SIST");
            Map(m => m.Opcao, "OPCAO");
            Map(m => m.Usuario, "USUARIO");

        }
    }

    public class HistoricoProdutoMap : FluentNHibernate.Mapping.ClassMap<HistoricoProduto>
    {
        public HistoricoProdutoMap()
        {
            Table("HistoricoProduto");

            DynamicUpdate();

            LazyLoad();

            // Identity leaves ITEM to the database. NHibernate runs the INSERT at save time to
            // read back the generated key.
            Id(m => m.Item, "ITEM").GeneratedBy.Identity();
            Map(m => m.CodPro, "CODPRO");
            Map(m => m.DataAlteracao, "DATAALTERACAO");
            Map(m => m.Custo, "CUSTO");
            Map(m => m.ValorVenda, "VALORVENDA");
            Map(m => m.Markup, "MARKUP");
            Map(m => m.Usuario, "USUARIO");
        }
    }

    public class LogProcessamentoServicoMap : FluentNHibernate.Mapping.ClassMap<LogProcessamentoServico>

    {
        public LogProcessamentoServicoMap()
        {
            Table("LogProcessamentoServico");

            DynamicUpdate();

            LazyLoad();

            // Identity-generated key, filled in by the database on insert.
            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.IdAgendamento, "IDAGENDAMENTO");
            Map(m => m.DataProcessamento, "DATAPROCESSAMENTO");
            Map(m => m.QuantidadeRegistro, "QTDEREGISTRO");
            Map(m => m.Usuario, "USUARIO");
            Map(m => m.Observacao, "OBSERVACAO");
        }
    }

    public class ComposicaoFuturoMap : FluentNHibernate.Mapping.ClassMap<ComposicaoFuturo>
    {
        public ComposicaoFuturoMap()
        {
            Table("Composicao_Futuro");

            DynamicUpdate();

            LazyLoad();

            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.IdPesquisa, "IDPESQUISA");
            // Properties prefixed Oid are mapped to columns prefixed R here, so their names differ
            // between entity and table.
            Map(m => m.OidTipoPesquisa, "RTIPOPESQUISA");
            Map(m => m.OidCalculo, "RCALCULO");
            Map(m => m.Valor, "VALOR");
        }
    }

    public class PesquisaFuturoMap : FluentNHibernate.Mapping.ClassMap<PesquisaFuturo>
    {
        public PesquisaFuturoMap()
        {
            Table("Pesquisa_Futuro");

            DynamicUpdate();

            LazyLoad();

            // The database-generated ID is only known after the insert has run.
            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.OidFornecedor, "RFORNECEDOR");
            Map(m => m.OidFormaDePagar, "RFORMADEPAGAR");
            Map(m => m.OidUnidade, "RUNIDADE");
            Map(m => m.PrazoEntrega, "PRAZOENTREGA");
            Map(m => m.QuantidadeMinima, "QUANTIDADEMINIMA");
            Map(m => m.ValorCusto, "VALORCUSTO");
            Map(m => m.ValorFornecedor, "VALORFORNECEDOR");
            Map(m => m.ValorCompra, "VALORCOMPRA");
            Map(m => m.ValorVenda, "VALORVENDA");
            Map(m => m.ValorMargemZero, "VALORMARGEMZERO");
            Map(m => m.CodigoExterno, "CODIGOEXTERNO");
            Map(m => m.PrecoListaComIpi, "PRECOLISTACOMIPI");
            Map(m => m.TemSubstituicao, "TEMSUBSTITUICAO");
            // These property names are shortened in the column names, so a schema search should
            // use the column text shown here.
            Map(m => m.ValorSubstituicaoTributaria, "VALORSUBSTTRIB");
            Map(m => m.ValorTributacaoAntecipada, "VALTRIBANTECIPADA");
            Map(m => m.Filial, "FILIAL");
            Map(m => m.OidInsumo, "RINSUMO");
            Map(m => m.DescricaoInsumo, "DESCRICAOINSUMO");
            Map(m => m.CodigoInsumo, "CODIGOINSUMO");
            Map(m => m.Oficial, "OFICIAL");
            Map(m => m.CriadoEm, "CRIADOEM");
            Map(m => m.Validade, "VALIDADE");
            // OidPesquisaAtual keeps its own name as the column name, unlike the other Oid
            // properties in this map, which map to R-prefixed columns.
            Map(m => m.OidPesquisaAtual, "OIDPESQUISAATUAL");

        }
    }

    public class AgendamentoServicoMap : FluentNHibernate.Mapping.ClassMap<AgendamentoServico>
    {
        public AgendamentoServicoMap()
        {
            Table("AgendamentoServico");

            DynamicUpdate();

            LazyLoad();

            // Scheduling records get their ID from the database on insert.
            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.IdTipoServico, "IDTIPOSERVICO");
            Map(m => m.Nome, "NOME");
            Map(m => m.Diario, "DIARIO");
            Map(m => m.Semanal, "SEMANAL");
            Map(m => m.Mensal, "MENSAL");
            // Nullable marks the column as accepting NULL in NHibernate's mapping metadata. This
            // is used by schema generation and validation.
            Map(m => m.DataInicial, "DATAINICIAL").Nullable();
            Map(m => m.Hora, "HORA");
            Map(m => m.RepeticaoDia, "REPETICAODIA");
            Map(m => m.Segunda, "SEGUNDA");
            Map(m => m.Terca, "TERCA");
            Map(m => m.Quarta, "QUARTA");
            Map(m => m.Quinta, "QUINTA");
            Map(m => m.Sexta, "SEXTA");
            Map(m => m.Sabado, "SABADO");
            Map(m => m.Domingo, "DOMINGO");
            Map(m => m.Janeiro, "JANEIRO");
            Map(m => m.Fevereiro, "FEVEREIRO");
            Map(m => m.Marco, "MARCO");
            Map(m => m.Abril, "ABRIL");
            Map(m => m.Maio, "MAIO");
            Map(m => m.Junho, "JUNHO");
            Map(m => m.Julho, "JULHO");
            Map(m => m.Agosto, "AGOSTO");
            Map(m => m.Setembro, "SETEMBRO");
            Map(m => m.Outubro, "OUTUBRO");
            Map(m => m.Novembro, "NOVEMBRO");
            Map(m => m.Dezembro, "DEZEMBRO");
            // Each weekday and month flag is mapped to its own column, so a schedule is stored as
            // one row per record rather than as child rows.
            Map(m => m.DiasMensal, "DIASMENSAL");
            Map(m => m.CriadoEm, "CRIADOEM").Nullable();
            Map(m => m.AtualizadoEm, "ATUALIZADOEM").Nullable();
            Map(m => m.Usuario, "USUARIO");
            Map(m => m.ProcessadoEm, "PROCESSADOEM").Nullable();
        }
    }
    /// <summary>
    /// This map sets neither DynamicUpdate nor a generator, so UPDATEs write every mapped column
    /// and the key comes from Fluent's default for the type of Codigo.
    /// </summary>
    public class ClasseMap : FluentNHibernate.Mapping.ClassMap<Classe>
    {
        public ClasseMap()
        {
            Table("CLASSIFCAD");

            // ReadWrite places loaded instances in the second-level cache with read-write
            // concurrency. It only has effect when a second-level cache is enabled in the
            // NHibernate configuration.
            Cache.ReadWrite();

            // The key is the CLASPROD column, mapped to Codigo. The separate ID column is mapped
            // as an ordinary property.
            Id(m => m.Codigo, "CLASPROD");
            Map(m => m.Id, "ID");
            Map(m => m.Descricao, "DESCR");
            Map(m => m.Analitico, "ANAL");
            Map(m => m.SaiNaLista, "SAINALISTA");
            Map(m => m.Ativa, "ATIVA");
            Map(m => m.Similaridade, "SIMILARIDADE");
            Map(m => m.PagaComissaoIndicadorOferta, "PAGACOMISSAOINDOFERTA");
            Map(m => m.DescricaoDetalhada, "DESCRDETALHADA");
            Map(m => m.AtualizadoEm, "ATUALIZADOEM");
            Map(m => m.CodigoGNRE, "CODIGO_GNRE");
        }
    }

    public class CategoriaECommerceMap : FluentNHibernate.Mapping.ClassMap<CategoriaECommerce>
    {
        public CategoriaECommerceMap()
        {
            Table("CATEGORIA_ECOMMERCE");

            DynamicUpdate();

            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.Codigo, "CODIGO");
            Map(m => m.OidPlataforma, "RPLATAFORMA");
            Map(m => m.Nome, "NOME");
            // IdCategoriaPai is stored in RSUPER, a plain value holding the parent category's key
            // rather than a mapped reference, so loading it does not fetch the parent.
            Map(m => m.IdCategoriaPai, "RSUPER");
        }
    }

    public class DepartamentoECommerceMap : FluentNHibernate.Mapping.ClassMap<DepartamentoECommerce>
    {
        public DepartamentoECommerceMap()
        {
            Table("DEPARTAMENTO_ECOMMERCE");

            DynamicUpdate();

            // The identifier property here is IdCategoria, mapped to the ID column.
            Id(m => m.IdCategoria, "ID").GeneratedBy.Identity();
            Map(m => m.Codigo, "CODIGO");
            Map(m => m.OidPlataforma, "RPLATAFORMA");
            Map(m => m.Nome, "NOME");
        }
    }

    public class SubCategoriaECommerceMap : FluentNHibernate.Mapping.ClassMap<SubCategoriaECommerce>
    {
        public SubCategoriaECommerceMap()
        {
            Table("SUBCATEGORIA_ECOMMERCE");

            DynamicUpdate();

            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.Codigo, "CODIGO");
            Map(m => m.OidPlataforma, "RPLATAFORMA");
            Map(m => m.Nome, "NOME");
        }
    }

    public class MarcaECommerceMap : FluentNHibernate.Mapping.ClassMap<MarcaECommerce>
    {
        public MarcaECommerceMap()
        {
            Table("MARCA_ECOMMERCE");

            DynamicUpdate();

            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.Codigo, "CODIGO");
            Map(m => m.OidPlataforma, "RPLATAFORMA");
            Map(m => m.Nome, "NOME");
        }
    }

    public class HistoricoPesquisaMap : FluentNHibernate.Mapping.ClassMap<HistoricoPesquisa>
    {
        public HistoricoPesquisaMap()
        {
            // The schema prefix is part of the table string, so NHibernate emits it as
            // web.HistoricoPesquisa in SQL.
            Table("web.HistoricoPesquisa");

            // Without explicit column names, each property maps to a column of the same name, and
            // the key uses Fluent's default generator for its type.
            Id(m => m.Id);
            Map(m => m.TipoPesquisa);
            Map(m => m.Usuario);
            Map(m => m.Filtro);
            Map(m => m.Data);
            Map(m => m.Selecionado);
            Map(m => m.OidCliente);
            Map(m => m.CodVendedor);
        }
    }

    public class ImagemProdutoMap : FluentNHibernate.Mapping.ClassMap<ImagemProduto>
    {
        public ImagemProdutoMap()
        {
            Table("IMAGEMPRODUTO");
            // Image rows are second-level cached like the classification map above, with the same
            // configuration requirement.
            Cache.ReadWrite();
            Id(m => m.Codigo, "ID").GeneratedBy.Identity();
            // The product reference is a lazy many-to-one on CODPRO. Reading Produto triggers a
            // separate SELECT when the proxy is first used, rather than a join with the image
            // query.
            References(m => m.Produto, "CODPRO").LazyLoad().Fetch.Select();
            Map(m => m.Nome, "NOME");
            Map(m => m.Ordem, "ORDEM");
            // The Caminho property is stored in the IMAGEM column.
            Map(m => m.Caminho, "IMAGEM");
        }
    }

}
