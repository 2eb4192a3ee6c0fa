/*
 * Replaces an estimate's unregistered-customer data and address list through an InvokeContext
 * bound to the estimate's dynamic instance. It checks the addresses first, sets the customer
 * fields, and saves the current delivery, billing and invoicing selections. It then empties the
 * address list, re-adds each incoming address through AdicionarOuAtualizarEndereco, restores the
 * saved selections and refreshes the estimate.
 */
using System.Linq;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core.Exceptions;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        #region DefinirCliente
        public void AtualizarClienteNaoCadastrado(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ClienteContract clienteContract)
        {
            dynamic oOrcamento = orcamento.DynamicInstance;

            using (InvokeContext fenix = new InvokeContext(FenixSession.GetCurrent(true), oOrcamento))
            {
            // This check runs before any call, so a contract with, for example, two Comercial
            // addresses throws and leaves the estimate untouched. Addresses with null
            // classifications are not counted.
            if (clienteContract.Enderecos != null && clienteContract.Enderecos.Count(e => e.Classificacoes != null && e.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Comercial)) > 1)
                throw new DomainLayerException("Somente é permitido 1(um) endereço do tipo Comercial.");

            fenix.Call(i => i.DefinirClienteNaoCadastrado(clienteContract.CpfCnpj, clienteContract.Nome, clienteContract.InscricaoEstadual, clienteContract.Contribuinte, clienteContract.InscricaoSuframa, clienteContract.Apelido, clienteContract.Contato), true);

            // The three selections are read before the list is cleared so they can be reapplied to
            // the rebuilt list.
            var entrega = fenix.Read(i => i.ObterEnderecoEntrega(), i => i.oEndereco);
            var cobranca = fenix.Read(i => i.ObterEnderecoCobranca(), i => i.oEndereco);
            var faturamento = fenix.Read(i => i.ObterEnderecoFaturamento(), i => i.oEndereco);

            fenix.Call(i => i.LimparLista(), i => i.oCliente.oEndereco, true);
            fenix.Call(i => i.LimparPropriedades(), i => i.oCliente.oEndereco, true);

            if (clienteContract.Enderecos != null && clienteContract.Enderecos.Any())
            {
                foreach (var endereco in clienteContract.Enderecos)
                    AdicionarOuAtualizarEndereco(fenix, endereco);
            }

            // A selection that was read as null is set as 0.
            fenix.Call(i => i.DefinirEnderecoEntrega(entrega ?? 0), i => i.oEndereco, true);
            fenix.Call(i => i.DefinirEnderecoCobranca(cobranca ?? 0), i => i.oEndereco, true);
            fenix.Call(i => i.DefinirEnderecoFaturamento(faturamento ?? 0), i => i.oEndereco, true);

            orcamento.Atualizar();
            }
        }
        #endregion
    }
}
