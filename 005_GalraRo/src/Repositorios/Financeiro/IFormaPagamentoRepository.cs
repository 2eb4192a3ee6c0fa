/*
 * Contract over FormaPagamento from the Parcelamento domain that does not inherit IRepositoryBase.
 * It lists every payment form, fetches one by code and tests whether a payment form oid is à
 * vista.
 */
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Financeiro
{
    [ObjectMap("FormaPagamentoRepository")]
    public interface IFormaPagamentoRepository
    {
        bool FormaDePagarAvista(int oidFormaDePagar);
        IList<FormaPagamento> Listar();
        FormaPagamento Obter(int codigo);
    }
}
