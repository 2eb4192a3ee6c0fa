/*
 * Builds an outbound "other exits" invoice that moves to the deposit `deposito` the goods that an
 * inbound invoice received for it, and returns that invoice without saving it here. The header is
 * copied from the inbound invoice. The order-compra lines assigned to the deposit are grouped by
 * product and price into items. Product, unit and tax data for each item come from the matching
 * inbound item. Lot records are paired as an exit with no deposit code and an entry into the
 * target deposit. The invoice total is accumulated one rounded item at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Transactions;
using GalraRo.Application.Orcamento;
using GalraRo.Core.Logging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Fiscal.Contratos.NotaFiscal.Entrada;
using GalraRo.Fiscal.Contratos.NotaFiscal.Saida;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Entrada;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Spring.Data;
using Spring.Context;
using Spring.Context.Support;
using Spring.Transaction;
using GalraRo.Repositorios;
using System.Net.Http;
using Newtonsoft.Json;
using GalraRo.Fiscal.Repositorios;

namespace GalraRo.Fiscal.Servicos {
    public partial class NotaFiscalSaidaService : INotaFiscalSaidaService {
        protected NotaFiscalSaida GerarNotaOutrasSaidasDeposito(string deposito, NotaFiscalEntrada notaEntrada, IList<ItemNotaEntradaOrdemCompraContract> itensOrdemCompra, TipoOperacao tipoOperacao, string codigoCfop, string serie, IList<SaidaLoteProduto> saidaLoteEntrada) {
            // Performance log markers trace each stage of the method and do not affect the result.
            LogHelper.Performance<NotaFiscalSaidaService>("Ficha 404951 - GerarNotaOutrasSaidasDeposito INICIO", true);
            // The issue date is the inbound arrival date, and the supplier code is stored as the
            // client. The inbound invoice code links the two documents, and the target deposit
            // goes in `CodigoFilTransf`. Accounting integration is on only when the operation's
            // setting for code 8987 reads "S" in any letter case.
            var notaSaida = new NotaFiscalSaida {
                Itens = new List<ItemNotaFiscalSaida>(),
                Filial = notaEntrada.Filial,
                TipoOperacao = tipoOperacao,
                Modelo = "01",
                Tipo = TipoNotaFiscal.NotaFiscal,
                Serie = serie,
                DataEmissao = notaEntrada.DataChegada,
                CodigoFilial = notaEntrada.Filial.Codigo,
                OidCliente = notaEntrada.Fornecedor.Codigo,
                HierarquiaTpO = tipoOperacao.HierarquiaNumero,
                CodigoCFOP = codigoCfop,
                CodigoFilTransf = deposito,
                UnidadeFederativa = notaEntrada.UnidadeFederativa,
                NumeroOrdemVinculado = notaEntrada.Codigo,
                Confirmada = true,
                IntegracaoComEstoque = EstoqueNotaLogOperacaoEntradaSaida.AtualizaQuantidadeItemFilEst,
                Integrado = true,
                IntegraContabilidade = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(tipoOperacao.Oid, 8987).ToUpper() == "S",
                IntegraFaturamento = true,
                IcmsSobreIpi = false,
                CodigoEnderecoEntrega = 0
            };

            LogHelper.Performance<NotaFiscalSaidaService>("Ficha 404951 - GerarNotaOutrasSaidasDeposito antes itensGroup", true);
            // Only lines whose purchase deposit equals `deposito` are kept, and they are then
            // summed per product and price pair. For example, product A at 10.00 with quantities 3
            // and 2, plus A at 12.00 with quantity 1, give two groups: (A, 10.00, 5) and (A,
            // 12.00, 1).
            var itensGroup = itensOrdemCompra.Where(x => x.CodigoDepositoCompra == deposito).GroupBy(x => new { x.CodigoProduto, x.PrecoNota }).Select(call => new { Produto = call.Key.CodigoProduto, Preco = call.Key.PrecoNota, Quantidade = call.Sum(s => s.QuantidadeNota) }).ToList();
            LogHelper.Performance<NotaFiscalSaidaService>("Ficha 404951 - GerarNotaOutrasSaidasDeposito APOS itensGroup", true);

            // The counter numbers items from 1 and becomes the zero-padded item code, so the third
            // item is "00003".
            int cont = 1;
            foreach (var item in itensGroup) {
                LogHelper.Performance<NotaFiscalSaidaService>(string.Format("Ficha 404951 - GerarNotaOutrasSaidasDeposito Foreach {0}", cont), true);
                // Every grouped product must have an inbound item with the same product code. Its
                // product, unit, conversion factor, fiscal classification, tax code and fiscal
                // message are all read from it.
                var itemEntrada = notaEntrada.Itens?.Where(s => s.Produto.Codigo == item.Produto)?.FirstOrDefault();
                LogHelper.Performance<NotaFiscalSaidaService>(string.Format("Ficha 404951 - GerarNotaOutrasSaidasDeposito ------ itemEntrada={0}", itemEntrada?.Id), true);
                var itemSaida = new ItemNotaFiscalSaida {
                    NotaFiscal = notaSaida,
                    Codigo = cont.ToString().PadLeft(5, '0'),
                    Produto = itemEntrada.Produto,
                    CodProduto = item.Produto,
                    DigitoVerificadorProduto = itemEntrada.Produto.DigitoVerificador,
                    DataEmissao = Convert.ToDateTime(notaSaida.DataEmissao),
                    Filial = notaSaida.Filial,
                    CodigoFilial = notaSaida.Filial.Codigo,
                    Preco = (double)item.Preco,
                    Quantidade = item.Quantidade,
                    UnidadeMedida = itemEntrada.UnidadeMedida,
                    FatorConversao = itemEntrada.FatorConversao,
                    ClassificacaoFiscal = itemEntrada.ClassificacaoFiscal,
                    CodigoTributario = itemEntrada.CodigoTributario,
                    MensagemFiscal = itemEntrada.MensagemFiscal,
                    CodigoCFOP = codigoCfop,
                    CodigoClassificacaoFiscal = itemEntrada.ClassificacaoFiscal.Codigo,
                    CodigoMensagem = itemEntrada.MensagemFiscal.Codigo,
                    AtualizaEstoque = false,
                    Lotes = new List<SaidaLoteProduto>()
                };

                // Only lots whose deposit code is blank after trimming are taken, and each product
                // and internal lot pair is summed. The `Any` check skips lots when an earlier item
                // already carries this product. A second price group of the same product therefore
                // gets no lots, and this only works because the current item is added to `Itens`
                // after this query.
                var lotes = saidaLoteEntrada.Where(x => x.CodigoProduto == itemSaida.CodProduto && x.CodigoDeposito.Trim() == "" && !notaSaida.Itens.Any(i => i.CodProduto == itemSaida.CodProduto)).GroupBy(x => new { x.CodigoProduto, x.LoteInterno }).Select(call => new { call.Key.CodigoProduto, call.Key.LoteInterno, Quantidade = call.Sum(s => s.Quantidade) }).ToList();
                foreach (var lote in lotes) {
                    // Each lot yields a pair of records. For a lot quantity of 4, this record is
                    // -4 under the blank deposit code.
                    itemSaida.Lotes.Add(new SaidaLoteProduto {
                        CodigoProduto = itemSaida.CodigoProduto,
                        CodigoFilial = notaSaida.CodigoFilial,
                        CodigoDeposito = "",
                        CodigoItem = itemSaida.Codigo,
                        LoteInterno = lote.LoteInterno,
                        Atualizado = 1,
                        Quantidade = lote.Quantidade * (-1)
                    });

                    // The matching +4 record goes to the deposit stored in `CodigoFilTransf`.
                    itemSaida.Lotes.Add(new SaidaLoteProduto {
                        CodigoProduto = itemSaida.CodigoProduto,
                        CodigoFilial = notaSaida.CodigoFilial,
                        CodigoDeposito = notaSaida.CodigoFilTransf,
                        CodigoItem = itemSaida.Codigo,
                        LoteInterno = lote.LoteInterno,
                        Atualizado = 1,
                        Quantidade = lote.Quantidade
                    });
                }

                notaSaida.Itens.Add(itemSaida);
                LogHelper.Performance<NotaFiscalSaidaService>(string.Format("Ficha 404951 - GerarNotaOutrasSaidasDeposito ------ notaSaida.ValorTotal antes={0}", notaSaida.ValorTotal), true);
                // Each item's price times quantity is rounded to 2 decimals before it is added to
                // the total. For example, 1.333 × 3 = 3.999 adds 4.00.
                notaSaida.ValorTotal += (double)Math.Round((decimal)itemSaida.Preco * itemSaida.Quantidade, 2);
                LogHelper.Performance<NotaFiscalSaidaService>(string.Format("Ficha 404951 - GerarNotaOutrasSaidasDeposito ------ notaSaida.ValorTotal Apos={0}", notaSaida.ValorTotal), true);
                cont++;
            }

            LogHelper.Performance<NotaFiscalSaidaService>("Ficha 404951 - GerarNotaOutrasSaidasDeposito FIM", true);
            return notaSaida;
        }
    }
}
