/*
 * Declares the repository contract for ParcelaFormaDePagar, adding a yes-or-no check on one
 * payment form, given by its oid.
 */
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;
using GalraRo.Data;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro
{
    [ObjectMap("ParcelaFormaDePagarRepository")]
    public interface IParcelaFormaDePagarRepository : IRepositoryBase<ParcelaFormaDePagar>
    {
        bool VerificarFormaPagamentoAVista(int oidFormaDePagar);
    }
}
