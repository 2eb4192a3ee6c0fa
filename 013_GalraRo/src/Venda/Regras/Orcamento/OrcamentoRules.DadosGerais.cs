using GalraRo.Core;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using System;
using GalraRo.Entidades.Venda.Orcamento;
using Entidade = GalraRo.Entidades.Venda.Orcamento.Orcamento;

using GalraRo.Comum;

namespace GalraRo.Venda.Regras.Orcamento
{
    /// <summary>
    /// Every method writes straight into the live engine quote and persists nothing here; calls
    /// with the same arguments use the same call options throughout.
    /// </summary>
    public partial class OrcamentoRules : IOrcamentoRules
    {
        /// <summary>
        /// Define as observações a serem utilizadas na emissão dos documentos
        /// </summary>
        /// <param name="orcamento">Orçamento</param>
        /// <param name="observacao">Observações do orçamento</param>
        /// <param name="observacaoNotaFiscal">Observações a serem utilizadas na emissão da nota fiscal</param>
        /// <param name="usarObservacaoTextoLivreNotaFiscal">Ao usar essas observações para a emissão da nota fiscal, as mesmas substituem o texto livre na nota fiscal</param>
        public void DefinirObservacoes(Entidade orcamento, string observacao, string observacaoNotaFiscal, bool? usarObservacaoTextoLivreNotaFiscal)
        {
            // Each rule opens its own context on the current session and the quote's live engine
            // object, and disposes it on exit, so each call touches only this one quote.
            using (var i = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // Null or empty text is skipped rather than written, so an existing note on the
                // quote is kept instead of being cleared; the same holds for the invoice note
                // below.
                if (!string.IsNullOrEmpty(observacao))
                    i.Call((dynamic inst) => inst.cObservacaoOrcamento = observacao, true, false, null, true);

                if (!string.IsNullOrEmpty(observacaoNotaFiscal))
                    i.Call((dynamic inst) => inst.cObservacaoNF = observacaoNotaFiscal, true, false, null, true);

                // A null flag leaves the engine's current setting untouched; only an explicit true
                // or false is written.
                if (usarObservacaoTextoLivreNotaFiscal != null)
                    i.Call((dynamic inst) => inst.lUsaObservacaoTextoLivreNF = usarObservacaoTextoLivreNotaFiscal, true, false, null, true);
            }
        }

        /// <summary>
        /// Define a data de validade do pedido
        /// </summary>
        /// <param name="orcamento">Orçamento</param>
        /// <param name="dataValidade">Data de validade</param>
        public void DefinirDataValidade(Entidade orcamento, DateTime dataValidade)
        {
            using (var i = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // The date is written as given, with no check against the current date.
                i.Call((dynamic inst) => inst.dValidade = dataValidade, true, false, null, true);
            }
        }

        /// <summary>
        /// Define a finalidade do orcamento
        /// </summary>
        /// <param name="orcamento">Orçamento</param>
        /// <param name="finalidadeOrcamento">Finalidade do orçamento</param>
        public void DefinirFinalidade(Entidade orcamento, FinalidadeOrcamento finalidadeOrcamento)
        {
            using (var i = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // The engine receives the enum's description string, not its numeric value, so
                // renaming a description changes what is sent.
                i.Call((dynamic inst) => inst.DefinirFinalidade(finalidadeOrcamento.ToDescriptionString()), true, false, null, true);
            }
        }

        /// <summary>
        /// Define os dados do e-commerce
        /// </summary>
        /// <param name="orcamento">Orçamento</param>
        /// <param name="numeroPedidoECommerce">Número do pedido de e-commerce</param>
        /// <param name="oidOrigemPedidoECommerce">OID da origem do pedido de e-commerce (Consulte as origens de e-commerce expostas tablea DocumentoOrigem coluna lIndicadorECommerce, para melhor desempenho utilize a constante da fabrica).</param>
        /// <param name="emailPedido">Email do pedido</param>
        /// <param name="oidMarketPlace">OID do marketplace</param>
        public void DefinirDadosECommerce(Entidade orcamento, string numeroPedidoECommerce, int? oidOrigemPedidoECommerce, string emailPedido,
            int? oidMarketPlace)
        {
            using (var i = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // Default origin used when no usable e-commerce origin is given.
                int oidDocOrigem = 7;

                // Origin OIDs of 7 or below, and null, are replaced by the default 7; only a value
                // above 7 is passed through. For example 5 becomes 7, while 12 stays 12.
                if (oidOrigemPedidoECommerce != null && oidOrigemPedidoECommerce > 7)
                    oidDocOrigem = oidOrigemPedidoECommerce.Value;

                // Number, email and marketplace are passed through even when null; only the origin
                // OID is normalized here.
                i.Call((dynamic inst) => inst.DefinirOrigemPedidoECommerce(numeroPedidoECommerce, oidDocOrigem, emailPedido, oidMarketPlace), true, false, null, true);
            }
        }

        /// <summary>
        /// Define o depósito de origem do pedido
        /// </summary>
        /// <param name="orcamento">Orçamento</param>
        /// <param name="codigoDepositoOrigem">Código do depósito de origem</param>
        public void DefinirDepositoOrigem(Entidade orcamento, string codigoDepositoOrigem)
        {
            using (var i = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // The warehouse code is passed unvalidated; the engine method decides how to
                // handle an empty or unknown code.
                i.Call((dynamic inst) => inst.DefinirDepositoOrigem(codigoDepositoOrigem), true, false, null, true);
            }
        }

        /// <summary>
        /// Define o indicador de presença do pedido
        /// </summary>
        /// <param name="orcamento">Orçamento</param>
        /// <param name="indicadorPresenca">Indicador de presença</param>
        public void DefinirIndicadorPresenca(Entidade orcamento, string indicadorPresenca)
        {
            using (var i = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // A null or empty presence indicator makes this method a no-op, so the engine
                // keeps whatever indicator it already had.
                if (!string.IsNullOrEmpty(indicadorPresenca))
                    i.Call((dynamic inst) => inst.DefinirIndicadorPresenca(indicadorPresenca), true, false, null, true);
            }
        }

        /// <summary>
        /// Adiciona uma pendência no pedido
        /// </summary>
        /// <param name="orcamento">Orçamento</param>
        /// <param name="tipoPermissao">Tipo da permissão</param>
        /// <param name="mensagemPermissao">Mensagem que será apresentada para o usuário caso ele não possua a permissão</param>
        /// <param name="modulo">Módulo de autorização</param>
        /// <param name="mensagem">Mensagem</param>
        /// <param name="cor">Cor</param>
        /// <param name="motivoObrigatorio">Indica se o motivo da liberação é obrigatório</param>
        /// <returns>true, caso seja necessário a aprovação, caso contrário false</returns>
        public bool AdicionarPendencia(Entidade orcamento, string tipoPermissao, string mensagemPermissao, string modulo, string mensagem, int cor, bool motivoObrigatorio)
        {
            using (var i = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // The engine's return value is handed back as the result, so the caller learns
                // from it whether the hold requires approval.
                return i.Call((dynamic inst) => inst.AdicionarPendencia(tipoPermissao, mensagemPermissao, modulo, mensagem, cor, motivoObrigatorio), true, false, null, true);
            }
        }
    }
}
