/*
 * Reduced form of ComposicaoContract keyed by Id and IdPesquisa, keeping the type, calculation and
 * Valor fields but no order or supplier references.
 */
using GalraRo.Core;

namespace GalraRo.Domain.Orcamento.Contracts.AgendamentoServico
{
    public partial class ComposicaoFuturoContract : ContractBase
    {
        public virtual int Id { get; set; }

        public virtual int IdPesquisa { get; set; }

        public virtual int OidTipoPesquisa { get; set; }

        public virtual int OidCalculo { get; set; }

        public virtual double Valor { get; set; }

          
    }
}
