/*
 * Applies customer, billing and price-simulation data to a quote by working on its dynamic
 * instance. Each method opens an InvokeContext over the current Fenix session and the quote's
 * DynamicInstance, then issues reads, calls or property assignments through lambdas. The setters
 * end with orcamento.Atualizar() while the context is still open, so the entity reflects the
 * changes just made.
 */
using System.Dynamic;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Venda.Contratos.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : GalraRo.Regras.Venda.Orcamento.IOrcamentoRules
    {
        public GalraRo.Venda.Contratos.Orcamento.SimulacaoPrecoItemContract DefinirDadosSimulacaoPreco(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento, string dadosSimulacaoJson, string tipo)
        {
            using (var oInstancia = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                object oiItem = new object();
                // Finds the quote item by its Identificador, with oItens passed as the second
                // lambda.
                oiItem = oInstancia.Read((i) => i.ObterPorId(itemOrcamento.Identificador), (i) => i.oItens);

                // The item read above is handed in through the second lambda, so the simulation
                // data is applied with that item as context. The typed contract comes back from
                // Execute.
                return oInstancia.Execute<GalraRo.Venda.Contratos.Orcamento.SimulacaoPrecoItemContract>(
                    (i, s) => i.DefinirDadosSimulacaoPreco(dadosSimulacaoJson, tipo), (i) => oiItem);
            }


        }



        public void AtualizaClienteOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, int codigoCliente,
            string senha = null, string senhaVendedorRelacionado = null, bool userMessages = true, bool atualizarClienteMais = false)
        {
            using (var oInstancia = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // The seller-related password is passed along with the customer password, and
                // userMessages controls whether messages reach the user.
                oInstancia.Call((i) => i.DefinirCliente(codigoCliente, senha, senhaVendedorRelacionado), userMessages: userMessages);

                // The extra customer refresh runs only when requested and is directed at oItens.
                if (atualizarClienteMais)
                    oInstancia.Call((i) => i.AtualizarClienteMais(), (i) => i.oItens);

                orcamento.Atualizar();
            }
        }

        public void AtualizarDadosFaturamentoOutrasSaidas(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Venda.Contratos.Orcamento.DadosFaturamentoOutrasSaidasContract dadosFaturamento)
        {
            using (var oInstancia = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // Each billing field is assigned in its own Call, in this fixed order, before the
                // quote is refreshed.
                oInstancia.Call((i) => i.lMercadoriaComRetorno = dadosFaturamento.MercadoriaComRetorno);
                oInstancia.Call((i) => i.lOperacaoTributada = dadosFaturamento.OperacaoTributada);
                oInstancia.Call((i) => i.cCodigoMensagemTributaria = dadosFaturamento.CodigoMensagemTributaria);
                oInstancia.Call((i) => i.cCodigoDepositoDestino = dadosFaturamento.CodigoDepositoDestino);
                orcamento.Atualizar();
            }
        }
        public void AtualizarDadosFaturamentoTransferencia(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Venda.Contratos.Orcamento.DadosDestinoTransferenciaContract dadosDestinoTransferencia)
        {
            using (var oInstancia = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // Only the destination branch code is set for a transfer.
                oInstancia.Call((i) => i.cCodigoFilialDestino = dadosDestinoTransferencia.FilialDestinoCodigo);
                orcamento.Atualizar();
            }
        }


    }
}
