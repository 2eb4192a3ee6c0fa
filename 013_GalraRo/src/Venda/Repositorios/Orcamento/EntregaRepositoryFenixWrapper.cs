/*
 * Lists a quote's delivery routes by calling ObterListaRoteiroEntrega, with no arguments, on the
 * oEndereco member of the quote's remote class, through InvokeContext2 for the current user.
 */
namespace GalraRo.Venda.Repositorios.Orcamento
{
  using System.Collections.Generic;
  using System.Linq;
  using Entidades.Transporte;
  using Integracao.Fenix;
  using GalraRo.Repositorios.Venda.Orcamento;
  using Core;
  using Domain.Orcamento.Contracts.Venda.Orcamento;

  public class EntregaRepositoryFenixWrapper : RepositoryBase, IEntregaRepository
  {
    public IList<RoteiroEntrega> Listar(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
    {
      using (var context = InvokeContext2.GetForCurrentUser())
      {
        var ofdic = context.CallInstanceMethodGetPageMessage<RoteiroEntrega>(orcamento.DynamicInstanceClass, "ObterListaRoteiroEntrega", null, "oEndereco");
        // Returns null, not an empty list, when the result of ._() or its Entities is null.
        return ofdic._()?.Entities?.ToList();
      }
    }
  }
}
