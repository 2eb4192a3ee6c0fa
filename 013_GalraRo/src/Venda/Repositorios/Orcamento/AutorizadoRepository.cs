/*
 * Reads the authorized customer of a quote by invoking methods on the oClienteAutorizado member of
 * the quote's DynamicInstance. It does so through an InvokeContext opened on the current
 * FenixSession and disposed after each method.
 */
namespace GalraRo.Venda.Repositorios.Orcamento
{
  using System.Collections.Generic;
  using Entidades.Venda.Orcamento;
  using Integracao.Fenix;
  using GalraRo.Repositorios.Venda.Orcamento;
  using Venda.Contratos.Orcamento.Autorizado;
  using Comum.Contratos;
  using Core;
  using Data.Pagging;
  using Domain.Orcamento.Contracts.Venda.Orcamento;

  public class AutorizadoRepository : RepositoryBase, IAutorizadoRepository
  {
    private const string ClienteAutorizadoClasse = "ClienteAutorizado";

    public PageMessage<Autorizado> Listar(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarAutorizadosContract filtros)
    {
      using (var context = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
      {
        // filtros.Nome is the only filter passed, and the page is obtained before the context is
        // disposed.
        return context.List<Autorizado>(
          (o, c) => o.oClienteAutorizado.ObterLista(filtros.Nome));
      }
    }

    public Autorizado Obter(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
    {
      using (var context = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
      {
        string nome = context.Call(i => i.ObterNome(), i => i.oClienteAutorizado);

        // A null or empty name is treated as no authorized customer, so null is returned and the
        // observation is never read.
        if (string.IsNullOrEmpty(nome))
          return null;

        return new Autorizado
          {
            Nome = nome,
            Observacao = context.Read(i => i.ObterObservacao(), i => i.oClienteAutorizado)
          };
      }
    }
  }
}
