/*
 * Performs the same authorized-customer reads as AutorizadoRepository, but through InvokeContext2
 * for the current user. It addresses the remote object by the quote's DynamicInstanceClass, a
 * method name given as a string and the member path oClienteAutorizado.
 */
namespace GalraRo.Venda.Repositorios.Orcamento
{
  using System;
  using Entidades.Venda.Orcamento;
  using Integracao.Fenix;
  using GalraRo.Repositorios.Venda.Orcamento;
  using Venda.Contratos.Orcamento.Autorizado;
  using Comum.Contratos;
  using Core;
  using Data.Pagging;
  using Domain.Orcamento.Contracts.Venda.Orcamento;

  public class AutorizadoRepositoryFenixWrapper : RepositoryBase, IAutorizadoRepository
  {
    private const string ClienteAutorizadoClasse = "ClienteAutorizado";

    public PageMessage<Autorizado> Listar(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarAutorizadosContract filtros)
    {
      using (var context = InvokeContext2.GetForCurrentUser())
      {
        // filtros.Nome is the only argument passed to ObterLista.
        return context.CallInstanceMethodGetPageMessage<GalraRo.Entidades.Venda.Orcamento.Autorizado>(
          orcamento.DynamicInstanceClass, "ObterLista", new object[] { filtros.Nome }, "oClienteAutorizado")._();
      }
    }

    public Autorizado Obter(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
    {
      using (var context = InvokeContext2.GetForCurrentUser())
      {
        var nome = context.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterNome", null, "oClienteAutorizado")._();

        // A null or empty name returns null without the ObterObservacao call; otherwise Nome and
        // Observacao come from two separate remote calls.
        if (String.IsNullOrEmpty(nome))
          return null;

        return new Autorizado
          {
            Nome = nome,
            Observacao = context.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterObservacao", null, "oClienteAutorizado")._()
          };
      }
    }
  }
}
