/*
 * Persisted entity with no behaviour of its own. It holds an Oid that only this class or a
 * subclass can set, the OidParcelaPlano link, and nullable day, factor, rate and percentage
 * values, mixing decimal and double types.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro.Parcelamento;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento
{
    public class CarenciaParcelaPlanoPagamento : DomainBaseRepository<CarenciaParcelaPlanoPagamento, ICarenciaParcelaPlanoPagamentoRepository>
    {
        public virtual int Oid { get; protected set; }
       
        public virtual int OidParcelaPlano{ get; set; }
        
        public virtual int? Dias { get; set; }
        
        public virtual decimal? FatorFinanceira { get; set; }
        
        public virtual decimal? FatorEmpresa { get; set; }

        public virtual double? TaxaPadraoEmpresa { get; set; }
        
        public virtual decimal? PercentualDescontoMaximo { get; set; }
        
        public virtual double? PercenualRetencao { get; set; }

    }
}
