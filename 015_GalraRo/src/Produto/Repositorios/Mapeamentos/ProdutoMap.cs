/*
 * Maps the product entity to the PRODUTOCAD table with Fluent NHibernate. It also pulls in two
 * secondary tables, COMPLEMENTOPRODUTO for extra columns and PRODGESCAD for one concatenated text,
 * plus lazily loaded references and child collections keyed by CODPRO. Every loaded row gets a
 * constant discriminator taken from FenixConfig.Sistema, so the subclass NHibernate builds depends
 * on configuration, not on row data. Several columns are mapped twice, once as a writable scalar
 * and once read-only, so only one mapping writes each column. ExisteImagem is computed in SQL by
 * counting matching IMAGEMPRODUTO rows and is never written.
 */
namespace GalraRo.Produto.Repositorios.Mapeamentos
{
    using GalraRo.Entidades.Comum;
    using GalraRo.Entidades.Produto;
    using GalraRo.Entidades.Produto.Estoque;
    using GalraRo.Entidades.Produto.Preco;
    using GalraRo.Entidades.Produto.Lote;
    using FluentNHibernate;
    using FluentNHibernate.Mapping;
    using GalraRo.Core;
    using GalraRo.Domain.Orcamento.Entities.Produto;
    using GalraRo.Domain.Orcamento.Entidades.NH.Produto;

    /// <summary>
    /// Fluent NHibernate builds the class mapping from the calls made in the constructor; nothing
    /// here runs per query.
    /// </summary>
    public class ProdutoMap : ClassMap<Entidades.Produto.Produto>
    {
        /// <summary>
        /// FenixConfig.Sistema is read when this constructor runs, so the discriminator literal is
        /// fixed once the mappings are built.
        /// </summary>
        public ProdutoMap()
        {
            // The id, the scalar columns, the references and the collections below all belong to
            // this table, except those declared inside the two Join blocks.
            Table("PRODUTOCAD");

            // With dynamic update, an UPDATE lists only the columns whose values changed since
            // load, instead of all columns of this wide table.
            DynamicUpdate();
            // Class-level lazy loading makes NHibernate hand out proxies, so the entity's mapped
            // members must be overridable for the proxy to intercept them.
            LazyLoad();

            // chave primaria
            Id(m => m.Codigo, "CODPRO").GeneratedBy.Assigned();

            // discrimina em qual sistema a classe esta
            DiscriminateSubClassesOnColumn(string.Empty).Formula($"'{FenixConfig.Sistema}'");

            // propriedades
            Map(m => m.Referencia, "CODINTERNO").Nullable();
            Map(m => m.Descricao, "DESCR").Nullable();           
            // Unidade1 to Unidade3 hold the raw unit codes and are the writable side of UNID1 to
            // UNID3; the UnidadeMedida references below read the same columns without writing
            // them.
            Map(m => m.Unidade1, "UNID1").Nullable();
            Map(m => m.Unidade2, "UNID2").Nullable();
            Map(m => m.Unidade3, "UNID3").Nullable();
            // Preco is the only writable mapping of PRECOVEN.
            Map(m => m.Preco, "PRECOVEN");       
            // PrecoOriginal reads the same PRECOVEN column but is excluded from INSERT and UPDATE,
            // so it keeps the loaded value while Preco is edited, and the column is not written
            // twice.
            Map(m => m.PrecoOriginal, "PRECOVEN").Not.Insert().Not.Update();
            Map(m => m.Modelo, "MODELO").Nullable();
            Map(m => m.Status, "STATUS").Nullable();
            Map(m => m.Status2, "STATUS2").Nullable();
            Map(m => m.Status3, "STATUS3").Nullable();
            Map(m => m.Status4, "STATUS4").Nullable();
            Map(m => m.Status5, "STATUS5").Nullable();
            Map(m => m.PrecoCompra, "PRECOCOMP").Nullable();
            Map(m => m.FatorConversao, "FACONV").Nullable();
            Map(m => m.FatorConversaoUnidade3, "FACONV3").Nullable();
            Map(m => m.DigitoVerificador, "DV").Nullable();
            Map(m => m.ComissaoVenda, "COMISVENDA").Nullable();
            Map(m => m.CodigoMensagem, "CM").Nullable();
            Map(m => m.DataCadastro, "DTCADAST").Nullable();
            Map(m => m.Origem, "ORIGEM").Nullable();
            Map(m => m.PesoLiquido, "PESOUNIT").Nullable();
            Map(m => m.ClassificacaoFiscal, "CF").Nullable();
            Map(m => m.AliquotaICMS, "ALIQICMS").Nullable();
            Map(m => m.FlagEtiqueta, "FLAGETIQ").Nullable();
            Map(m => m.TextoNotaFiscal, "TEXTONF").Nullable();
            Map(m => m.BloqueiaProduto, "BLOQPROD").Nullable();
            Map(m => m.CodigoNCM, "CODIGONCM").Nullable();
            Map(m => m.VendaSemQuantidadeDisponivel, "SEMDISP").Nullable();
            Map(m => m.CadastroFranquia, "CADASTROFRANQUIA").Nullable();
            Map(m => m.CodigoNatureza, "CODNATU").Nullable();
            Map(m => m.Tipo, "TIPO").Nullable();
            Map(m => m.Serie, "SERIE").Nullable();
            Map(m => m.ControleLote, "CONTROLELOTE").Nullable();
            Map(m => m.PaisOrigem, "PAISORIGEM").Nullable();
            Map(m => m.CodigoBarrasEmbalagem, "CODBARRASEMB").Nullable();
            Map(m => m.QuantidadeEmbalagem, "QTEMBALAGEM").Nullable();
            Map(m => m.QuantidadeVolume, "QTVOLUME").Nullable();
            Map(m => m.TemEstocagem, "TEMESTOCAGEM").Nullable();
            Map(m => m.MargemLuc, "MARGEMLUC").Nullable();
            Map(m => m.DtUltRea, "DTULTREA").Nullable();
            // Declared not-null in the mapping, unlike most neighbouring columns; IcmUltimaCompra
            // below is the same.
            Map(m => m.QuantidadeUltimaCompra).Column("qtultcomp").Not.Nullable();
            Map(m => m.DataUltimaCompra).Column("dtultcomp");
            Map(m => m.IcmUltimaCompra).Column("icmultcomp").Not.Nullable();
            // ConfereProduto and CodigoComprador set no nullability, so they fall back to the
            // mapping default.
            Map(x => x.ConfereProduto).Column("confCodigo");
            Map(x => x.CodigoComprador).Column("comprador");

            // campos calculados
            Map(m => m.ExisteImagem).Formula("(select case when count(*) > 0 then 1 else 0 end from IMAGEMPRODUTO i where i.CODPRO = CODPRO)").Not.Insert().Not.Update();

            // referencias
            References(m => m.Disponibilidade, "DISPONIBILIDADE").Nullable().LazyLoad().Fetch.Select();
            // Lazy references with select fetching load the related row with a separate query only
            // when the property is first used.
            References(m => m.Fornecedor, "CODFOR").Nullable().LazyLoad().Fetch.Select();
            References(m => m.Classe, "CLASPROD").Nullable().LazyLoad().Fetch.Select();

            // unidade 1
            References(m => m.UnidadeMedida1, "UNID1")
                .PropertyRef(nameof(UnidadeMedida.Sigla))
                .NotFound.Ignore().Nullable().LazyLoad().ReadOnly().Fetch.Select();

            // unidade 2
            References(m => m.UnidadeMedida2, "UNID2")
                .PropertyRef(nameof(UnidadeMedida.Sigla))
                .NotFound.Ignore().Nullable().LazyLoad().ReadOnly().Fetch.Select();

            // unidade 3
            References(m => m.UnidadeMedida3, "UNID3")
                .PropertyRef(nameof(UnidadeMedida.Sigla))
                .NotFound.Ignore().Nullable().LazyLoad().ReadOnly().Fetch.Select();


            // colecoes
            HasMany(m => m.Estoques)
                .KeyColumn("CODPRO")
                .Inverse()
                .LazyLoad()
                .Fetch.Select();

            // Images are held in the private field _imagens, reached through Reveal.Member.
            // All-delete-orphan cascades saves and deletes from the product, and deletes an image
            // that is removed from the collection. The collection is not inverse, so the product
            // side writes CODPRO.
            HasMany<ImagemProduto>(Reveal.Member<Entidades.Produto.Produto>("_imagens"))
                .KeyColumn("CODPRO")
                .LazyLoad()
                .Fetch.Select()
                .Cascade.AllDeleteOrphan();

            // Not inverse and without cascade: the product side updates the CODPRO key of the area
            // rows, but the area entities themselves must be saved on their own.
            HasMany(m => m.AreasVenda)
                .KeyColumn("CODPRO")
                .LazyLoad()
                .Fetch.Select();

            // Inverse collections leave the CODPRO value to the child mapping, so adding an item
            // here alone writes nothing; Lotes and Embalagens below work the same way.
            HasMany(m => m.OutrasReferencias)
                .KeyColumn("CODPRO")
                .Inverse()
                .LazyLoad()
                .Fetch.Select();

            HasMany(m => m.Lotes)
                .KeyColumn("CODPRO")
                .Inverse()
                .LazyLoad()
                .Fetch.Select();

            HasMany(m => m.Embalagens)
                .KeyColumn("CODPRO")
                .Inverse()
                .LazyLoad()
                .Fetch.Select();

            // Keyed on CODPROSUPER instead of CODPRO: the children are rows whose parent product
            // is this one.
            HasMany(m => m.ProdutosAgregado)
                .KeyColumn("CODPROSUPER")
                .LazyLoad()
                .Fetch.Select();

            // COMPLEMENTOPRODUTO is a secondary table sharing the product key; its columns appear
            // as ordinary properties of the entity.
            Join("COMPLEMENTOPRODUTO", j =>
            {
                // Optional join is fetched with an outer join in the same SELECT, so a product
                // without a complement row still loads, with these properties null; on insert
                // NHibernate writes a complement row only when some of these properties are
                // non-null.
                j.Fetch.Join().Optional();
                // CODPRO in COMPLEMENTOPRODUTO holds the product's Codigo and links the two rows.
                j.KeyColumn("CODPRO");

                j.Map(m => m.CodigoFabricante).Column("CODPROFABRICANTE").Nullable();
                j.Map(m => m.TaxaFinanceiraEspecial).Column("TAXAFINANCEIRAESPECIAL").Nullable();
                j.Map(m => m.QuantidadeMinimaVenda).Column("VENDAMINIMA").Nullable();
                j.Map(m => m.TipoComponente).Column("TIPOCOMPONENTE").Nullable();
                j.Map(m => m.DescricaoLonga).Column("DESCRICAOLONGA").Nullable();
                j.Map(m => m.CodigoCEST).Column("CODIGOCEST").Nullable();
                j.Map(m => m.TipoEntrega).Column("TIPOENTREGA").Nullable();
                j.Map(m => m.Observacao).Column("OBSERVACAO").Nullable();
                j.Map(m => m.MarkupMinimoVenda).Column("MARKUPMINVENDA").Nullable();
                j.Map(m => m.DescontoFabricante).Column("DESCFABRICANTE").Nullable();
                j.Map(m => m.ImprimirVolumeNotaFiscal).Column("IMPRIMIRVOLUMENF").Nullable();
                j.Map(m => m.Volume).Column("VOLUME").Nullable();
                j.Map(m => m.BloquearEncomenda).Column("BLOQUEARENCOMENDA").Nullable();
                j.Map(m => m.BloquearPesagem).Column("BLOQUEARPESAGEM").Nullable();
                j.Map(m => m.PrazoEntrega).Column("PRAZOENTREGA").Nullable();
                j.Map(m => m.CodigoEmbalagem).Column("CODEMBALAGEM").Nullable();
                j.Map(m => m.CodigoComponente).Column("CODCOMPONENTE").Nullable();
                j.Map(m => m.CodigoColecao).Column("CODCOLECAO").Nullable();
                j.Map(m => m.CodigoBase).Column("CODBASE").Nullable();
                j.Map(m => m.ProdutoControlado).Column("PRODUTOCONTROLADO").Nullable();
                j.Map(m => m.CodigoProdutoExterno).Column("CODPROEXTERNO").Nullable();
                j.Map(m => m.Embalagem).Column("EMBALAGEM").Nullable();
                j.Map(m => m.DataPrecoCompra).Column("DTATUPRECOCOMP").Nullable();
                j.Map(m => m.UnidadeCompra).Column("UNIDCOMPRA").Nullable();
                j.Map(m => m.PesoBruto).Column("PesoBruto").Nullable();
                j.Map(m => m.FatorConversaoUnidade4).Column("FACONV4").Nullable();
                // ATUALIZADOEM is mapped as a plain nullable column, so it is only updated when
                // the entity's property is set.
                j.Map(m => m.DataUltimaAlteracaoCadastro).Column("ATUALIZADOEM").Nullable();
                j.Map(m => m.AlturaCM).Column("ALTURACM").Nullable();
                j.Map(m => m.LarguraCM).Column("LARGURACM").Nullable();
                j.Map(m => m.ComprimentoCM).Column("COMPRIMENTOCM").Nullable();
                // Unidade4 is the writable side of UNID4; UnidadeMedida4 below only reads it.
                j.Map(m => m.Unidade4).Column("UNID4").Nullable();
                j.Map(m => m.QuantidadeMinimaAmostra).Column("QUANTIDADEMINIMAAMOSTRA").Nullable();

                // referencias
                j.References(m => m.SistemaTintometrico, "SISTEMATINTOMETRICO").Nullable().LazyLoad().Fetch.Select();
                // Joins on UnidadeMedida.Sigla instead of the unit's id, is read-only so Unidade4
                // alone writes UNID4, and NotFound.Ignore gives null when no unit has that code
                // instead of failing. Units 1 to 3 are mapped the same way.
                j.References(m => m.UnidadeMedida4, "UNID4").PropertyRef(nameof(UnidadeMedida.Sigla)).Nullable().LazyLoad().NotFound.Ignore().ReadOnly().Fetch.Select();
            });

            // PRODGESCAD supplies only the computed TextoTecnico, so this join never inserts or
            // updates that table.
            Join("PRODGESCAD", j =>
            {
                j.Fetch.Join().Optional();
                // Each of texto01 to texto10 passes through isnull before the concatenation. If
                // texto01 is 'Aço ' and the rest are null, TextoTecnico is 'Aço '. A product with
                // no PRODGESCAD row yields an empty string through the outer join.
                j.KeyColumn("CODPRO");

                // campos calculados
                j.Map(m => m.TextoTecnico).Formula("(isnull(texto01,'') + isnull(texto02,'') + isnull(texto03,'') + isnull(texto04,'') + isnull(texto05,'') + isnull(texto06,'') + isnull(texto07,'') + isnull(texto08,'') + isnull(texto09,'') + isnull(texto10,''))").Not.Insert().Not.Update();
            });
        }
    }
}
