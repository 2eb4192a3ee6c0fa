/*
 * Records the physical check of goods received on incoming invoices and, once an invoice is fully
 * checked, confirms it and applies its stock, payable and purchase-order effects. Both public
 * entry points validate the logged user and the request, find the product, and pass each item and
 * quantity to RegistrarConferencia. RegistrarConferencia adds the quantity to a shared check
 * pedido, its list and item rows, and optional lot rows, holding the pedido's EmUso flag at 1
 * while it works. TratarNotaTotalmenteConferida then calls ConfirmarAposConferencia at most once
 * per invoice, because the OperacaoConfirmada entry log that call writes is checked first.
 * ConfirmarAposConferencia updates stock, payables and the entry log, then for non-avulsa notes
 * settles purchase orders, purchase totals and sales reservations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Venda;
using GalraRo.Financeiro;
using GalraRo.Fiscal;
using GalraRo.Fiscal.Servicos;
using GalraRo.Integracao.Contratos;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Produto;
using GalraRo.Repositorios.Produto;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Security;
using GalraRo.Spring.Data;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Entrada;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Domain.Orcamento.Entities.Compra;
using GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;
using System.ServiceModel;
using Spring.Transaction.Interceptor;
using System.Data;
using Newtonsoft.Json;
using GalraRo.Entidades.Produto.Estoque;
using System.Diagnostics;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Entrada;

namespace GalraRo.Compra.Servicos
{
    using Produto = GalraRo.Entidades.Produto.Produto;

    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public partial class ConferenciaEntradaService : IConferenciaEntradaService
    {
        /// <summary>
        /// Executa a conferência de uma determinada nota fiscal de Entrada
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public int ConferenciaEntrada(ConferenciaEntradaContract conferenciaEntrada)
        {
            // The request is logged as JSON before any validation, so the log still holds the
            // input when a check below throws; the null test only keeps the serializer from
            // running on a missing request.
            if (conferenciaEntrada != null)
                LogHelper.Performance<ConferenciaEntradaService>(string.Format("MANUT-559 ==>Inicio ConferenciaEntrada id - {0} - {1}", conferenciaEntrada.IdItemNota, JsonConvert.SerializeObject(conferenciaEntrada)), true);

            // One stopwatch measures the whole call, and each step logs the seconds since its own
            // start together with the running total.
            Stopwatch stopWatch = Stopwatch.StartNew();

            // The user id comes from the current credential's "OidUsuario" entry; zero, negative
            // values and the value 7 are all treated as no logged user.
            int oidUsuarioLogado = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");
            if (oidUsuarioLogado <= 0 || oidUsuarioLogado == 7)
                throw new ServiceLayerException("Não existe usuário logado");

            // This null check comes after the user check, so a call without a user fails on the
            // user even when the request is also missing.
            if (conferenciaEntrada == null)
                throw new ServiceLayerException("Nenhuma conferência foi infomada");

            // Integration type ids of 7 or below are rejected as missing, and higher ids must also
            // be defined in TipoIntegracaoSistema.
            if (conferenciaEntrada.OidTipoIntegracao <= 7)
                throw new ServiceLayerException("Oid do tipo de integração não foi informado");

            if (!Enum.IsDefined(typeof(TipoIntegracaoSistema), conferenciaEntrada.OidTipoIntegracao))
                throw new ServiceLayerException("Oid do tipo de integração inválido");

            // The item id must be positive. A conferred quantity of zero is accepted, and only
            // negative quantities are refused.
            if (conferenciaEntrada.IdItemNota <= 0)
                throw new ServiceLayerException("Identificador do item da nota de entrada não foi informado");

            if (conferenciaEntrada.QuantidadeConferida < 0)
                throw new ServiceLayerException(String.Concat("Quantidade conferida [", conferenciaEntrada.QuantidadeConferida.ToString(), "] não informada ou inválida"));

            var inicioObterDadosConferenciaEntrada = stopWatch.Elapsed.TotalSeconds;
            var itemNotaFiscal = DomainBaseRepository<ItemNotaFiscalEntrada, IItemNotaFiscalEntradaRepository>.Repository.ObterDadosConferenciaEntrada(conferenciaEntrada.IdItemNota);
            LogHelper.Performance<ConferenciaEntradaService>(string.Format("MANUT-559 ==>FIM ObterDadosConferenciaEntrada - {0} - Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioObterDadosConferenciaEntrada, stopWatch.Elapsed.TotalSeconds), true);

            // A missing item stops the call before any check rows are written.
            if (itemNotaFiscal == null)
                throw new ServiceLayerException(String.Concat("Item de Nota Fiscal de Entrada [ Id: ", conferenciaEntrada.IdItemNota.ToString(), "] não foi encontrado"));

            LogHelper.Performance<ConferenciaEntradaService>(string.Format("MANUT-559 ==> NumOrd - {0}", itemNotaFiscal.NumeroOrdemNota), true);

            // Only an invoice whose situation is the string "1" can be checked; any other value
            // throws with that value in the message.
            if (itemNotaFiscal.SituacaoNota != "1")
                throw new ServiceLayerException(String.Concat("Nota Fiscal de Entrada não está aguardando conferência - Situação da Nota=[", itemNotaFiscal.SituacaoNota, "]"));

            // Set by ValidarProdutoDaConferencia, it decides whether the request names the product
            // by code or by reference.
            bool usarReferencia;
            var inicioValidarProdutoDaConferencia = stopWatch.Elapsed.TotalSeconds;
            // Returns the product code, or the reference when the reference is used, and throws
            // when neither is usable or the product is missing.
            var codigoProduto = ValidarProdutoDaConferencia(conferenciaEntrada.CodigoProduto, conferenciaEntrada.ReferenciaProduto, out usarReferencia);
            LogHelper.Performance<ConferenciaEntradaService>(string.Format("MANUT-559 ==>FIM ObterProdutoDaConferencia - {0} - Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioValidarProdutoDaConferencia, stopWatch.Elapsed.TotalSeconds), true);

            // In reference mode the returned value is the reference, so it is not compared with
            // the item's product code.
            if (!usarReferencia)
                if (itemNotaFiscal.CodProduto != codigoProduto)
                    throw new ServiceLayerException(String.Concat("Código do produto informado [", codigoProduto, "] é diferente do código do produto do item da nota [", itemNotaFiscal.CodProduto, "]"));

            // An item that has lots cannot be checked without a lot. For example, an item with two
            // lots and an empty LoteInterno throws here.
            if (string.IsNullOrEmpty(conferenciaEntrada.LoteInterno)
                && (itemNotaFiscal.Lotes.Count > 0))
                throw new ServiceLayerException(String.Concat("Nota Fiscal de entrada possui lote, mas não foi informado o lote da conferência"));


            if (!string.IsNullOrEmpty(conferenciaEntrada.LoteInterno)
                && (itemNotaFiscal.Lotes.Count < 0))
                throw new ServiceLayerException(String.Concat("Nota Fiscal de entrada não possui nenhum lote"));

            ///FICHA:402122 - 15/01/2018.
            ///Envio de mercadoria para depósito: Ao realizar a conferência da NF de entrada de envio, para um código de barras referente a outra NF que possui o mesmo produto e lote, o sistema deveria conferir ambas as NF, no entanto, somente a NF correspondente ao código de barras bipado é conferida. Esse problema acontece pois somente a NF designada pelo código de barras é atualizada no arquivo INTEFILANF, ou seja, como a outra NF não possui nenhum registro no arquivo INTEFILANF, ela não consegue ser conferida.
            var listaNotaPossuiLoteComigual = DomainBaseRepository<ItemNotaFiscalEntrada, IItemNotaFiscalEntradaRepository>.Repository.ObterIdItemCoranteNotaEntrada(itemNotaFiscal.Id, itemNotaFiscal.NumeroOrdemNota);

            // When the repository finds other items, the lot is cleared for this request. The lot
            // checks below are then skipped, and every item, including the extra ones registered
            // in the loop further down, is recorded with no lot and a lot total of zero.
            if (listaNotaPossuiLoteComigual != null && listaNotaPossuiLoteComigual.Count > 0)
                conferenciaEntrada.LoteInterno = "";

            // Stays zero when no lot is given, and RegistrarConferencia then writes no lot row.
            decimal quantidadeTotalLote = 0;
            if (!string.IsNullOrEmpty(conferenciaEntrada.LoteInterno))
            {
                var inicioConferenciaLote = stopWatch.Elapsed.TotalSeconds;
                // The lot is looked up by exact LoteInterno among the item's own lots; the first
                // match wins when several share the code.
                var lote = itemNotaFiscal.Lotes
                    .Where(x => x.LoteInterno == conferenciaEntrada.LoteInterno)
                    .FirstOrDefault();

                if (lote == null)
                    throw new ServiceLayerException(String.Concat("Lote [", conferenciaEntrada.LoteInterno, "] não encontrado"));

                // The lot must belong to the same product as the request and to the same branch as
                // the item, or the call throws before anything is written.
                if (lote.CodigoProduto != codigoProduto)
                    throw new ServiceLayerException(String.Concat("Código do produto informado [", codigoProduto, "] é diferente do código do produto do lote do item da nota [", lote.CodigoProduto, "]"));

                if (lote.CodigoFilial != itemNotaFiscal.CodigoFilial)
                    throw new ServiceLayerException(String.Concat("Filial do Lote [", lote.CodigoFilial, "] é diferente da filial do item da nota [", itemNotaFiscal.CodigoFilial, "]"));

                // The lot's full quantity becomes the limit RegistrarConferencia compares against,
                // so a lot already conferred up to this total is refused there.
                quantidadeTotalLote = lote.Quantidade;
                LogHelper.Performance<ConferenciaEntradaService>(string.Format("MANUT-559 ==>FIM Conferencia Lote- {0} - Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioConferenciaLote, stopWatch.Elapsed.TotalSeconds), true);
            }

            var inicioRegistrarConferencia = stopWatch.Elapsed.TotalSeconds;
            // Registers the requested item first; the number returned here is the one the method
            // returns, even when further items are registered below.
            var idConferePedidoLista = RegistrarConferencia(itemNotaFiscal, conferenciaEntrada.QuantidadeConferida, conferenciaEntrada.LoteInterno, quantidadeTotalLote);

            // Each extra item id from the repository is reloaded and registered on its own, so
            // each may join the check pedido of its own invoice.
            if (listaNotaPossuiLoteComigual != null)
            {
                foreach (var idItem in listaNotaPossuiLoteComigual)
                {
                    LogHelper.Performance<ConferenciaEntradaService>(String.Format("Ficha 402122 ==>ira RegistrarConferencia - idItem={0}", idItem), true);
                    // The result is used without a null test, so an id the repository returns but
                    // cannot load stops the loop with an exception.
                    var itemNotaFiscal2 = DomainBaseRepository<ItemNotaFiscalEntrada, IItemNotaFiscalEntradaRepository>.Repository.ObterDadosConferenciaEntrada(idItem);

                    // For a non-zero conferred quantity this reduces to the other item's own
                    // quantity, e.g. 4 × 10 / 4 = 10, so that item is registered as fully
                    // received; zero stays zero.
                    var quantidadeConferida = conferenciaEntrada.QuantidadeConferida == 0 ? 0 : conferenciaEntrada.QuantidadeConferida * (double)itemNotaFiscal2.Quantidade / conferenciaEntrada.QuantidadeConferida;
                    // By the same reduction this is quantidadeTotalLote, e.g. 4 × 0 / 4 = 0, and
                    // for a zero quantity it is taken as is.
                    var quantidadeTotalLote2 = conferenciaEntrada.QuantidadeConferida == 0 ? (double)quantidadeTotalLote : conferenciaEntrada.QuantidadeConferida * (double)quantidadeTotalLote / conferenciaEntrada.QuantidadeConferida;
                    RegistrarConferencia(itemNotaFiscal2, quantidadeConferida, conferenciaEntrada.LoteInterno, (decimal)quantidadeTotalLote2);
                }
            }
            LogHelper.Performance<ConferenciaEntradaService>(string.Format("MANUT-559 ==>FIM RegistrarConferencia - {0} - Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioRegistrarConferencia, stopWatch.Elapsed.TotalSeconds), true);

            LogHelper.Performance<ConferenciaEntradaService>(string.Format("MANUT-559 ==>FIM TratarNotaTotalmenteConferida - QuantidadeConferencia={0} - QuantidadeItensConferencia={1}"
                , itemNotaFiscal.QuantidadeConferencia, itemNotaFiscal.QuantidadeItensConferencia), true);

            // The counters were read with the item before registering, and only when they are
            // equal does the call try to confirm the whole invoice.
            if (itemNotaFiscal.QuantidadeConferencia == itemNotaFiscal.QuantidadeItensConferencia)
            {
                var inicioTratarNotaTotalmenteConferida = stopWatch.Elapsed.TotalSeconds;
                // The confirmation runs inside this call's transaction, so stock, payable and log
                // changes happen with the registration above.
                TratarNotaTotalmenteConferida(itemNotaFiscal.NumeroOrdemNota);
                LogHelper.Performance<ConferenciaEntradaService>(string.Format("MANUT-559 ==>FIM TratarNotaTotalmenteConferida - {0} - Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioTratarNotaTotalmenteConferida, stopWatch.Elapsed.TotalSeconds), true);
                stopWatch.Stop();
                LogHelper.Performance<ConferenciaEntradaService>(string.Format("MANUT-559 ==>FIM ConferenciaEntrada -  NumOrd - {0} - id - {1} - {2}", itemNotaFiscal.NumeroOrdemNota, conferenciaEntrada.IdItemNota, stopWatch.Elapsed.TotalSeconds), true);
            }

            // Returns the check list number (NumeroLista) of the first item's pedido, not the item
            // id.
            return idConferePedidoLista;
        }

        /// <summary>
        /// Same rules as ValidarProdutoDaConferencia, but this version loads and returns the whole
        /// Produto, which ConferenciaEntradaPorNotaEProduto needs for its code when matching items
        /// and lots.
        /// </summary>
        private Produto ObterProdutoDaConferencia(string codigoProduto, string referenciaProduto, out bool usarReferencia)
        {
            // Reference mode is used only when no code is given and the WMS_CHAVE_MOVIMENTACAO
            // parameter is "R" in any letter case; a given code always wins.
            usarReferencia = string.IsNullOrEmpty(codigoProduto)
                  && DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("WMS_CHAVE_MOVIMENTACAO").ToUpper() == "R";

            if (!usarReferencia)
            {
                if (string.IsNullOrEmpty(codigoProduto))
                    throw new ArgumentNullException("Código do produto não foi informado.");
            }

            if (usarReferencia)
            {
                if (string.IsNullOrEmpty(referenciaProduto))
                    throw new ArgumentNullException("Referência do produto não foi informada.");
            }

            // Codes starting with "T" in either case are refused before any lookup; the loaded
            // product's own code is checked again below.
            if (codigoProduto!= null && codigoProduto.ToUpper().StartsWith("T"))
                throw new ServiceLayerException(String.Concat("Produto [" + codigoProduto + "] não aceita conferência"));

            Produto produto = null;
            // In reference mode the product is searched by reference, otherwise by code with the
            // second argument true.
            if (usarReferencia)
                produto = DomainBase<Produto, IProdutoRepository, IProdutoRules>.Repository.ObterPorReferencia(referenciaProduto);
            else
                produto = DomainBase<Produto, IProdutoRepository, IProdutoRules>.Repository.Obter(codigoProduto, true);

            // A product that is not found throws NullReferenceException with the code or "Ref:"
            // and the reference in the message.
            if (produto == null)
                throw new NullReferenceException("Produto [" + (usarReferencia ? "Ref: " + referenciaProduto : codigoProduto) + "] não foi localizado.");

            if (produto.Codigo.ToUpper().StartsWith("T"))
                throw new ServiceLayerException(String.Concat("Produto [" + produto.Codigo + "] não aceita conferência"));

            return produto;
        }

        /// <summary>
        /// Used by ConferenciaEntrada: it runs the same checks as ObterProdutoDaConferencia but
        /// only asks the repository whether the product exists, so no Produto is loaded.
        /// </summary>
        private string ValidarProdutoDaConferencia(string codigoProduto, string referenciaProduto, out bool usarReferencia)
        {
            // Reference mode needs both an empty code and the parameter WMS_CHAVE_MOVIMENTACAO
            // equal to "R"; with an empty code and another parameter value the next check throws.
            usarReferencia = string.IsNullOrEmpty(codigoProduto)
                  && DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("WMS_CHAVE_MOVIMENTACAO").ToUpper() == "R";

            if (!usarReferencia)
            {
                if (string.IsNullOrEmpty(codigoProduto))
                    throw new ArgumentNullException("Código do produto não foi informado.");
            }

            if (usarReferencia)
            {
                if (string.IsNullOrEmpty(referenciaProduto))
                    throw new ArgumentNullException("Referência do produto não foi informada.");
            }

            if (codigoProduto != null && codigoProduto.ToUpper().StartsWith("T"))
                throw new ServiceLayerException(String.Concat("Produto [", codigoProduto, "] não aceita conferência"));

            // Existence is checked by code or by reference depending on usarReferencia, and a miss
            // throws NullReferenceException.
            if (!DomainBase<Produto, IProdutoRepository, IProdutoRules>.Repository.ValidarProdutoExiste(codigoProduto, referenciaProduto, usarReferencia))
                throw new NullReferenceException("Produto [" + (usarReferencia ? "Ref: " + referenciaProduto : codigoProduto) + "] não foi localizado.");

            // The returned string is the reference in reference mode, which is why the caller
            // skips the code comparison in that case.
            var codigoProdutoRetorno = usarReferencia ? referenciaProduto : codigoProduto;

            // Repeats the "T" rule on the returned value, which in reference mode also refuses
            // references starting with "T".
            if (codigoProdutoRetorno.ToUpper().StartsWith("T"))
                throw new ServiceLayerException(String.Concat("Produto [" + codigoProdutoRetorno + "] não aceita conferência"));

            return codigoProdutoRetorno;
        }

        /// <summary>
        /// Executa a conferência de uma determinada nota fiscal de Entrada
        /// </summary>        
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public List<int> ConferenciaEntradaPorNotaEProduto(ConferenciaEntradaPorNotaEProdutoContract conferenciaEntrada)
        {
            // Checks the logged user with the same rules as ConferenciaEntrada, so the id 7 is
            // refused here as well.
            int oidUsuarioLogado = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");
            if (oidUsuarioLogado <= 0 || oidUsuarioLogado == 7)
                throw new ServiceLayerException("Não existe usuário logado.");

            if (conferenciaEntrada == null)
                throw new ServiceLayerException("Nenhuma conferência foi infomada.");

            // Like ConferenciaEntrada, but the invoice is named by its order number and unit
            // instead of one item id, so the quantity may be spread over several items of the same
            // product.
            if (conferenciaEntrada.OidTipoIntegracao <= 7)
                throw new ServiceLayerException("Oid do tipo de integração não foi informado.");

            if (!Enum.IsDefined(typeof(TipoIntegracaoSistema), conferenciaEntrada.OidTipoIntegracao))
                throw new ServiceLayerException("Oid do tipo de integração inválido.");

            if (conferenciaEntrada.NumeroOrdem <= 0)
                throw new ServiceLayerException("Número de Ordem da nota de entrada não foi informado.");

            if (conferenciaEntrada.QuantidadeConferida < 0)
                throw new ServiceLayerException("Quantidade conferida [" + conferenciaEntrada.QuantidadeConferida.ToString() + "] não informada ou inválida.");

            // The unit is required because only items with this exact unit are candidates below.
            if (string.IsNullOrEmpty(conferenciaEntrada.Unidade))
                throw new ServiceLayerException("Unidade não informada ou inválida.");

            // The invoice is loaded by its order number and must exist before the product is
            // looked up.
            var notaFiscalEntrada = DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.Get(conferenciaEntrada.NumeroOrdem);
            if (notaFiscalEntrada == null)
                throw new ServiceLayerException("Nota Fiscal de Entrada [ NumeroOrdem: " + conferenciaEntrada.NumeroOrdem.ToString() + "] não foi encontrada.");

            bool usarReferencia;
            // Here the full product is loaded, since its Codigo is used to match items, conferred
            // lots and lot rows.
            var produto = ObterProdutoDaConferencia(conferenciaEntrada.CodigoProduto, conferenciaEntrada.ReferenciaProduto, out usarReferencia);

            //FICHA:413080.
            var ultimoLogOperacaoEntradaSaida = DomainBaseRepository<LogOperacaoEntradaSaida, ILogOperacaoEntradaSaidaRepository>.Repository.ObterUltimoLog(notaFiscalEntrada.Codigo, TipoNotaFiscalLogOperacaoEntradaSaida.NotaFiscalEntrada);
            // The invoice's latest entry log must exist and show AguardandoConferenciaMercadoria;
            // a missing log also throws.
            if (ultimoLogOperacaoEntradaSaida == null || ultimoLogOperacaoEntradaSaida.SituacaoNota != SituacaoConferenciaNotaFiscal.AguardandoConferenciaMercadoria)
                throw new ServiceLayerException("Nota Fiscal de Entrada não está aguardando conferência.");

            // Only the item's unit is trimmed, so an item unit "UN " matches a request "UN", but a
            // request " UN" matches nothing.
            var itensEntrada = notaFiscalEntrada.Itens.Where(x => x.CodProduto == produto.Codigo && x.UnidadeMedida.Trim() == conferenciaEntrada.Unidade).ToList();
            if (itensEntrada.Count == 0)
                throw new ServiceLayerException(string.Format("Não foi encontrado na nota [{0}] nenhum item com produto [", conferenciaEntrada.NumeroOrdem) + (usarReferencia ? conferenciaEntrada.ReferenciaProduto : conferenciaEntrada.CodigoProduto) + "] e unidade [" + conferenciaEntrada.Unidade + "].");

            // All conferred item rows of the invoice are read once and filtered per item in the
            // loop.
            var itensConferidosDaNota = DomainBaseRepository<ConferePedidoItem, IConferePedidoItemRepository>.Repository.ObterPorNota(notaFiscalEntrada.Codigo);
            // Total already conferred for this lot on this invoice and product; an empty result
            // sums to 0, and without a lot the value is 0 with no query.
            decimal saldoLoteAConferir = string.IsNullOrEmpty(conferenciaEntrada.LoteInterno) ? 0m : (decimal)DomainBaseRepository<ConferePedidoItemLote, IConferePedidoItemLoteRepository>.Repository.ObterPorNotaEProduto(notaFiscalEntrada.Codigo, produto.Codigo, conferenciaEntrada.LoteInterno).Sum(x => x.QuantidadeConferida).Value;
            List<ControleParaConferenciaDeProdutosContract<ItemNotaFiscalEntrada>> listaItensNota = new List<ControleParaConferenciaDeProdutosContract<ItemNotaFiscalEntrada>>();

            // Builds, for each candidate item, how much is still open, in the invoice's item
            // order.
            foreach (var item in itensEntrada)
            {
                // Open quantity is the item quantity minus what was already conferred for its item
                // code, e.g. 10 − 4 = 6.
                ControleParaConferenciaDeProdutosContract<ItemNotaFiscalEntrada> produtoNotaEntrada = new ControleParaConferenciaDeProdutosContract<ItemNotaFiscalEntrada>
                {
                    IdentificadorItem = item.Id.ToString(),
                    Quantidade = item.Quantidade - (decimal)itensConferidosDaNota.Where(x => x.CodigoItem == item.Codigo).Sum(x => x.QuantidadeConferida).Value
                };

                // The lot amount already conferred is used up over the items in order, and each
                // item keeps the rest of its quantity as open lot room.
                if (!string.IsNullOrEmpty(conferenciaEntrada.LoteInterno))
                {
                    // Example: 12 already conferred on the lot with items of 10 and 8 gives 10
                    // then 2, so lot room is 0 and then 6.
                    decimal qtdlote = saldoLoteAConferir > item.Quantidade ? item.Quantidade : saldoLoteAConferir;
                    produtoNotaEntrada.QuantidadeLote = (item.Quantidade - qtdlote);
                    saldoLoteAConferir -= qtdlote;
                }

                // Items with nothing open in either amount are dropped; if none remain, the
                // product is reported as fully checked.
                if (produtoNotaEntrada.Quantidade > 0 || produtoNotaEntrada.QuantidadeLote > 0)
                    listaItensNota.Add(produtoNotaEntrada);
            }

            if (listaItensNota.Count() == 0)
                throw new ServiceLayerException("O produto [" + (usarReferencia ? conferenciaEntrada.ReferenciaProduto : conferenciaEntrada.CodigoProduto) + string.Format("] e unidade [{0}] já foi totalmente conferido nesta nota [{1}].", conferenciaEntrada.Unidade, conferenciaEntrada.NumeroOrdem));

            // Ascending open quantity makes the fallback pick in the loop below take the smallest
            // open item first.
            listaItensNota = listaItensNota.OrderBy(x => x.Quantidade).ToList();

            List<ControleParaConferenciaDeProdutosContract<ItemNotaFiscalEntrada>> itensAConferir = new List<ControleParaConferenciaDeProdutosContract<ItemNotaFiscalEntrada>>();
            // Balance to spread over items; the lot balance starts at the same amount but is used
            // only when a lot was given.
            decimal saldoDistribuir = conferenciaEntrada.QuantidadeConferida;
            decimal saldoLoteDistribuir = string.IsNullOrEmpty(conferenciaEntrada.LoteInterno) ? 0 : conferenciaEntrada.QuantidadeConferida;

            // Each pass picks one item not picked before: first one whose open amount equals the
            // balance exactly, otherwise the smallest one left.
            do
            {
                var itensJaIncluidos = itensAConferir.Select(x => x.IdentificadorItem).ToArray();
                // Example with open items 3, 5 and 9: a quantity of 5 goes straight to the 5 item
                // and ends the loop.
                var itemMenor = listaItensNota.Where(x => x.Quantidade == saldoDistribuir && !itensJaIncluidos.Contains(x.IdentificadorItem)).FirstOrDefault();
                if (itemMenor == null)
                {
                    // Example with 3, 5 and 9 and a quantity of 7: no exact match, so 3 is taken,
                    // leaving 4, then the 5 item takes 4 and the balance is 0.
                    itemMenor = listaItensNota.Where(x => !itensJaIncluidos.Contains(x.IdentificadorItem)).FirstOrDefault();
                    // Every item has been used, so the loop ends even if balance is left; the
                    // leftover is added to the last item below.
                    if (itemMenor == null)
                        break;
                }

                // The chosen item is reloaded by its id with its conference data, which
                // RegistrarConferencia needs for the note, lot and branch.
                var item = DomainBaseRepository<ItemNotaFiscalEntrada, IItemNotaFiscalEntradaRepository>.Repository.ObterDadosConferenciaEntrada(int.Parse(itemMenor.IdentificadorItem));

                if (item == null)
                    throw new ServiceLayerException("Item de Nota Fiscal de Entrada [ Id: " + itemMenor.IdentificadorItem + "] não foi encontrado.");

                // The lot rules are checked per chosen item, so a later item can still throw after
                // earlier picks, before anything is registered.
                if (string.IsNullOrEmpty(conferenciaEntrada.LoteInterno) && item.Lotes.Count > 0)
                    throw new ServiceLayerException("Item " + item.Codigo + " da Nota Fiscal de entrada possui lote, mas não foi informado o lote da conferência.");

                if (!string.IsNullOrEmpty(conferenciaEntrada.LoteInterno) && item.Lotes.Count < 0)
                    throw new ServiceLayerException("Item " + item.Codigo + " da Nota Fiscal de entrada não possui nenhum lote.");

                // Each item gets the smaller of its open amount and the balance, e.g. open 5 and
                // balance 4 gives 4.
                ControleParaConferenciaDeProdutosContract<ItemNotaFiscalEntrada> novoConferida = new ControleParaConferenciaDeProdutosContract<ItemNotaFiscalEntrada>
                {
                    IdentificadorItem = item.Id.ToString(),
                    Item = item,
                    Quantidade = itemMenor.Quantidade <= saldoDistribuir ? itemMenor.Quantidade : saldoDistribuir
                };

                if (!string.IsNullOrEmpty(conferenciaEntrada.LoteInterno))
                {
                    var lote = item.Lotes
                        .Where(x => x.LoteInterno == conferenciaEntrada.LoteInterno)
                        .FirstOrDefault();

                    if (lote == null)
                        throw new ServiceLayerException("Lote [" + conferenciaEntrada.LoteInterno + "] não encontrado");

                    if (lote.CodigoProduto != produto.Codigo)
                        throw new ServiceLayerException("Código do produto informado [" + produto.Codigo + "] é diferente do código do produto do lote do item da nota [" + lote.CodigoProduto + "]");

                    if (lote.CodigoFilial != item.CodigoFilial)
                        throw new ServiceLayerException("Filial do Lote [" + lote.CodigoFilial + "] é diferente da filial do item da nota [" + item.CodigoFilial + "]");

                    // Lot amount per item is the smaller of its open lot room and the lot balance,
                    // which is then reduced by that amount.
                    novoConferida.QuantidadeLote = itemMenor.QuantidadeLote <= saldoLoteDistribuir ? itemMenor.QuantidadeLote : saldoLoteDistribuir;

                    saldoLoteDistribuir -= novoConferida.QuantidadeLote;
                }

                // Runs even in lot mode, where the loop stops on the lot balance instead of this
                // one.
                saldoDistribuir = saldoDistribuir - novoConferida.Quantidade;
                itensAConferir.Add(novoConferida);
            }
            while ((string.IsNullOrEmpty(conferenciaEntrada.LoteInterno) ? saldoDistribuir : saldoLoteDistribuir) > 0);

            // Quantity left after all items were used goes to the last picked item, e.g. 20 over
            // 3, 5 and 9 ends with 9 + 3 = 12 on the last.
            if (saldoDistribuir > 0 || saldoLoteDistribuir > 0)
            {
                var lastItem = itensAConferir.Last();
                lastItem.Quantidade += saldoDistribuir;
                if (!string.IsNullOrEmpty(conferenciaEntrada.LoteInterno))
                    lastItem.QuantidadeLote += saldoLoteDistribuir;
            }

            List<int> idConfere = new List<int>();
            // Registration happens only after all picks and lot checks pass, one
            // RegistrarConferencia call per picked item.
            foreach (var itemCompilado in itensAConferir)
            {
                // With a zero quantity and no lot, one pass picks the smallest open item and
                // registers 0 for it.
                var conferePedidoId = RegistrarConferencia(itemCompilado.Item, (double)itemCompilado.Quantidade, conferenciaEntrada.LoteInterno, itemCompilado.QuantidadeLote);
                idConfere.Add(itemCompilado.IdentificadorItem.ToInt32());
            }

            // Unlike ConferenciaEntrada this always tries the invoice confirmation, which itself
            // checks whether the invoice is fully conferred.
            TratarNotaTotalmenteConferida(conferenciaEntrada.NumeroOrdem);

            // Returns the ids of the registered invoice items, each picked at most once.
            return idConfere;
        }

        /// <summary>
        ///Confirma nota se estiver com a conferência concluida
        /// </summary>
        /// <param name="numeroOrdemNota"> Número de ordem da nota que é conferida</param>
        /// <returns>True em caso de sucesso</returns>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public bool TratarNotaTotalmenteConferida(int numeroOrdemNota)
        {
            LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==>INICIO TratarNotaTotalmenteConferida - numeroOrdemNota={0}", numeroOrdemNota), true);
            Stopwatch stopWatch = Stopwatch.StartNew();
            // Stays false when the order number is not positive, is 7, or the invoice is already
            // confirmed.
            bool finalizouConferencia = false;

            if (numeroOrdemNota > 0 && numeroOrdemNota != 7)
            {
                // Only the latest entry log of this invoice is read, so an older
                // OperacaoConfirmada log followed by a newer one of another situation allows a new
                // confirmation.
                var ultimoLogOperacaoEntradaSaida = DomainBaseRepository<LogOperacaoEntradaSaida, ILogOperacaoEntradaSaidaRepository>.Repository.ObterUltimoLog(numeroOrdemNota, TipoNotaFiscalLogOperacaoEntradaSaida.NotaFiscalEntrada);
                LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==>INICIO TratarNotaTotalmenteConferida - ObterUltimoLog - [{0}] - {1} ", SituacaoConferenciaNotaFiscal.OperacaoConfirmada, stopWatch.Elapsed.TotalSeconds), true);

                // A note whose latest entry log already shows OperacaoConfirmada is not
                // confirmed a second time. ConfirmarAposConferencia writes that log, so repeated
                // calls do nothing once it has succeeded.
                if (ultimoLogOperacaoEntradaSaida == null || ultimoLogOperacaoEntradaSaida.SituacaoNota != SituacaoConferenciaNotaFiscal.OperacaoConfirmada)
                {
                    LogHelper.Performance<ConferenciaEntradaService>("MANUT-559 ==> TratarNotaTotalmenteConferida - log=" + JsonConvert.SerializeObject(ultimoLogOperacaoEntradaSaida), true);

                    var inicioVerificarNotaTotalmenteConferida = stopWatch.Elapsed.TotalSeconds;
                    LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==>INICIO TratarNotaTotalmenteConferida - VerificarNotaTotalmenteConferida - {0}", stopWatch.Elapsed.TotalSeconds - inicioVerificarNotaTotalmenteConferida), true);

                    var inicioConfirmarAposConferencia = stopWatch.Elapsed.TotalSeconds;
                    // Its boolean result is not read, so true is returned below even when the
                    // invoice turned out not to be fully conferred.
                    ConfirmarAposConferencia(numeroOrdemNota);
                    LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==>INICIO TratarNotaTotalmenteConferida - VerificarNotaTotalmenteConferida - {0}", stopWatch.Elapsed.TotalSeconds - inicioConfirmarAposConferencia), true);

                    finalizouConferencia = true;
                }
            }

            stopWatch.Stop();
            LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==>FIM TratarNotaTotalmenteConferida - numeroOrdemNota={0} - {1}", numeroOrdemNota, stopWatch.Elapsed.TotalSeconds), true);

            // True means a confirmation was run in this call, not that the invoice changed state.
            return finalizouConferencia;
        }

        /// <summary>
        /// Registra a quantidade conferida nas tabelas de conferência de pedido de compra
        /// </summary>
        /// <param name="itemNF">Item de nota fiscal que foi conferido</param>
        /// <param name="quantidadeConferida">Quantidade conferida</param>
        /// <param name="codigoLote">Código do lote conferido (null se o item de nota fiscal não usar lote)</param>
        /// <returns>Id do conferepedidolista, que foi o id gravado</returns>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public int RegistrarConferencia(ItemNotaFiscalEntrada itemNF, double quantidadeConferida, string codigoLote, decimal quantidadeTotalLote)
        {
            // Each call finds or creates the check pedido (ConferePedido) for the item's invoice,
            // then its list row for the note, product and purchase order, then its item row, and
            // optionally a lot row, adding the quantity to each level.
            LogHelper.Performance<ConferenciaEntradaService>("MANUT-559 ==> metodo RegistrarConferencia INICIO", true);
            Stopwatch stopWatch = Stopwatch.StartNew();

            //Registra se o pedido de conferência foi criado ou atualizado

            bool pedidoConferenciaNovo = false;
            bool listaConferenciaNovo = false;

            // Pedido, list and item are either loaded or created step by step below, and the two
            // flags record which were created so their lookups can be skipped.
            ConferePedido pedidoConferencia = null;
            ConferePedidoLista listaConferecia = null;
            ConferePedidoItem itemDoPedidoConferecia = null;

            // A list number already stored on the loaded note is used first; otherwise the pedido
            // is found by the invoice order number.
            if (itemNF.NotaFiscal != null && itemNF.NotaFiscal.NumeroListaConferencia > 0)
                pedidoConferencia = DomainBaseRepository<ConferePedido, IConferePedidoRepository>.Repository.Get(itemNF.NotaFiscal.NumeroListaConferencia);
            else
                pedidoConferencia = DomainBaseRepository<ConferePedido, IConferePedidoRepository>.Repository.ObterPeloNumeroOrdemNota(itemNF.NumeroOrdemNota);

            // An existing pedido is marked in use in the database before the in-use test below
            // reads EmUso on the loaded object.
            if (pedidoConferencia != null && pedidoConferencia.NumeroLista > 0)
                DomainBaseRepository<ConferePedido, IConferePedidoRepository>.Repository.GravarEmUso(pedidoConferencia.NumeroLista, 1);

            LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> metodo RegistrarConferencia - Buscou conferePedido - {0}", stopWatch.Elapsed.TotalSeconds), true);

            // A loaded pedido whose EmUso is not 0 makes the call throw, so two registrations
            // cannot work on the same pedido at once.
            if (pedidoConferencia != null && pedidoConferencia.EmUso != 0)
                throw new ServiceLayerException("Confere pedido [" + pedidoConferencia.NumeroLista + "] está em uso por outro processo");

            // A new pedido starts in use with today's date and the item's branch, and is flushed
            // before its NumeroLista is written to the note and copied into the list and item
            // rows.
            if (pedidoConferencia == null)
            {
                var inicioGravarNovoConferePedido = stopWatch.Elapsed.TotalSeconds;
                pedidoConferenciaNovo = true;
                pedidoConferencia = new ConferePedido();
                pedidoConferencia.EmUso = 1;
                pedidoConferencia.Data = DateTime.Now.Date;
                pedidoConferencia.CodigoFilial = itemNF.CodigoFilial;
                pedidoConferencia.Listas = null;
                LogHelper.Performance<ConferenciaEntradaService>("MANUT-559 ==> metodo RegistrarConferencia - Antes gravar novo [conferePedido]", true);
                pedidoConferencia.SaveOrUpdate();
                pedidoConferencia.Flush();
                LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo RegistrarConferencia - Gravou novo conferePedido - {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioGravarNovoConferePedido, stopWatch.Elapsed.TotalSeconds), true);
            }
            // Kept at 1 for the rest of the call and set back to 0 only in the final save, so any
            // throw in between skips that reset.
            pedidoConferencia.EmUso = 1;

            var inicioAtualizarNumeroListaConferencia = stopWatch.Elapsed.TotalSeconds;

            DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.AtualizarNumeroListaConferencia(itemNF.NumeroOrdemNota, pedidoConferencia.NumeroLista);
            LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo RegistrarConferencia -fim AtualizarNumeroListaConferencia - {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioAtualizarNumeroListaConferencia, stopWatch.Elapsed.TotalSeconds), true);
            var inicioObterConferePedidoLista = stopWatch.Elapsed.TotalSeconds;
            // A pedido made in this call cannot yet have list rows, so the lookup is only done for
            // an existing one.
            if (!pedidoConferenciaNovo)
            {
                pedidoConferencia.EmUso = 1;
                // The list row is keyed by list number, invoice order number, product code and
                // purchase order number.
                listaConferecia = DomainBaseRepository<ConferePedidoLista, IConferePedidoListaRepository>.Repository.Obter(pedidoConferencia.NumeroLista, itemNF.NumeroOrdemNota, itemNF.CodProduto, itemNF.NumeroPedidoCompra);
                LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo RegistrarConferencia - buscou lista  - {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioObterConferePedidoLista, stopWatch.Elapsed.TotalSeconds), true);
            }

            // A missing list row is created and flushed with no items or lots, and the item lookup
            // below is then skipped.
            if (listaConferecia == null)
            {   //CRIA A LISTA DE CONFERENCIA 
                LogHelper.Performance<ConferenciaEntradaService>("MANUT-559 ==> Metodo RegistrarConferencia - Não encontrou a lista, criando outra", true);
                var inicioGravarNovoConferePedidoLista = stopWatch.Elapsed.TotalSeconds;
                listaConferenciaNovo = true;
                listaConferecia = new ConferePedidoLista();
                listaConferecia.NumeroLista = pedidoConferencia.NumeroLista;
                listaConferecia.NumeroOrdemNota = itemNF.NumeroOrdemNota;
                listaConferecia.NumeroPedido = itemNF.NumeroPedidoCompra;
                listaConferecia.CodigoProduto = itemNF.CodProduto;
                LogHelper.Performance<ConferenciaEntradaService>("MANUT-559 ==> metodo RegistrarConferencia - Antes gravar novo [ConferePedidoLista]", true);
                listaConferecia.Itens = null;
                listaConferecia.Lotes = null;
                listaConferecia.SaveOrUpdate();
                listaConferecia.Flush();
                LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo RegistrarConferencia - buscou lista  - {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioGravarNovoConferePedidoLista, stopWatch.Elapsed.TotalSeconds), true);
            }

            // An existing list row may already hold this item, which is looked up by the same keys
            // plus the item code.
            if (!listaConferenciaNovo)
            {   //Verifica se o item atual já foi conferido
                var inicioObterConferePedidoItem = stopWatch.Elapsed.TotalSeconds;
                itemDoPedidoConferecia = DomainBaseRepository<ConferePedidoItem, IConferePedidoItemRepository>.Repository.Obter(pedidoConferencia.NumeroLista, itemNF.Codigo, itemNF.NumeroOrdemNota, itemNF.CodProduto, itemNF.NumeroPedidoCompra);
                LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo RegistrarConferencia -fim Obter Item - {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioObterConferePedidoItem, stopWatch.Elapsed.TotalSeconds), true);

                // Without a lot, an item whose conferred total equals its quantity exactly is
                // refused; a total below or above that amount is still added to.
                if (string.IsNullOrEmpty(codigoLote) && itemDoPedidoConferecia != null && itemDoPedidoConferecia.QuantidadeConferida == (double)itemNF.Quantidade)
                    //Produtos sem lote não podem ser conferidos mais de uma vez
                    throw new ServiceLayerException("Item da nota de entrada pedido [id:" + itemNF.Id + "] já foi totalmente conferido");
            }

            var inicioGravarConferePedidoItem = stopWatch.Elapsed.TotalSeconds;
            //Se o item atual não foi encontrado, então cria um novo
            if (itemDoPedidoConferecia == null)
            { //não possui itens desse produto conferidos
                // A new item row starts at zero with OidItemVolume 7, so the addition below gives
                // the first quantity.
                itemDoPedidoConferecia = new ConferePedidoItem();
                itemDoPedidoConferecia.NumeroLista = pedidoConferencia.NumeroLista;
                itemDoPedidoConferecia.NumeroOrdemNota = itemNF.NumeroOrdemNota;
                itemDoPedidoConferecia.NumeroPedido = itemNF.NumeroPedidoCompra;
                itemDoPedidoConferecia.CodigoProduto = itemNF.CodProduto;
                itemDoPedidoConferecia.CodigoItem = itemNF.Codigo;
                itemDoPedidoConferecia.OidItemVolume = 7;
                itemDoPedidoConferecia.QuantidadeConferida = 0;
                LogHelper.Performance<ConferenciaEntradaService>("MANUT-559 ==> metodo RegistrarConferencia -  gerando novo [ConferePedidoItem]", true);
            }

            // Quantities add up across calls, e.g. 3 then 4 conferred gives 7 on the same row.
            itemDoPedidoConferecia.QuantidadeConferida += quantidadeConferida;

            LogHelper.Performance<ConferenciaEntradaService>("MANUT-559 ==> metodo RegistrarConferencia -  gravar [ConferePedidoItem]", true);
            itemDoPedidoConferecia.SaveOrUpdate();
            itemDoPedidoConferecia.Flush();
            LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo RegistrarConferencia -fim gravarItem - {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioGravarConferePedidoItem, stopWatch.Elapsed.TotalSeconds), true);

            // The lot row is keyed like the list row plus the lot code, so all items of one
            // product on an invoice share one lot total per lot.
            if (!string.IsNullOrEmpty(codigoLote))
            {   //Tratar lote
                var inicioTratarLote = stopWatch.Elapsed.TotalSeconds;
                var itemDoLoteCorrente = DomainBaseRepository<ConferePedidoItemLote, IConferePedidoItemLoteRepository>.Repository.Obter(pedidoConferencia.NumeroLista, itemNF.NumeroOrdemNota, itemNF.CodProduto, itemNF.NumeroPedidoCompra, codigoLote);

                // A lot whose conferred total already equals the lot quantity passed in is
                // refused; the item row above has already been updated in this call.
                if (itemDoLoteCorrente != null && itemDoLoteCorrente.QuantidadeConferida == (double)quantidadeTotalLote)
                {
                    throw new ServiceLayerException("Lote [" + codigoLote + "] já foi totalmente conferido");
                }

                // A first registration inserts the lot row with the quantity, later ones go
                // through AtualizarQuantidade with the quantity of this call.
                if (itemDoLoteCorrente == null)
                    DomainBaseRepository<ConferePedidoItemLote, IConferePedidoItemLoteRepository>.Repository.Inserir(pedidoConferencia.NumeroLista, itemNF.NumeroOrdemNota, itemNF.NumeroPedidoCompra, itemNF.CodProduto, codigoLote, quantidadeConferida);
                else
                    DomainBaseRepository<ConferePedidoItemLote, IConferePedidoItemLoteRepository>.Repository.AtualizarQuantidade(pedidoConferencia.NumeroLista, itemNF.NumeroOrdemNota, itemNF.CodProduto, codigoLote, quantidadeConferida);

                LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo RegistrarConferencia -fim tratrLote - {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioTratarLote, stopWatch.Elapsed.TotalSeconds), true);
            }

            LogHelper.Performance<ConferenciaEntradaService>("MANUT-559 ==> metodo RegistrarConferencia -  Antes gravação final do [conferePedido]", true);
            // Freeing the pedido is the last write, so another call sees EmUso 0 only after the
            // item and lot rows are saved.
            pedidoConferencia.EmUso = 0;
            pedidoConferencia.SaveOrUpdate();
            pedidoConferencia.Flush();
            stopWatch.Stop();

            LogHelper.Performance<ConferenciaEntradaService>("MANUT-559 ==>FIM metodo RegistrarConferencia - " + stopWatch.Elapsed.TotalSeconds, true);
            // Returns the pedido's list number, which ConferenciaEntrada hands back to its caller.
            return pedidoConferencia.NumeroLista;
        }

        #region Métodos privados

        /// <summary>
        /// Confirmação da nota fiscal de Entrada se estiver com a sua conferência completa
        /// </summary>
        /// <param name="numeroOrdemNota"> Número de ordem da nota que é conferida</param>
        /// <returns>Retorna true em caso de sucesso</returns>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        private bool ConfirmarAposConferencia(int numeroOrdemNota)
        {
            // Applies the effects of a fully conferred invoice: stock, confirmation flag and
            // shipment invoice for the eligible operations, then payables, the confirmation log
            // and, for invoices that are not avulsa, purchase orders, purchase totals and
            // reservations.
            LogHelper.Performance<ConferenciaEntradaService>("MANUT-559 ==> metodo ConfirmarAposConferencia INICIO", true);
            Stopwatch stopWatch = Stopwatch.StartNew();

            // Uses the same order number rules as TratarNotaTotalmenteConferida: values at or
            // below zero and the value 7 are refused, here with an exception.
            if (numeroOrdemNota <= 0 || numeroOrdemNota == 7)
                throw new ServiceLayerException("ConfirmarAposConferencia - Número de ordem da nota não foi informado");

            var stopWatch2 = Stopwatch.StartNew();
            var notaFiscalEntrada = DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.Get(numeroOrdemNota);
            LogHelper.Performance<ConferenciaEntradaService>(string.Format("   MANUT-559 ==> Metodo ConfirmarAposConferencia - NotaFiscalEntrada.Repository.Get - tempogasto={0}", stopWatch2.Elapsed.TotalSeconds), true);

            if (notaFiscalEntrada == null)
                throw new ServiceLayerException(String.Format("Nota Fiscal de Entrada [NumOrd:{0}] não encontrada", numeroOrdemNota));

            stopWatch2 = Stopwatch.StartNew();
            // When the repository reports the invoice as not fully conferred, the method returns
            // false before writing anything.
            if (!DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.VerificarNotaTotalmenteConferida(numeroOrdemNota))
            {
                return false;
            }
            else
            {
                LogHelper.Performance<ConferenciaEntradaService>(string.Format("   MANUT-559 ==> Metodo ConfirmarAposConferencia - VerificarNotaTotalmenteConferida- tempogasto={0}", stopWatch2.Elapsed.TotalSeconds), true);
            }


            // Stock is handled for every operation outside the transfer group, and for transfers
            // only when the branch parameter UTILIZA_COLETOR_CONFERENCIA_ENTRADA is "S".
            if ((!notaFiscalEntrada.TipoOperacao.GrupoTransferencia())
                || (notaFiscalEntrada.TipoOperacao.GrupoTransferencia()
                    && Parametro.Obter("UTILIZA_COLETOR_CONFERENCIA_ENTRADA", notaFiscalEntrada.Filial.Oid) == "S"))
            {
                var inicioAtualizarEstoqueItens = stopWatch.Elapsed.TotalSeconds;
                // Starts true and becomes false only when the operation id is above 7 and fails
                // one of the two integration tests, so an id of 7 or less keeps it true.
                bool enviouParaDeposito = true;
                int oidTipoOperacao = notaFiscalEntrada?.TipoOperacao?.Oid ?? 0;
                if (oidTipoOperacao > 7)
                {
                    if (enviouParaDeposito && !DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.TestarIntegracao(oidTipoOperacao, 16099))
                        enviouParaDeposito = false;
                    if (enviouParaDeposito && !DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.TestarIntegracao(oidTipoOperacao, 15884))
                        enviouParaDeposito = false;
                }

                // With PRODUTO_EM_TRANSITO set to "S" at the branch, transfer invoices also
                // confirm their lots below and may be marked confirmed.
                bool utilizaProdutosEmTransito = Parametro.Obter("PRODUTO_EM_TRANSITO", notaFiscalEntrada.Filial.Oid) == "S";
                bool utilizaProdutosEmTransitoTransf = notaFiscalEntrada.TipoOperacao.GrupoTransferencia() && utilizaProdutosEmTransito;

                // One stock helper object is shared by all items of the invoice.
                EstoqueProdutoFilial estoqueProdutoFilial = new EstoqueProdutoFilial();
                foreach (ItemNotaFiscalEntrada itemNotaFiscal in notaFiscalEntrada.Itens)
                {
                    var stopWatchItem = Stopwatch.StartNew();
                    // Items not yet marked to update stock are flagged both in memory and in the
                    // database by item id.
                    if (!itemNotaFiscal.AtualizaEstoque)
                    {
                        itemNotaFiscal.AtualizaEstoque = true;
                        DomainBaseRepository<ItemNotaFiscalEntrada, IItemNotaFiscalEntradaRepository>.Repository.AtualizarCampoAtualizaEstoque(itemNotaFiscal.Id, 1);
                    }
                    // For transit transfers every lot of the item is confirmed on the outgoing lot
                    // side by its code.
                    if (utilizaProdutosEmTransitoTransf)
                        itemNotaFiscal.Lotes
                            .ToList()
                            .ForEach(x => DomainBaseRepository<SaidaLoteProduto, ISaidaLoteProdutoRepository>.Repository.ConfirmarLote(x.Codigo));

                    if (enviouParaDeposito)
                    {
                        //Atualizar Estoque do depósito
                        var quantidadePrimeiraUnidade = itemNotaFiscal.Produto.ConverterQuantidadeParaPrimeiraUnidade((double)itemNotaFiscal.Quantidade, itemNotaFiscal.FatorConversao, itemNotaFiscal.UnidadeMedida);

                        // Stock is raised by the item quantity converted to the product's first
                        // unit, together with the quantity reserved for this product and branch by
                        // WMS transfer orders of this invoice.
                        var quantidade = ObterQuantidadeReservadaPedidoTransferenciaWms(numeroOrdemNota, itemNotaFiscal.Produto.Codigo, itemNotaFiscal.Filial.Codigo);
                        estoqueProdutoFilial.AtualizarEstoque(null, itemNotaFiscal.Filial.Codigo, itemNotaFiscal.Filial.Oid, itemNotaFiscal.Produto.Codigo, quantidadePrimeiraUnidade, quantidade);
                    }
                    LogHelper.Performance<ConferenciaEntradaService>(String.Format("   MANUT-559 ==> Metodo ConfirmarAposConferencia - AtualizandoEstoque item={0} - {1}", itemNotaFiscal.Codigo, stopWatchItem.Elapsed.TotalSeconds - inicioAtualizarEstoqueItens), true);
                }
                LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo ConfirmarAposConferencia - fim ObterContaPagarAssociadoNotaFiscalEntrada Quant Itens={0} - {1} -  Acumulado={2}", notaFiscalEntrada.Itens.Count, stopWatch.Elapsed.TotalSeconds - inicioAtualizarEstoqueItens, stopWatch.Elapsed.TotalSeconds), true);

                // The invoice is marked confirmed once, and for transfers only when transit
                // products are used at the branch.
                if (!notaFiscalEntrada.Confirmada && (!notaFiscalEntrada.TipoOperacao.GrupoTransferencia() || utilizaProdutosEmTransito))
                {
                    var inicioGravarComoConfirmada = stopWatch.Elapsed.TotalSeconds;
                    DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.GravarComoConfirmada(numeroOrdemNota);
                    notaFiscalEntrada.Confirmada = true;                    
                    LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==>  Metodo ConfirmarAposConferencia - fim  GravarComoConfirmada- {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioGravarComoConfirmada, stopWatch.Elapsed.TotalSeconds), true);
                }

                // A new sales-invoice service builds the invoice for sending the goods to a depot,
                // called for every invoice that passed the stock condition above.
                NotaFiscalSaidaService service = new NotaFiscalSaidaService();
                var inicioGerarNFEnvioMercadoriaDeposito = stopWatch.Elapsed.TotalSeconds;
                service.GerarNFEnvioMercadoriaDeposito(numeroOrdemNota, true);
                LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==>  Metodo ConfirmarAposConferencia - fim GerarNFEnvioMercadoriaDeposito- {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioGerarNFEnvioMercadoriaDeposito, stopWatch.Elapsed.TotalSeconds), true);

            }


            ///FICHA:470207 DE PRODUÇÃO.
            var inicioObterContaPagarAssociadoNotaFiscalEntrada = stopWatch.Elapsed.TotalSeconds;
            // Payables tied to the invoice are released whether or not the stock block above ran.
            var contasAPagar = DomainBaseRepository<ContaPagar, IContaPagarRepository>.Repository.ObterContaPagarAssociadoNotaFiscalEntrada(numeroOrdemNota);
            LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo ConfirmarAposConferencia - fim ObterContaPagarAssociadoNotaFiscalEntrada - {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioObterContaPagarAssociadoNotaFiscalEntrada, stopWatch.Elapsed.TotalSeconds), true);

            var inicioGravarContasAPagar = stopWatch.Elapsed.TotalSeconds;
            foreach (var contaPagar in contasAPagar)
            {
                // A negative forecast situation is made positive, e.g. −2 becomes 2, and a
                // positive one is left as it is.
                contaPagar.CodigoSituacaoPrevisao = Math.Abs(contaPagar.CodigoSituacaoPrevisao);
                contaPagar.SaveOrUpdate();
                contaPagar.Flush();

                // Only financial facts of the account in the Bloqueado situation are loaded and
                // each is set to Aberto.
                var fatosFinanceiros = FatoFinanceiro.Repository.ObterPelaConta(contaPagar.Oid, null, SituacaoFatoFinanceiro.Bloqueado);
                foreach (var fatoFinanceiro in fatosFinanceiros)
                {
                    fatoFinanceiro.Situacao = SituacaoFatoFinanceiro.Aberto;
                    fatoFinanceiro.SaveOrUpdate();
                    fatoFinanceiro.Flush();
                }
            }
            LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo ConfirmarAposConferencia - fim GravandoCP quant={0} - {1} -  Acumulado={2}", contasAPagar.Count, stopWatch.Elapsed.TotalSeconds - inicioGravarContasAPagar, stopWatch.Elapsed.TotalSeconds), true);

            // This OperacaoConfirmada log is the one TratarNotaTotalmenteConferida reads to avoid
            // confirming the invoice again; all three branch fields get the invoice's branch.
            var logOperacaoEntradaSaida = new LogOperacaoEntradaSaida()
            {
                NumeroOrdemNota = numeroOrdemNota,
                TipoNF = TipoNotaFiscalLogOperacaoEntradaSaida.NotaFiscalEntrada,
                SituacaoNota = SituacaoConferenciaNotaFiscal.OperacaoConfirmada,
                EstoqueNota = notaFiscalEntrada.IntegracaoComEstoque,
                CodigoFilialNF = notaFiscalEntrada.Filial.Codigo,
                CodigoFilialAtualizada = notaFiscalEntrada.Filial.Codigo,
                CodigoFilialAdicional = notaFiscalEntrada.Filial.Codigo
            };
            logOperacaoEntradaSaida.SaveOrUpdate();
            logOperacaoEntradaSaida.Flush();


            //FICHA:402615
            if (notaFiscalEntrada.FlagCriacao != FlagCriacaoNotaFiscal.NotaAvulsa)
            {
                // These three steps run only for invoices not created as avulsa, in this order:
                // purchase orders, purchase totals, then sales reservations.
                var inicioBaixarPedidoDeCompra = stopWatch.Elapsed.TotalSeconds;
                BaixarPedidoDeCompra(notaFiscalEntrada);
                LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo ConfirmarAposConferencia - fim BaixarPedidoDeCompra - {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioBaixarPedidoDeCompra, stopWatch.Elapsed.TotalSeconds), true);

                var inicioAtualizarAcumuladoreEstoqueParaCompras = stopWatch.Elapsed.TotalSeconds;
                AtualizarAcumuladoreEstoqueParaCompras(notaFiscalEntrada);
                LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo ConfirmarAposConferencia -fim AtualizarAcumuladoreEstoqueParaCompras - {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioAtualizarAcumuladoreEstoqueParaCompras, stopWatch.Elapsed.TotalSeconds), true);

                var inicioEfetuarReservaAutomaticaParaPedidoVendaRelacionadoCompra = stopWatch.Elapsed.TotalSeconds;
                EfetuarReservaAutomaticaParaPedidoVendaRelacionadoCompra(notaFiscalEntrada);
                LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==> Metodo ConfirmarAposConferencia -fim EfetuarReservaAutomaticaParaPedidoVendaRelacionadoCompra - {0} -  Acumulado={1}", stopWatch.Elapsed.TotalSeconds - inicioEfetuarReservaAutomaticaParaPedidoVendaRelacionadoCompra, stopWatch.Elapsed.TotalSeconds), true);
            }

            stopWatch.Stop();
            LogHelper.Performance<ConferenciaEntradaService>(String.Format("MANUT-559 ==>FIM metodo ConfirmarAposConferencia - {0}", stopWatch.Elapsed.TotalSeconds), true);
            // Reaching this point always returns true, whether or not the stock block ran.
            return true;
        }

        /// <summary>
        /// Metodo para baixar pedido de compra se caso não seja uma nota avulsa
        /// </summary>
        /// <param name="notaFiscalEntrada">Nota fiscal de entrada que está sendo atualizada</param>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        protected void BaixarPedidoDeCompra(NotaFiscalEntrada notaFiscalEntrada)
        {
            // For each purchase-order link of the invoice with a non-zero note quantity, raises
            // the order's received quantity and lowers the branch's quantity on order with the
            // supplier.
            if (notaFiscalEntrada == null)
                throw new ServiceLayerException("Nota Fiscal de Entrada não informada");

            // Repeats the avulsa test made by ConfirmarAposConferencia, so a direct call with an
            // avulsa invoice does nothing.
            if (notaFiscalEntrada.FlagCriacao != FlagCriacaoNotaFiscal.NotaAvulsa)
            {
                // Links are read for the invoice code with the other filters left empty or zero.
                var listaAtendePedidoCompra = DomainBaseRepository<AtendePedidoCompra, IAtendePedidoCompraRepository>.Repository.Obter(notaFiscalEntrada.Codigo, string.Empty, 0, string.Empty);
                foreach (AtendePedidoCompra item in listaAtendePedidoCompra)
                {
                    var quantidadeNota = (double)item.QuantidadeNota;
                    // Links with zero note quantity are skipped and change nothing.
                    if (quantidadeNota == 0)
                        continue;

                    // The invoice item must match both product code and item code; a link with no
                    // such item is skipped.
                    var itemNotaFiscal = notaFiscalEntrada.Itens.Where(x => x.CodProduto == item.CodigoProduto
                                                                            && x.Codigo == item.ItemNota).FirstOrDefault();

                    if (itemNotaFiscal != null)
                    {
                        EstoqueProdutoFilial estoqueProdutoFilial = new EstoqueProdutoFilial();
                        var itemPedidoCompra = DomainBaseRepository<ItemPedidoCompra, IItemPedidoCompraRepository>.Repository.Get((int)item.NumeroPedidoCompra, item.CodigoProduto);
                        if (itemPedidoCompra != null)
                        {
                            var quantidadePrimeiraUnidade = itemNotaFiscal.Produto.ConverterQuantidadeParaPrimeiraUnidade(quantidadeNota, (double)itemPedidoCompra.FatorConversaoUnidade, itemPedidoCompra.Unidade);
                            // Received quantity is capped at the ordered quantity, e.g. ordered
                            // 10, already received 8 and noted 5 gives 13, stored as 10.
                            itemPedidoCompra.QuantidadeRecebida += (decimal)quantidadeNota;
                            if (itemPedidoCompra.QuantidadeRecebida > itemPedidoCompra.Quantidade)
                                itemPedidoCompra.QuantidadeRecebida = itemPedidoCompra.Quantidade;
                        }

                        // The quantity taken off supplier orders uses the invoice item's
                        // conversion factor and unit, not the order's.
                        var quantidadePrimeiraUnidadeNF = itemNotaFiscal.Produto.ConverterQuantidadeParaPrimeiraUnidade(quantidadeNota, itemNotaFiscal.FatorConversao, itemNotaFiscal.UnidadeMedida);


                        // The branch's quantity on supplier order drops by the converted note
                        // quantity even when no purchase-order item was found.
                        estoqueProdutoFilial.AtualizarQuantidadePedidoFornecedor(itemNotaFiscal.Filial.Codigo, itemNotaFiscal.Produto.Codigo, quantidadePrimeiraUnidadeNF * -1);
                        // Only the received quantity field is written back, and only when the
                        // order item exists.
                        if (itemPedidoCompra != null)
                            DomainBaseRepository<ItemPedidoCompra, IItemPedidoCompraRepository>.Repository.AtualizarCampoQuantidadeRecebida(itemPedidoCompra.Id, itemPedidoCompra.QuantidadeRecebida);
                    }
                }
            }
        }



        /// <summary>
        /// Método para atualizar os campos de acumulado do produto e de estoque (EstoqueProdutoFilial) para o Cont. Compra.
        /// </summary>
        /// <param name="notaFiscalEntrada">Nota fiscal de entrada que está sendo atualizada</param>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        protected void AtualizarAcumuladoreEstoqueParaCompras(NotaFiscalEntrada notaFiscalEntrada)
        {
            // Updates the product's purchase fields and the branch stock's last-receipt data from
            // each invoice item.
            if (notaFiscalEntrada == null)
                throw new ServiceLayerException("Nota Fiscal de Entrada não informada");

            int oidTipoOperacao = notaFiscalEntrada.TipoOperacao.Oid;
            // Runs only for invoices that are not avulsa and whose operation passes both
            // integration tests.
            if (notaFiscalEntrada.FlagCriacao != FlagCriacaoNotaFiscal.NotaAvulsa
                && DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.TestarIntegracao(oidTipoOperacao, 16099)
                && DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.TestarIntegracao(oidTipoOperacao, 15887))
            {
                foreach (ItemNotaFiscalEntrada item in notaFiscalEntrada.Itens)
                {
                    // A zero converted quantity throws, since it would divide the ICMS value by
                    // zero to get a per-unit amount.
                    var quantidadePrimeiraUnidade = item.Produto.ConverterQuantidadeParaPrimeiraUnidade((double)item.Quantidade, item.FatorConversao, item.UnidadeMedida);
                    if (quantidadePrimeiraUnidade == 0)
                        throw new ServiceLayerException("AtualizarAcumuladoreEstoqueParaCompras - Conversão da quantidade para primeira unidade retornou zero");

                    // Product totals get the converted quantity, arrival date, ICMS per first unit
                    // and the item's sale cost.
                    DomainBase<Produto, IProdutoRepository, IProdutoRules>.Repository.AtualizarCamposCompra(item.Produto.Codigo,
                                    quantidadePrimeiraUnidade,
                                    item.DataChegada,
                                    (double)(item.ValorIcms / quantidadePrimeiraUnidade),
                                    (double)item.CustoVenda);

                    // Branch stock must exist for every item; a missing one throws and stops the
                    // loop.
                    EstoqueProdutoFilial estoqueProdutoFilial = DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.Obter(item.Produto.Codigo, item.Filial.Codigo);

                    if (estoqueProdutoFilial == null)
                        throw new ServiceLayerException("AtualizarAcumuladoreEstoqueParaCompras - Não foi encontrado o estoque [Filial:" + item.Filial.Codigo + "/Produto:" + item.Produto.Codigo + "]");

                    // Last receipt and last purchase both take the converted quantity and the
                    // item's arrival date.
                    estoqueProdutoFilial.QuantidadeUltimoRecebimento = (decimal)quantidadePrimeiraUnidade;
                    estoqueProdutoFilial.DataUltimoRecebimento = item.DataChegada;
                    estoqueProdutoFilial.QuantidadeUltimaCompra = quantidadePrimeiraUnidade;
                    estoqueProdutoFilial.DataUltimaCompra = item.DataChegada;
                    estoqueProdutoFilial.IcmUltimaCompra = (item.ValorIcms / quantidadePrimeiraUnidade);
                    // A zero or negative cost leaves the stored purchase price unchanged.
                    if (item.CustoVenda > 0)
                        estoqueProdutoFilial.PrecoCompra = item.CustoVenda;

                    estoqueProdutoFilial.SaveOrUpdate();
                    estoqueProdutoFilial.Flush();
                    // The stock entity and then its repository are flushed after each item.
                    DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.Flush();
                }
            }
        }

        /// <summary>
        /// Reserves the sales order items this purchase was bought for (PedidoCompraRelacionadoPedidoVenda of the note)
        /// that still wait on stock (PendenteEstoque "*"): their branch stock reserves the item's quantity and the item
        /// counts as reserved, as ItemPedido.CancelarItem releases it again.
        /// </summary>
        /// <param name="notaFiscalEntrada">Nota fiscal de entrada que está sendo atualizada</param>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        protected void EfetuarReservaAutomaticaParaPedidoVendaRelacionadoCompra(NotaFiscalEntrada notaFiscalEntrada)
        {
            if (notaFiscalEntrada == null)
                throw new ServiceLayerException("Nota Fiscal de Entrada não informada");

            // Links to sales orders are read by the invoice code.
            foreach (var relacionado in Entidades.Compra.PedidoCompraRelacionadoPedidoVenda.Repository.Obter(notaFiscalEntrada.Codigo))
            {
                var itemPedido = relacionado.ItemPedido;
                // Only live items still marked "*" in PendenteEstoque are handled; missing,
                // cancelled and other items are skipped.
                if (itemPedido == null || itemPedido.PendenteEstoque != "*" || itemPedido.DataCancelamento != null)
                    continue;

                // Stock is reserved at the pickup branch when it has a non-blank code, otherwise
                // at the item's own branch.
                var codigoFilial = itemPedido.FilialRetirada != null && !string.IsNullOrWhiteSpace(itemPedido.FilialRetirada.Codigo)
                    ? itemPedido.FilialRetirada.Codigo : itemPedido.Filial.Codigo;
                var estoqueProdutoFilial = DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository
                    .ObterPorCodigoProdutoEhFilial(itemPedido.Produto.Codigo, codigoFilial);
                // An item with no stock row at that branch is skipped without error and stays
                // pending.
                if (estoqueProdutoFilial == null)
                    continue;

                // The whole item quantity is added to the reserved amount, with no check against
                // stock on hand.
                estoqueProdutoFilial.QuantidadeReservada += itemPedido.Quantidade;
                estoqueProdutoFilial.SaveOrUpdate();
                estoqueProdutoFilial.Flush();

                // Setting Reserva to "S" and clearing PendenteEstoque keeps the item from being
                // reserved again by a later confirmation.
                itemPedido.Reserva = "S";
                itemPedido.PendenteEstoque = string.Empty;
                itemPedido.SaveOrUpdate();
                itemPedido.Flush();
            }
        }

        /// <summary>
        /// Passes the invoice, product and branch to the order repository and returns its reserved
        /// quantity, used as the reserved part of the depot stock update.
        /// </summary>
        protected double ObterQuantidadeReservadaPedidoTransferenciaWms(int numeroOrdemNota, string codigoProduto, string codigoFilial)
        {
            return DomainBaseRepository<Pedido, IPedidoRepository>.Repository.ObterQuantidadeReservadaPedidoTransferenciaWms(numeroOrdemNota, codigoProduto, codigoFilial);
        }

        #endregion
    }
}
