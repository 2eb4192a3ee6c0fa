/*
 * Specifies how Transform and TransformList copy an entity into a contract and back. Properties
 * with equal names are copied directly, and Map attributes pull values along dotted paths of the
 * source graph. Nested lists are converted item by item, enums become their names, and MapIgnore
 * leaves a property untouched. Vendedor and Carteira act as sources, and the contracts cover
 * inheritance with a hidden property, default values for null paths, and mappings chosen by the
 * name of the origin type.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Reflection;
using GalraRo.Data.Pagging;
using Xunit;

namespace GalraRo.Tests.Core
{
    /// <summary>
    /// Entity to contract and back, as the services do with Transform/TransformList.
    /// </summary>
    public class TransformTests
    {
        public enum Situacao { Ativo = 1, Inativo = 2 }

        public class Pessoa : ObjectBase
        {
            public virtual int Codigo { get; set; }
            public virtual string Nome { get; set; }
        }

        public class Filial : ObjectBase
        {
            public virtual int Oid { get; set; }
            public virtual string Codigo { get; set; }
            public virtual string Descricao { get; set; }
        }

        public class Vendedor : ObjectBase
        {
            public virtual string CodigoVendedor { get; set; }
            public virtual string Nome { get; set; }
            public virtual Pessoa Pessoa { get; set; }
            public virtual Filial Filial { get; set; }
            public virtual int? UltimoNumeroPedido { get; set; }
            public virtual Situacao Situacao { get; set; }
            public virtual IList<Filial> Filiais { get; set; }
            public virtual bool LidoDuranteTransformacao { get; set; }
            /// <summary>
            /// Shows whether the entity is inside a transformation, so the tests can see that
            /// Transforming is true while properties are read and false afterwards.
            /// </summary>
            public virtual string Observado => Transforming ? "transformando" : "fora";
        }

        public class Carteira : ObjectBase
        {
            public virtual Pessoa Cliente { get; set; }
            public virtual decimal Total { get; set; }
        }

        public class VendedorBaseContract : ContractBase
        {
            public string CodigoVendedor { get; set; }
            public string Nome { get; set; }
            /// <summary>
            /// A dotted path follows references, and a null link on the way leaves the contract
            /// value at its default.
            /// </summary>
            [Map("Filial.Codigo")] public string CodigoFilial { get; set; }
            [Map("Pessoa.Codigo")] public int Oid { get; set; }
            [Map("UltimoNumeroPedido")] public int? UltimoPedido { get; set; }
        }

        public class VendedorContract : VendedorBaseContract
        {
            [Map("Filial.Descricao")] public string Filial { get; set; }
            [Map("Filial.Oid")] public int OidFilial { get; set; }
            [Map("Pessoa.Nome")] public string NomePessoa { get; set; }
            /// <summary>
            /// Hides the base UltimoPedido with the same mapping, and the test checks that both the
            /// new and the base property receive 900.
            /// </summary>
            [Map("UltimoNumeroPedido")] public new int? UltimoPedido { get; set; }
        }

        public class FilialResumoContract : ContractBase
        {
            public string Codigo { get; set; }
            /// <summary>
            /// Nome reads the entity's Descricao, so each list item maps Descricao into Nome.
            /// </summary>
            [Map("Descricao")] public string Nome { get; set; }
        }

        public class VendedorResumoContract : ContractBase
        {
            public string Situacao { get; set; }
            public IList<FilialResumoContract> Filiais { get; set; }
            /// <summary>
            /// The DefaultValue applies when the path cannot be resolved, as with a null Pessoa.
            /// </summary>
            [Map("Pessoa.Nome", DefaultValue = "SEM NOME")] public string NomePessoa { get; set; }
            /// <summary>
            /// Each Map is bound to an origin type name: from Vendedor, Titular takes Nome, and
            /// from Carteira it takes Cliente.Nome.
            /// </summary>
            [Map("Nome", OriginTypeName = "Vendedor")]
            [Map("Cliente.Nome", OriginTypeName = "Carteira")]
            public string Titular { get; set; }
            /// <summary>
            /// Carteira.Total is a decimal, and the test expects 10.5m to arrive as the double
            /// 10.5.
            /// </summary>
            public double Total { get; set; }
            /// <summary>
            /// Stays null even though Vendedor has a CodigoVendedor of the same name.
            /// </summary>
            [MapIgnore] public string CodigoVendedor { get; set; }
            public string Observado { get; set; }
        }

        /// <summary>
        /// Builds a fully filled graph (Pessoa Codigo 42, Filial Oid 3 and Codigo F3, list branches
        /// F1 and F2, Situacao Inativo) that the tests read back through the mappings.
        /// </summary>
        private static Vendedor NovoVendedor() => new Vendedor
        {
            CodigoVendedor = "V01",
            Nome = "Ana",
            Pessoa = new Pessoa { Codigo = 42, Nome = "Ana Souza" },
            Filial = new Filial { Oid = 3, Codigo = "F3", Descricao = "Centro" },
            UltimoNumeroPedido = 900,
            Situacao = Situacao.Inativo,
            Filiais = new List<Filial> { new Filial { Codigo = "F1", Descricao = "Norte" }, new Filial { Codigo = "F2", Descricao = "Sul" } }
        };

        [Fact]
        public void ContratoRecebeOsCaminhosDoMapEOsNomesIguais()
        {
            var contrato = NovoVendedor().Transform<VendedorContract>();

            Assert.Equal("V01", contrato.CodigoVendedor);
            Assert.Equal("Ana", contrato.Nome);
            Assert.Equal(42, contrato.Oid);
            Assert.Equal("F3", contrato.CodigoFilial);
            Assert.Equal("Centro", contrato.Filial);
            Assert.Equal(3, contrato.OidFilial);
            Assert.Equal("Ana Souza", contrato.NomePessoa);
            Assert.Equal(900, contrato.UltimoPedido);
            Assert.Equal(900, ((VendedorBaseContract)contrato).UltimoPedido);
        }

        [Fact]
        public void CaminhoComNuloDeixaOPadraoOuODefaultValue()
        {
            var vendedor = NovoVendedor();
            // Nulling both references makes every path through them unresolvable, so Oid stays 0,
            // CodigoFilial is null and NomePessoa takes "SEM NOME".
            vendedor.Pessoa = null;
            vendedor.Filial = null;

            var contrato = vendedor.Transform<VendedorContract>();
            Assert.Equal(0, contrato.Oid);
            Assert.Null(contrato.CodigoFilial);
            Assert.Equal("SEM NOME", vendedor.Transform<VendedorResumoContract>().NomePessoa);
        }

        [Fact]
        public void ListasEnumsOrigemEIgnoradosSeguemOsAtributos()
        {
            var vendedor = NovoVendedor();
            var resumo = vendedor.Transform<VendedorResumoContract>();

            // Inativo, whose value is 2, reaches the string property as its name rather than its
            // number.
            Assert.Equal("Inativo", resumo.Situacao);
            Assert.Equal(new[] { "F1", "F2" }, new[] { resumo.Filiais[0].Codigo, resumo.Filiais[1].Codigo });
            Assert.Equal("Sul", resumo.Filiais[1].Nome);
            Assert.Equal("Ana", resumo.Titular);
            Assert.Null(resumo.CodigoVendedor);
            Assert.Equal("transformando", resumo.Observado);
            // The flag is cleared again once Transform returns.
            Assert.False(vendedor.Transforming);

            // The same contract built from another origin type picks the Carteira mapping of
            // Titular.
            var carteira = new Carteira { Cliente = new Pessoa { Nome = "Bruno" }, Total = 10.5m }.Transform<VendedorResumoContract>();
            Assert.Equal("Bruno", carteira.Titular);
            Assert.Equal(10.5, carteira.Total);
        }

        [Fact]
        public void ContratoVoltaParaEntidadePeloNomeEPeloMapSimples()
        {
            // In the reverse direction, UltimoPedido goes back to UltimoNumeroPedido. The dotted
            // Filial.Codigo path does not build a Filial, which stays null.
            var contrato = new VendedorContract { CodigoVendedor = "V9", Nome = "Caio", UltimoPedido = 77, CodigoFilial = "F1" };
            var vendedor = contrato.Transform<Vendedor>();

            Assert.Equal("V9", vendedor.CodigoVendedor);
            Assert.Equal("Caio", vendedor.Nome);
            Assert.Equal(77, vendedor.UltimoNumeroPedido);
            Assert.Null(vendedor.Filial);
        }

        [Fact]
        public void TransformListEPaginaTransformamCadaItem()
        {
            // The null item stays null at the same index, and the result keeps a count of 2.
            IList<ITransformable> lista = new List<ITransformable> { NovoVendedor(), null };
            var contratos = lista.TransformList<VendedorContract>();
            Assert.Equal(2, contratos.Count);
            Assert.Equal(42, contratos[0].Oid);
            Assert.Null(contratos[1]);
            // A null list gives null rather than an empty list.
            Assert.Null(((IList<Vendedor>)null).TransformList<VendedorContract>());

            // The arguments are start index 11, page size 10, row count 25, the entities and
            // actual page 2. The paging fields copy over and each entity inside is transformed.
            var pagina = new PageMessage<Vendedor>(11, 10, 25, new List<Vendedor> { NovoVendedor() }, 2)
                .Transform<PageMessage<VendedorContract>>();
            Assert.Equal(new[] { 11, 10, 25, 2 }, new[] { pagina.StartIndex, pagina.PageSize, pagina.RowsCount, pagina.ActualPage });
            Assert.Equal("F3", pagina.Entities[0].CodigoFilial);
        }
    }
}
