/*
 * Reads quote-related client data through a Fenix invoke context instead of NHibernate queries.
 * Each method opens an InvokeContext on the current Fenix session, bound either to a named class
 * or to a quote's dynamic instance. It runs one call on that remote object and disposes the
 * context when the using block ends. Open-quote listing copies search filters onto the object and
 * returns one page of results.
 */
using System.Collections.Generic;
using System.Linq;
using Spring.Data;
using NHibernate;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Cliente;
using GalraRo.Cliente.Repositorios;
using GalraRo.Entidades.Venda.Orcamento;
using NHibernate.Criterion;
using GalraRo.Comum.Contratos;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Orcamento
{
  public class ClienteOrcamentoRepository : ClienteRepository, IClienteOrcamentoRepository
  {
    /// <summary>
    /// Class name given to the invoke context when open quotes are listed.
    /// </summary>
    private const string OrcamentoAbertoClasse = "ctrClassConsultarOrcamentosEmAberto";

    #region IClienteOrcamentoRepository Members

    public PageMessage<Entidades.Venda.Orcamento.OrcamentoAberto> ConsultarOrcamentosEmAberto(PesquisaOrcamentoAbertoContract pesquisa)
    {
      using (var ctx = new Integracao.Fenix.InvokeContext(Integracao.Fenix.FenixSession.GetCurrent(true), OrcamentoAbertoClasse, false))
      {
        // Filters must be set on the object before Consultar runs; the page size and number from
        // the search then select which slice is returned.
        return ctx.List<Entidades.Venda.Orcamento.OrcamentoAberto>((o, c) =>
        {
          o.cFiltroFilial = pesquisa.CodigoFilial;
          o.dFiltroDataInicial = pesquisa.DataInicial;
          o.dFiltroDataFinal = pesquisa.DataFinal;
          o.nFIltroIdCliente = pesquisa.Codigo;
          o.lRevenda = pesquisa.Revenda;

          return o.Consultar();
        }, pesquisa.TamanhoPagina, pesquisa.NumeroPagina, true);
      };
    }

    public Entidades.Cliente.Cliente Obter(Entidades.Venda.Orcamento.Orcamento orcamento)
    {
      Entidades.Cliente.Cliente ret = null;
      // Binding the context to the quote's dynamic instance makes ObterCliente run against that
      // specific quote.
      using (var ctx = new Integracao.Fenix.InvokeContext(Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance))
      {
        var log = new GalraRo.Core.Logging.LogMU("ClienteOrcamentoRepository.Obter");

        ret = ctx.Execute<Entidades.Cliente.Cliente>((o, c) => o.ObterCliente(), true, true);               

        // With no client, the method returns null before reading oCliente.
        if (ret == null)
          return null;

        // Keeps the underlying remote client instance on the entity for later calls that need it.
        ret.DynamicInstance = ctx.Read(i => i.oCliente);
        if (ret.Enderecos != null && ret.Enderecos.Any())
        {
          // Sets each address's back-reference to the owning client.
          foreach (var endereco in ret.Enderecos)
            endereco.Cliente = ret;
        }
      }
      return ret;
    }

    public Entidades.Cliente.Cliente ObterFilialDestino(Entidades.Venda.Orcamento.Orcamento orcamento)
    {
      using (var ctx = new Integracao.Fenix.InvokeContext(Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance))
      {
        var ret = ctx.Execute<Entidades.Cliente.Cliente>((o, c) => o.ObterFilialDestino(), true, true);
        // Unlike Obter, a missing destination yields an empty Cliente rather than null.
        if (ret == null)
          return new Entidades.Cliente.Cliente();

        return ret;
      }
    }

    #endregion
  }
}
