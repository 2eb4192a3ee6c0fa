/*
 * Maps PedidoCompra onto table PEDIFORCAD: the order number is a database identity, dozens of
 * scalar columns hold supplier, dates, amounts, discount percentages, freight and tax data, and
 * two associations tie the order to its items and its branch. Precision and Scale size numeric
 * columns and Length sizes string columns in the schema NHibernate builds from this map.
 * DynamicUpdate makes each UPDATE carry only the columns that changed, so two sessions editing
 * different fields of one order do not overwrite each other's columns.
 */
using System;
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Compra;
using GalraRo.Entidades.Compra;
using GalraRo.Entidades.Empresa;
using System.Linq;

namespace GalraRo.Compra.Repositorios.Mapeamentos
{
    public class PedidoCompraMap : ClassMap<PedidoCompra>
    {
        public PedidoCompraMap()
        {
            Table("PEDIFORCAD");

            DynamicUpdate();
            // Class-level lazy loading lets NHibernate hand out an uninitialised proxy for an
            // order, which requires PedidoCompra members to be overridable so the proxy can
            // subclass it.
            LazyLoad();

            // The database assigns NUMPED on insert, so NHibernate runs the INSERT as soon as a
            // new order is saved in order to read back the generated number.
            Id(x => x.NumeroPedido)
                .GeneratedBy.Identity()
                .Column("NUMPED");

            Map(x => x.OidFornecedor)
                .Column("CODFOR")
                .Precision(10);

            Map(x => x.CodigoRepresentante)
                .Column("CODREP")
                .Length(5);

            Map(x => x.PrevisaoRecebimento)
                .Column("DTPREVREC");
            
            // Money columns use Precision(15) with Scale(2): 15 digits in total, two after the
            // decimal point, so the largest storable value is 9999999999999.99.
            Map(x => x.ValorPedido)
                .Column("VALPED")
                .Precision(15)
                .Scale(2);
            Map(x => x.ValorEntrada)
                .Column("VALENTRAD")
                .Precision(15)
                .Scale(2);
            Map(x => x.Desconto)
                .Column("DESCONTO")
                .Precision(15)
                .Scale(2);
            Map(x => x.QuantidadePagamentos)
                .Column("QTPAG")
                .Precision(5); 

            Map(x => x.PrimeiroPagamento)
                .Column("DTPRIPAG"); 

            Map(x => x.DataPedido)
                .Column("DTPEDIDO");

            Map(x => x.Observacao)
                .Column("OBS")
                .Length(100);

            Map(x => x.NumeroOrdemNota)
                .Column("NUMORD")
                .Precision(10);

            Map(x => x.TpO)
                .Column("TPO")
                .Length(30);


            // FILIAL is also the join column of the Filial reference at the end; this property is
            // the one that writes it.
            Map(x => x.CodigoFilial)
                .Column("FILIAL")
                .Length(2);

            Map(x => x.Referencia)
                .Column("REFERENCIA")
                .Length(15);

            Map(x => x.MoedaDeCorrecao)
                .Column("MOEDCOR")
                .Precision(10);

            Map(x => x.DataAtualizacao)
                .Column("DATAATU");

            Map(x => x.OidCondicaoPagamento)
                .Column("CONDPAG")
                .Precision(10);

            Map(x => x.CodigoComprador)
                .Column("COMPRADOR")
                .Length(2);

            Map(x => x.DespesaInclusa)
                .Column("DESPINCL")
                .Precision(15)
                .Scale(2);

            Map(x => x.DespesaNaoInclusa)
                .Column("DESPNINCL")
                .Precision(15)
                .Scale(2);
            
            Map(x => x.Frete)
                .Column("VALFRETE")
                .Precision(15)
                .Scale(2);

            // Percentages use Precision(6) with Scale(2), allowing up to 9999.99; a 12.5% discount
            // is stored as 12.50.
            Map(x => x.PercentualDesconto)
                .Column("PERCDESC")
                .Precision(6)
                .Scale(2);

            Map(x => x.PrevisaoFaturamento)
                .Column("DTPREVFAT");

            Map(x => x.CIF)
                .Column("CIF")
                .Length(1);
            
            Map(x => x.PercentualFrete)
                .Column("PERCFRETE")
                .Precision(6)
                .Scale(2);

            Map(x => x.TipoFrete)
                .Column("TIPOFRETE")
                .Length(1);

            // PERDESC1 to PERDESC10 are ten independent discount percentages of the same size;
            // this map only stores them and does not combine them.
            Map(x => x.PercentualDesconto1)
                .Column("PERDESC1")
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualDesconto2)
                .Column("PERDESC2")
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualDesconto3)
                .Column("PERDESC3")
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualDesconto4)
                .Column("PERDESC4")
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualDesconto5)
                .Column("PERDESC5")
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualDesconto6)
                .Column("PERDESC6")
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualDesconto7)
                .Column("PERDESC7")
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualDesconto8)
                .Column("PERDESC8")
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualDesconto9)
                .Column("PERDESC9")
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualDesconto10)
                .Column("PERDESC10")
                .Precision(6)
                .Scale(2);
            Map(x => x.TaxaFinanceira)
                .Column("TXFINAN")
                .Precision(6)
                .Scale(2);

            Map(x => x.TaxaVendor)
                .Column("TXVENDOR")
                .Precision(6)
                .Scale(2);

            Map(x => x.TelefoneTransportadora)
                .Column("TRANSFONE")
                .Length(17);

            Map(x => x.NomeContatoTransportadora)
                .Column("TRANSCONT")
                .Length(20);

            Map(x => x.Deposito)
                .Column("DEPOSITO")
                .Length(1);

            Map(x => x.TipoPedido)
                .Column("TIPPED")
                .Length(2);

            Map(x => x.TipoAlteracao)
                .Column("TIPALT")
                .Length(2);

            Map(x => x.LocalEntrega)
                .Column("LOCENT")
                .Length(30);

            Map(x => x.NumeroRA)
                .Column("NUMRA")
                .Precision(6)
                .Scale(2);

            Map(x => x.SequenciaAlteracao)
                .Column("SEQALT")
                .Length(3);

            Map(x => x.Observacao2)
                .Column("OBS2")
                .Length(100);

            Map(x => x.Observacao3)
                .Column("OBS3")
                .Length(100);

            Map(x => x.CentroCusto)
                .Column("CCUSTO")
                .Length(5);

            Map(x => x.DataCancelamento)
                .Column("dtcancel");

            // Length(Int32.MaxValue) makes NHibernate treat TextoTecnico as unbounded large text
            // instead of a sized string column.
            Map(x => x.TextoTecnico)
                .Column("TextoTecnico")
                .Length(Int32.MaxValue);

            // TipoAlteracao above maps to TIPALT, while OidTipoAlteracao maps to the separate
            // column named TipoAlteracao. Not.Nullable marks this column and
            // OIDPESSOAREPRESENTANTE as NOT NULL in the generated schema.
            Map(x => x.OidTipoAlteracao)
                .Column("TipoAlteracao")
                .Not.Nullable()
                .Precision(10);

            Map(x => x.OidPessoaRepresentante)
                .Column("OIDPESSOAREPRESENTANTE")
                .Not.Nullable()
                .Precision(10);

            Map(x => x.BaseSubstituicaoTributaria)
                .Column("BASESTRIB")
                .Precision(18)
                .Scale(2);

            // Precision(1) gives a single-digit numeric column, such as 0 or 1; CONTRATO below
            // uses the same size.
            Map(x => x.FretePorPeso)
                .Column("FRETEPORPESO")
                .Precision(1);

            Map(x => x.ValorSubstituicaoTributaria)
                .Column("VALSUBSTRI")
                .Precision(18)
                .Scale(2);

            Map(x => x.SituacaoManutencao)
                .Column("SITMANUT")
                .Length(1);

            Map(x => x.Exportado)
                .Column("EXPORTADO")
                .Length(1);

            Map(x => x.CodigoDeposito)
                .Column("CODIGODEPOSITO")
                .Length(5);

            Map(x => x.Contrato)
                .Column("CONTRATO")
                .Precision(1);

            // CotacaoMoeda keeps five decimal places, such as 5.12345, whereas the money columns
            // keep two.
            Map(x => x.CotacaoMoeda)
                .Column("COTACAOMOEDA")
                .Precision(18)
                .Scale(5);

            Map(x => x.DescontoEspecialNota)
                .Column("DESCONTOESPECIALNOTA")
                .Precision(13)
                .Scale(2);

            Map(x => x.MoedaCompra)
                .Column("MOEDACOMPRA")
                .Precision(10);

            // Items are found through their own NUMPED column holding this order's number. The
            // collection loads by a separate SELECT on first access, and NotFound.Ignore turns a
            // missing target row into an absent entry instead of an error.
            HasMany(x => x.Itens)
                .LazyLoad()
                .Fetch.Select()
                .NotFound.Ignore()
                .KeyColumn("NUMPED");

            // Filial is joined by matching FILIAL against the branch's Codigo property rather than
            // its id. ReadOnly stops this reference from writing FILIAL, which CodigoFilial
            // already maps; NHibernate rejects a column written by two properties. A FILIAL with
            // no matching branch yields a null Filial.
            References(x => x.Filial, "FILIAL")
                .PropertyRef(m => m.Codigo)
                .LazyLoad()
                .Fetch.Select()
                .NotFound.Ignore()
                .ReadOnly();
        }
    }
}
