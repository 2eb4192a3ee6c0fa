/*
 * Filter contract whose only criterion is the service type id IdTipoServico.
 */
using GalraRo.Core;

namespace GalraRo.Domain.Orcamento.Contracts.AgendamentoServico
{
    public partial class FiltrosAgendamentoServicoContract : ContractBase
    {
        public virtual int IdTipoServico
        {
            get;
            set;
        }
    }
}
