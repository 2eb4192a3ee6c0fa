/*
 * Answers a budget's client queries by calling an invoke context obtained for the current user,
 * not by querying the session the other repositories here use. Each method opens its own context
 * in a using block, so no context is shared between calls and each one is disposed even when a
 * call throws. The open-budget search creates a session instance, copies the filter fields onto it
 * and calls its query method with paging. The two client lookups call a method on the budget's
 * DynamicInstanceClass and deserialize the returned JSON string into a Cliente.
 */
using System.Linq;
using GalraRo.Cliente.Repositorios;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    using GalraRo.Entidades.Cliente;


    /// <summary>
    /// Wrapper do Fenix para o Repositorio do ClienteOrcamentoRepository
    /// </summary>
    public class ClienteOrcamentoRepositoryFenixWrapper : ClienteRepositoryFenixWrapper, IClienteOrcamentoRepository
    {
        /// <summary>
        /// Pesquisa orcamentos em aberto.
        /// </summary>
        /// <param name="pesquisa">Filtro da pesquisa.</param>
        /// <returns>Lista os orcamentos.</returns>
        public PageMessage<OrcamentoAberto> ConsultarOrcamentosEmAberto(PesquisaOrcamentoAbertoContract pesquisa)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // The returned id names the new session instance, and every SetProperty and the
                // final call must use this same id.
                var id = context.CreateSessionInstance("ctrClassConsultarOrcamentosEmAberto");
                context.SetProperty(id, "cFiltroFilial", pesquisa.CodigoFilial);
                context.SetProperty(id, "dFiltroDataInicial", pesquisa.DataInicial);
                context.SetProperty(id, "dFiltroDataFinal", pesquisa.DataFinal);
                context.SetProperty(id, "nFIltroIdCliente", pesquisa.Codigo);
                context.SetProperty(id, "lRevenda", pesquisa.Revenda);

                // Paging happens in the invoked method: TamanhoPagina and NumeroPagina pass
                // through unchanged, and the result already arrives as a page of OrcamentoAberto.
                return context.CallInstanceMethodGetPageMessage<OrcamentoAberto>(
                        id,
                        "Consultar",
                        pageSize: pesquisa.TamanhoPagina,
                        pageNumber: pesquisa.NumeroPagina);
            }
        }

        public Entidades.Cliente.Cliente Obter(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var context = InvokeContext2
                       .GetForCurrentUser())
            {
                var cliente = context
                    .CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterCliente")
                    .ObterValor().Pipe(Core.DeserializeJson.From<Entidades.Cliente.Cliente>);

                // A missing client is passed on as null, unlike ObterFilialDestino, which
                // substitutes an empty Cliente.
                if (cliente == null)
                    return null;

                if (cliente.Enderecos != null && cliente.Enderecos.Any())
                {
                    // Each address is pointed back at this client instance after deserialization;
                    // a null or empty address list skips the loop.
                    foreach (var enderecoCliente in cliente.Enderecos)
                    {
                        enderecoCliente.Cliente = cliente;
                    }
                }

                return cliente;
            }
        }

        public Entidades.Cliente.Cliente ObterFilialDestino(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var context = InvokeContext2
                       .GetForCurrentUser())
            {
                // The null-conditional operator skips ObterValor and the deserialization when the
                // call returns null, which leaves content null.
                var content = context
                    .CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterFilialDestino")
                    ?.ObterValor().Pipe(Core.DeserializeJson.From<Entidades.Cliente.Cliente>);

                // Callers get an empty Cliente instead of null when no destination branch comes
                // back.
                if (content == null)
                    return new Entidades.Cliente.Cliente();

                return content;
            }
        }
    }
}
