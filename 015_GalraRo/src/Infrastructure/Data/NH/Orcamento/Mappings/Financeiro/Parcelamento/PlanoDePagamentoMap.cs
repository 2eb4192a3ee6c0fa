/*
 * Maps the PLANODEPAGAMENTO table as a subclass table of PlanoDePagamento's base mapping, so each
 * plan spans the base table and this one, joined on OID. Financier, payment form and document type
 * are stored as required key columns. They are also exposed as read-only lazy references over
 * those same columns, so only the key properties write them. Installments and authorized branches
 * are inverse one-to-many collections, and saving a plan never cascades into them.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento;
using GalraRo.Entidades.Comum;
using System;
using System.Linq;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Financeiro.Parcelamento
{
    public class PlanoDePagamentoMap : SubclassMap<PlanoDePagamento>
    {
        public PlanoDePagamentoMap()
        {
            Table("PLANODEPAGAMENTO");
            DynamicUpdate();
            LazyLoad();
            // OID is both this table's primary key and the link to the base table row, so each
            // plan row needs a base row with the same OID.
            KeyColumn("OID");

            Map(x => x.OidFinanceira).Column("RFINANCEIRA").Not.Nullable();
            Map(x => x.OidFormaDePagar).Column("RFORMADEPAGAR").Not.Nullable();
            Map(x => x.OidTipoDeDocumento).Column("RTIPODEDOCUMENTO").Not.Nullable();

            Map(x => x.ValorMinimo).Column("VALORMINIMO");
            Map(x => x.TacEmpresa).Column("TACEMPRESA");
            Map(x => x.TacFinanceira).Column("TACFINANCEIRA");
            Map(x => x.Proprio).Column("PROPRIO");
            Map(x => x.Carencias).Column("CARENCIAS");
            Map(x => x.DescontoGerente).Column("DESCONTOGERENTE");
            Map(x => x.DescontoVendedor).Column("DESCONTOVENDEDOR");
            Map(x => x.Inicio).Column("INICIO");
            Map(x => x.Termino).Column("TERMINO");
            Map(x => x.SeguroEmpresa).Column("SeguroEmpresa").Not.Nullable();
            Map(x => x.SeguroFinanceira).Column("SeguroFinanceira").Not.Nullable();
            Map(x => x.AceitaSemJuros).Column("ACEITASEMJUROS");
            Map(x => x.CodigoIntegracao).Column("CODIGOINTEGRACAO");
            Map(x => x.MetodoCalculo).Column("METODOCALCULO");
            Map(x => x.PercentualRetencao).Column("PERCRETENCAO");
            Map(x => x.OidTipoDocumentoSemTef).Column("RTIPODOCUMENTOSEMTEF");
            Map(x => x.TaxaBancaria).Column("TAXABANCARIA");
            Map(x => x.ValorMaximo).Column("VALORMAXIMO");
            Map(x => x.TaxaJurosFinanceira).Column("TXJUROSFINANCEIRA");
            Map(x => x.TaxaJurosEmpresa).Column("TXJUROSEMPRESA");
            Map(x => x.Vendor).Column("VENDOR").Not.Nullable();
            Map(x => x.TxJurosComprador).Column("TXJUROSCOMPRADOR");
            Map(x => x.TaxaValorPresente).Column("TAXAVALORPRESENTE");
            Map(x => x.TaxaJurosComprador).Column("TAXAJUROSCOMPRADOR");
            #region Collections
            // Installments load with the plan through a separate select, ordered by NOME. Because
            // the collection is Inverse, this side never writes RPLANODEPAGAMENTO; the link is
            // written only from the installment side.
            HasMany(x => x.Parcelas)
                .KeyColumn("RPLANODEPAGAMENTO")
                .Inverse()
                .OrderBy("NOME")
                .Not.LazyLoad()
                .NotFound.Ignore()
                .Fetch.Select()
                .Cascade.None();

            // Authorized branches are linked through RITEM and, unlike Parcelas, load only when
            // first accessed.
            HasMany(x => x.FiliaisAutorizadas)
                .KeyColumn("RITEM")
                .Inverse()
                .LazyLoad()
                .NotFound.Ignore()
                .Fetch.Select()
                .Cascade.None();

            #endregion


            // Read-only because OidFormaDePagar already writes RFORMADEPAGAR, so assigning
            // FormaDePagamento alone does not change the stored key. A missing row gives null.
            References(m => m.FormaDePagamento, "RFORMADEPAGAR")
                    .NotFound.Ignore()
                    .ReadOnly()
                    .Cascade.None()
                    .LazyLoad();

            References(m => m.TipoDeDocumento, "RTIPODEDOCUMENTO")
                    .NotFound.Ignore()
                    .ReadOnly()
                    .Cascade.None()
                    .LazyLoad();

            References(m => m.Financeira, "RFINANCEIRA")
                .NotFound.Ignore()
                .ReadOnly()
                .Cascade.None()
                .LazyLoad();
        }
    }
}
