/*
 * Tells whether a payment form is paid in one cash installment. It reads one installment of that
 * form that has the cash type and checks its fields.
 */
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Linq;
using System.Linq;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Financeiro
{
    public class ParcelaFormaDePagarRepository : RepositoryBase<ParcelaFormaDePagar>, IParcelaFormaDePagarRepository
    {
        public bool VerificarFormaPagamentoAVista(int oidFormaDePagar)
        {
            var ret = false;
            var parcela = Session.QueryOver<ParcelaFormaDePagar>().Where(x => x.OidFormaDePagar == oidFormaDePagar).Where(x => x.Tipo == (int)GalraRo.Financeiro.TipoParcela.Vista).Take(1).SingleOrDefault();
            // True only for order 1, 0 days and 100 percent. A missing row or any other values
            // give false.
            if (parcela != null)
                ret = (parcela.Ordem == 1 && parcela.Dias == 0 && parcela.Percentual == 100);
            return ret;
        }
    }
}
