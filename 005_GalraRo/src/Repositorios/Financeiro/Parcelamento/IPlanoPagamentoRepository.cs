/*
 * Read access to payment plans, navigated by codes: all plans, the parcels of one plan and the
 * carências of one parcel. It also has a financing simulation that takes and returns the same
 * contract type.
 */
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using GalraRo.Financeiro.Contratos.Parcelamento;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Financeiro.Parcelamento
{
    [ObjectMap("PlanoPagamentoRepository")]
    [FenixWrapperDependent]
    public interface IPlanoPagamentoRepository
    {
        IList<PlanoPagamento> Listar();
        IList<CarenciaParcelaPlanoPagamento> ListarCarencias(int codigoParcela);
        IList<ParcelaPlanoPagamento> ListarParcelas(int codigoPlanoPagamento);
        SimularFinanciamentoContract SimularFinanciamento(SimularFinanciamentoContract simularFinanciamento);
    }
}
