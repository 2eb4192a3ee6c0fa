/*
 * Generates the outbound "send goods to deposit" invoices for a confirmed purchase invoice, one
 * invoice per distinct deposit code found on its purchase-order items.
 * GerarNFEnvioMercadoriaDeposito first validates the purchase invoice, then the deposit operation
 * type reached through integration settings, the parties and the series parameter. It then builds
 * every deposit invoice through GerarNotaOutrasSaidasDeposito before saving any of them. Once each
 * invoice is saved and flushed, it updates deposit stock through AtualizarEstoqueDeposito and
 * points the invoice's lots at the new invoice code.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Fiscal.Contratos.NotaFiscal.Saida;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Spring.Transaction.Interceptor;

namespace GalraRo.Fiscal.Servicos
{
    public partial class NotaFiscalSaidaService : INotaFiscalSaidaService
    {
        #region Envio de mercadoria para Depósito Automático

        /// <summary>
        /// Runs inside a Spring.NET transaction with read-uncommitted isolation.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public bool GerarNFEnvioMercadoriaDeposito(int numeroOrdemNotaCompra, bool chamadaPelaConferencia = false)
        {
            LogHelper.Performance<NotaFiscalSaidaService>(
                    $"Ficha 404951 - GerarNFEnvioMercadoriaDeposito INICIO - numeroOrdemNotaCompra={numeroOrdemNotaCompra} - chamadaPelaConferencia={chamadaPelaConferencia}");

            var notaEntrada = NotaFiscalEntrada.Repository.Get(numeroOrdemNotaCompra);
            LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - GerarNFEnvioMercadoriaDeposito AChou notaEntrada={notaEntrada != null}");
            if (notaEntrada == null)
                throw new ServiceLayerException($"Nota Fiscal de Compra não foi encontrada ({numeroOrdemNotaCompra}).");

            LogHelper.Performance<NotaFiscalSaidaService>(
                    $"Ficha 404951 - GerarNFEnvioMercadoriaDeposito notaEntrada.Confirmada={notaEntrada.Confirmada} - notaEntrada.DataCancelamento={notaEntrada.DataCancelamento}");

            // A purchase invoice qualifies only if it is confirmed and has no cancellation date.
            if (!notaEntrada.Confirmada || notaEntrada.DataCancelamento.HasValue)
            {
                if (chamadaPelaConferencia)
                    return false;

                throw new ServiceLayerException($"Nota Fiscal de Compra {notaEntrada.NumeroESerie} precisa estar confirmada.");
            }

            LogHelper.Performance<NotaFiscalSaidaService>(
                $"Ficha 404951 - GerarNFEnvioMercadoriaDeposito notaEntrada.TipoOperacao?.HierarquiaNumero={notaEntrada.TipoOperacao?.HierarquiaNumero}");

            // The first character of the operation type's hierarchy number must be "1". A null
            // operation type or a null hierarchy number makes the comparison null != "1", so the
            // invoice is rejected.
            if (notaEntrada.TipoOperacao?.HierarquiaNumero?.Substring(0, 1) != "1")
            {
                if (chamadaPelaConferencia)
                    return false;

                throw new ServiceLayerException($"Nota Fiscal {notaEntrada.NumeroESerie} não é uma nota de Compra.");
            }

            var itensOrdemCompra = NotaFiscalEntrada.Repository.ObterRelacionamentosNotaOrdemCompra(new[] { numeroOrdemNotaCompra });

            LogHelper.Performance<NotaFiscalSaidaService>(
                $"Ficha 404951 - GerarNFEnvioMercadoriaDeposito itensOrdemCompra={itensOrdemCompra != null}");

            // Blank deposit codes are ignored and duplicates are merged, so each deposit yields
            // exactly one invoice.
            var depositos = itensOrdemCompra.Where(x => !string.IsNullOrWhiteSpace(x.CodigoDepositoCompra)).Select(x => x.CodigoDepositoCompra).Distinct().ToList();

            LogHelper.Performance<NotaFiscalSaidaService>(
                $"Ficha 404951 - GerarNFEnvioMercadoriaDeposito depositos?.Count={depositos?.Count}");

            if (depositos?.Count > 0)
            {
                // Looks up the deposit operation type's id in an integration setting of the
                // purchase operation type.
                var oidTipoOperacaoDeposito = TipoOperacao.Repository.ObterIntegracao(notaEntrada.TipoOperacao.Oid, 20023).ToInt32();

                LogHelper.Performance<NotaFiscalSaidaService>(
                    $"Ficha 404951 - GerarNFEnvioMercadoriaDeposito Tpo Integracao oidTpO={oidTipoOperacaoDeposito}");

                // Ids of 7 or less are treated as not configured, and the lookup is skipped.
                var tipoOperacaoDeposito = oidTipoOperacaoDeposito > 7 ? TipoOperacao.Repository.Get(oidTipoOperacaoDeposito) : null;
                if (tipoOperacaoDeposito == null)
                    throw new ServiceLayerException($"A Integração \"TPO para nota automatica de depósito\" não está configurada no TpO {notaEntrada.TipoOperacao.HierarquiaMascara}.");

                // Each of the three checks below compares a setting of the deposit operation type,
                // upper-cased, against one fixed flag. A mismatch throws the error named in its
                // message.
                if (TipoOperacao.Repository.ObterIntegracao(oidTipoOperacaoDeposito, 15884).ToUpper() != "S")
                    throw new ServiceLayerException($"O TpO da Nota de Depósito ({tipoOperacaoDeposito.HierarquiaMascara}) não atualiza estoque.");

                if (TipoOperacao.Repository.ObterIntegracao(oidTipoOperacaoDeposito, 16101).ToUpper() != "N")
                    throw new ServiceLayerException($"O TpO da Nota de Depósito ({tipoOperacaoDeposito.HierarquiaMascara}) não pode integrar com Livros Fiscais.");

                if (TipoOperacao.Repository.ObterIntegracao(oidTipoOperacaoDeposito, 16100).ToUpper() != "N")
                    throw new ServiceLayerException($"O TpO da Nota de Depósito ({tipoOperacaoDeposito.HierarquiaMascara}) não pode integrar com Faturamento.");

                // The CFOP comes from the deposit operation type. It is checked for blanks before
                // its last three characters are used below.
                var codigoCfop = TipoOperacao.Repository.ObterIntegracao(oidTipoOperacaoDeposito, 15890);

                LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - GerarNFEnvioMercadoriaDeposito codigoCfop={codigoCfop}");

                if (string.IsNullOrWhiteSpace(codigoCfop))
                    throw new ServiceLayerException($"O TpO da Nota de Depósito ({tipoOperacaoDeposito.HierarquiaMascara}) não possui C.F.O.P. informado.");

                var filial = Pessoa.Repository.Get(notaEntrada.Filial.Oid);

                LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - GerarNFEnvioMercadoriaDeposito filial={filial?.Codigo}");

                var fornecedor = Pessoa.Repository.Get(notaEntrada.Fornecedor.Codigo);

                LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - GerarNFEnvioMercadoriaDeposito fornecedor={fornecedor?.Codigo}");

                // The leading CFOP digit is replaced by "5" when the branch and the supplier share
                // a state, and by "6" otherwise. For example, "1234" becomes "5234" for the same
                // state and "6234" for different states. If only one of the two states is blank,
                // they differ, so "6" is used. If both are blank, the code is kept unchanged. This
                // step needs a code of at least three characters.
                if (!string.IsNullOrWhiteSpace(filial.EnderecoComercial.Cidade.Estado.Sigla) || !string.IsNullOrWhiteSpace(fornecedor.EnderecoComercial.Cidade.Estado.Sigla))
                    codigoCfop = (filial.EnderecoComercial.Cidade.Estado.Sigla == fornecedor.EnderecoComercial.Cidade.Estado.Sigla ? "5" : "6") + codigoCfop.Substring(codigoCfop.Length - 3, 3);

                // The supplier code must also exist as a client, presumably because the outbound
                // invoice needs a client as its recipient.
                var cliente = Entidades.Cliente.Cliente.Repository.Get(notaEntrada.Fornecedor.Codigo);
                if (cliente == null)
                    throw new ServiceLayerException($"O Fornecedor da Nota de Compra ({notaEntrada.NumeroESerie}) não está classificado como cliente.");

                // Rejects a purchase invoice that already produced deposit invoices, so a repeated
                // call generates nothing new.
                var notasJaGeradas = NotaFiscalSaida.Repository.ObterNotasOutrasSaidasDepositoCompra(numeroOrdemNotaCompra);
                if (notasJaGeradas != null && notasJaGeradas.Count > 0)
                    throw new ServiceLayerException($"Nota Fiscal de Compra {notaEntrada.NumeroESerie} já gerou nota de envio de mercadoria para depósito.");

                var serie = Parametro.Repository.ObterParametro("SERIE_NOTA_DEPOSITO");

                LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - GerarNFEnvioMercadoriaDeposito serie={serie}");

                if (string.IsNullOrWhiteSpace(serie))
                    throw new ServiceLayerException($"O parâmetro \"Série para notas automáticas de depósitos\" não está informado.");

                // The purchase invoice's lots are read once and handed to every per-deposit build.
                var lotesNotaCompra = SaidaLoteProduto.Repository.ListarPorNotaFiscal(numeroOrdemNotaCompra);

                var notasFiscaisDeposito = new List<NotaFiscalSaida>();

                // Every invoice is built before any is saved, so a build failure for one deposit
                // happens before anything is persisted here.
                foreach (var deposito in depositos)
                {
                    var notaDeposito = GerarNotaOutrasSaidasDeposito(deposito, notaEntrada, itensOrdemCompra, tipoOperacaoDeposito, codigoCfop, serie, lotesNotaCompra);
                    notasFiscaisDeposito.Add(notaDeposito);

                    LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - GerarNFEnvioMercadoriaDeposito notaSaida Numord={notaDeposito.Codigo} - notaSaida.Numero={notaDeposito.Numero}");
                }

                foreach (var nota in notasFiscaisDeposito)
                {
                    // Each invoice is saved and flushed before its code is used, both for the
                    // stock update and for the lot references below.
                    nota.SaveOrUpdate();
                    nota.Flush();

                    LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - GerarNFEnvioMercadoriaDeposito notaSaida Gerada numord={nota.Codigo}");

                    AtualizarEstoqueDeposito(nota.Codigo);

                    foreach (var item in nota.Itens)
                    {
                        foreach (var lote in item.Lotes)
                        {
                            // Re-points each lot of the new invoice to that invoice's code, then
                            // saves and flushes it individually.
                            lote.NumeroOrdem = nota.Codigo;
                            lote.SaveOrUpdate();
                            lote.Flush();
                        }
                    }
                }
            }

            LogHelper.Performance<NotaFiscalSaidaService>("Ficha 404951 - GerarNFEnvioMercadoriaDeposito FIM");

            return true;
        }

        #endregion
    }
}
