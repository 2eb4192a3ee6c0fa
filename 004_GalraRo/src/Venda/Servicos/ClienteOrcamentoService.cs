/*
 * Exposes customer-related queries for sales budgets as a WCF service that creates one instance
 * per call. It returns a paged list of open budgets, the customer attached to a budget, and
 * whether that customer may inform a purchase-order line. The permission check reuses
 * ObterClienteOrcamento and then consults the parameter table.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Spring.Data;
using System.ServiceModel;
using Spring.Transaction;
using Spring.Transaction.Interceptor;

namespace GalraRo.Venda.Servicos
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall,
                  AddressFilterMode = AddressFilterMode.Any)]
    public class ClienteOrcamentoService : IClienteOrcamentoService
    {
        public PageMessage<OrcamentoAbertoContract> ConsultarOrcamentosEmAberto(PesquisaOrcamentoAbertoContract pesquisa)
        {
            var result = ClienteOrcamento.Repository.ConsultarOrcamentosEmAberto(pesquisa);

            // A null repository result is returned as null, not as an empty page.
            return result?.Transform<PageMessage<OrcamentoAbertoContract>>();
        }

        public ClienteContract ObterClienteOrcamento(string identificadorOrcamento)
        {
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento, false);
            return (orcamento.Cliente)?.Transform<ClienteContract>();
        }

        public bool ObterPermissaoInformarLinhaPedidoCompra(string identificadorOrcamento)
        {
            var cliente = ObterClienteOrcamento(identificadorOrcamento);
            // A missing customer, or one whose Codigo is 7 or less, gets false without any
            // parameter lookup. Otherwise the per-customer parameter must be exactly "S": Codigo
            // 12 with "S" gives true, and with "N" or null gives false.
            return cliente != null && cliente.Codigo > 7
                       ? Parametro.Repository.ObterParametro("PERMITE_INFORMAR_LINHA_PEDIDO_COMPRA_ORCAMENTO", cliente.Codigo) == "S"
                       : false;
        }
    }
}
