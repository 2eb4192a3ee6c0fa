/*
 * Declares two payment-plan data classes. PlanoDePagamento extends Item and reaches its repository
 * through a static property. On first use, that property resolves IPlanoDePagamentoRepository from
 * the object factory and caches it for all later calls. ParcelaPlanoPagamento derives from
 * DomainBaseRepository with IParcelaPlanoPagamentoRepository, carries OidPlanoDePagamento as a
 * plain integer, and holds its own list of CarenciaParcelaPlanoPagamento. Neither class adds logic
 * beyond storing properties.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento
{
    public class PlanoDePagamento : Item
    {
        /// <summary>
        /// The empty constructor leaves Parcelas, FiliaisAutorizadas and every reference null until
        /// they are assigned.
        /// </summary>
        public PlanoDePagamento() {}
        
        public virtual int  OidFinanceira { get; set; }
		public virtual int  OidFormaDePagar { get; set; }
		public virtual int  OidTipoDeDocumento { get; set; }
		public virtual decimal? ValorMinimo { get; set; }
		public virtual decimal? TacEmpresa { get; set; }
		public virtual decimal? TacFinanceira { get; set; }
		public virtual bool? Proprio { get; set; }
		/// <summary>
		/// Carencias is plain text here, unlike the Carencias list on ParcelaPlanoPagamento.
		/// </summary>
		public virtual string  Carencias { get; set; }
		public virtual decimal? DescontoGerente { get; set; }
		public virtual decimal? DescontoVendedor { get; set; }
		public virtual DateTime? Inicio { get; set; }
		public virtual DateTime? Termino { get; set; }
		/// <summary>
		/// SeguroEmpresa and SeguroFinanceira are non-nullable double, while most rates here are
		/// nullable decimal. Arithmetic that mixes them needs an explicit conversion.
		/// </summary>
		public virtual double SeguroEmpresa { get; set; }
		public virtual double SeguroFinanceira { get; set; }
		public virtual bool? AceitaSemJuros { get; set; }
		public virtual string  CodigoIntegracao { get; set; }
		public virtual int? MetodoCalculo { get; set; }
		public virtual double? PercentualRetencao { get; set; }
		public virtual int? OidTipoDocumentoSemTef { get; set; }
		public virtual decimal? TaxaBancaria { get; set; }
		public virtual decimal? ValorMaximo { get; set; }
		public virtual decimal? TaxaJurosFinanceira { get; set; }
		public virtual decimal? TaxaJurosEmpresa { get; set; }
		public virtual bool Vendor { get; set; }
		public virtual decimal? TxJurosComprador { get; set; }
		public virtual double? TaxaValorPresente { get; set; }
		public virtual decimal? TaxaJurosComprador { get; set; }
        public virtual IList<ParcelaPlanoPagamento> Parcelas { get; set; }
        public virtual IList<FilialAutorizadaPlanoDePagamento> FiliaisAutorizadas { get; set; }
        public virtual GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.FormaPagamento FormaDePagamento { get; set; }
        public virtual TipoDeDocumento TipoDeDocumento { get; set; }
        public virtual Pessoa Financeira { get; set; }
        protected virtual Item Item { get; set; }

        /// <summary>
        /// Because the field is static, one cached repository is shared by all PlanoDePagamento
        /// instances, and once set it is never replaced.
        /// </summary>
        private static Domain.Orcamento.Interfaces.Repositories.Financeiro.Parcelamento.IPlanoDePagamentoRepository _repository;
        public static Domain.Orcamento.Interfaces.Repositories.Financeiro.Parcelamento.IPlanoDePagamentoRepository Repository
        {
            // The ?? operator calls GetObject only while the field is null. The first result is
            // stored and returned on every later access.
            get { return _repository ?? (_repository = Spring.ObjectFactory.GetObject<Domain.Orcamento.Interfaces.Repositories.Financeiro.Parcelamento.IPlanoDePagamentoRepository>()); }
        }
    }

    public class ParcelaPlanoPagamento : DomainBaseRepository<ParcelaPlanoPagamento, GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro.Parcelamento.IParcelaPlanoPagamentoRepository>
    {
        #region Construtores
        public ParcelaPlanoPagamento()
        {
        }
        
        #region Propriedades
        /// <summary>
        /// The protected setter means only this class or a subclass can assign Oid.
        /// </summary>
        public virtual int Oid { get; protected set; }
        /// <summary>
        /// This links to the plan by its key value only; there is no PlanoDePagamento reference
        /// here.
        /// </summary>
        public virtual int OidPlanoDePagamento { get; set; }
        public virtual string Nome { get; set; }
        public virtual decimal? FatorEntrada { get; set; }
        public virtual decimal? TaxaMes1 { get; set; }
        public virtual decimal? TaxaAno1 { get; set; }			
        public virtual decimal? ValorMinimo { get; set; }			
        public virtual decimal? TaxaMes2 { get; set; }			
        public virtual decimal? TaxaAno2 { get; set; }			
        public virtual decimal? ValorMaximo { get; set; }
        public virtual IList<CarenciaParcelaPlanoPagamento> Carencias { get; set; }
        #endregion
        #endregion
    }
}
