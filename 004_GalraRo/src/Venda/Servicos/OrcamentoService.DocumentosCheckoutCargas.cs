/*
 * Service operations for orcamentos and their orders (Pedido): freight markup, printing an
 * orcamento as Word or PDF from a downloaded template, branch (filial) lists, price simulation on
 * one item, checkout eligibility, and the carga flow, in which order items are grouped under a new
 * list number as ItemFaturado rows. Templates pass through a temp file: PegarArquivoTemplate
 * writes it, the Gerar methods render from it, and ApagarArquivoTemporario deletes it together
 * with its .pdf sibling in a finally block. Methods that take a string identificadorOrcamento
 * share _ObterOrcamentoPeloIdentificador, and most results are turned into contracts with
 * TransformList or Transform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security.Credentials;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Checkout;
using GalraRo.Domain.Orcamento.Entities.Transporte;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Faturamento;
using GalraRo.Entidades.Venda.Orcamento;
using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
using SituacaoFaturamento = GalraRo.Comum.SituacaoDeFaturamentoItemPedido;
using GalraRo.Empresa.Contratos;
using GalraRo.Infrastructure.CC.Core.Net;
using GalraRo.Integracao.Contratos;
using GalraRo.OpenXml;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Repositorios.Transporte;
using GalraRo.Security;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Markup;
using GalraRo.Data;
using Spring.Transaction.Interceptor;
using Spring.Transaction.Support;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        public IList<CustoFreteProdutoMarkupContract> CalcularCustoFreteMarkupReal(int identificadorOrcamento, string senhaVendedor, double valorCustoFrete)
        {
            // The updated items and the total markup are both read from the orcamento after the
            // calculation and before Sair releases it.
            var orcamento = Entidades.Venda.Orcamento.Orcamento.Obter(identificadorOrcamento, false, senhaVendedor, true);
            orcamento.CalcularCustoFreteMarkupReal(valorCustoFrete);

            var itensAtualizados = orcamento.ObterListaItensAtualizada();
            var itens = itensAtualizados?.TransformList<CustoFreteProdutoMarkupContract>();
            var markupreal = Entidades.Venda.Orcamento.Orcamento.Repository.ObterTotalMarkupRealPorUltimaPesquisaPreco(orcamento);
            orcamento.Sair(); //libera o orçamento

            // Every returned item carries the same order-wide total in MarkUpRealTotal.
            foreach (var item in itens)
            {             
                item.MarkUpRealTotal = markupreal;
            }

            return itens;
        }
        public byte[] GerarWordOrcamento(int identificadorOrcamento, string urlTemplate, UserCredential usuario)
        {
            // The template download stays outside the try: when it throws, no temp file exists yet
            // to delete.
            string fileName = PegarArquivoTemplate(urlTemplate);
            try
            {
                var orcamentoImpressaoContract = ObterOrcamentoImpressao(identificadorOrcamento);
                // A null usuario gives a null User name but still builds the report.
                ReportData reportData = new ReportData { Data = orcamentoImpressaoContract, Info = new ReportInfo { User = usuario?.Name, UsuarioLogado = usuario } };
                var wordDocument = new WordDocument(reportData, fileName, null);
                // The finally below deletes the temp template whether rendering succeeds or
                // throws.
                return wordDocument.SaveAsDoc();
            }
            finally
            {
                ApagarArquivoTemporario(fileName);
            }
        }
        public byte[] GerarPdfOrcamento(int identificadorOrcamento, string urlTemplate, UserCredential usuario)
        {
            string fileName = PegarArquivoTemplate(urlTemplate);
            try
            {
                var orcamentoImpressaoContract = ObterOrcamentoImpressao(identificadorOrcamento);
                var reportData = new ReportData { Data = orcamentoImpressaoContract, Info = new ReportInfo { User = usuario?.Name, UsuarioLogado = usuario } };
                return ConverterArquivoParaPdf(reportData, fileName);
            }
            finally
            {
                ApagarArquivoTemporario(fileName);
            }
        }

        private void ApagarArquivoTemporario(string fileName)
        {
            // Removes both the .tmp template and the .pdf name derived from it, such as
            // tmpA1B2.tmp and tmpA1B2.pdf. Errors are swallowed so cleanup never replaces the
            // result or the exception already under way.
            try
            {
                System.IO.File.Delete(fileName);
                System.IO.File.Delete(fileName.Replace(".tmp", ".pdf"));
            }
            catch
            {
            }
        }

        private byte[] ConverterArquivoParaPdf(ReportData reportData, string fileName)
        {
            var wordDocument = new WordDocument(reportData, fileName, null);            
            byte[] retorno = wordDocument.SaveAsPdf();

            return retorno;
        }

        private string PegarArquivoTemplate(string urlTemplate)
        {
            string fileName = null;


            var cliente = HttpClientServiceCollectionSingleton.getClient();
            // Blocks on .Result, so the download is synchronous for the caller. A failed status
            // gives no bytes, and the method ends with the "Falha ao obter o modelo selecionado"
            // exception.
            var responseGetTemplate = cliente.GetAsync(urlTemplate).Result;

            var arquivo = (responseGetTemplate != null && responseGetTemplate.IsSuccessStatusCode ? responseGetTemplate.Content.ReadAsByteArrayAsync().Result : null);

            if (arquivo != null)
            {

                // Each try uses a fresh temp name. GetTempFileName creates an empty .tmp file,
                // which is deleted together with any .pdf of the same base name before the
                // template bytes are written.
                for (int i = 0; i < 10; i++) //Qt máxima de tentativas
                {
                    try
                    {
                        fileName = null;

                        if (arquivo != null)
                        {
                            fileName = System.IO.Path.GetTempFileName();
                            try
                            {
                                System.IO.File.Delete(fileName);
                                System.IO.File.Delete(fileName.Replace(".tmp", ".pdf"));
                            }
                            catch
                            {
                            }

                            System.IO.File.WriteAllBytes(fileName, arquivo);
                            // A name is kept only when no .pdf with the same base name exists, so
                            // the PDF rendered later does not meet a leftover file. Otherwise the
                            // next try picks another name.
                            if (!System.IO.File.Exists(fileName.Replace(".tmp", ".pdf")))
                            {
                                break;
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        string sLog = "Tentativas:" + i.ToString() + " - Nome Arquivo: " + fileName + " - " + ex.Message;
                        // Exceptions on tries 0 to 8 are swallowed and the loop tries again; a
                        // failure on the tenth try is rethrown. If all ten tries end without a
                        // break, the last written name is still returned.
                        if (i >= 9)
                            throw;
                    }
                }
            }

            // Reached with a null name when the download gave no bytes.
            if (String.IsNullOrEmpty(fileName)) throw new System.Exception("Falha ao obter o modelo selecionado");

            return fileName;
        }

        public IList<string> ListarFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento()
        {
            var response = Pedido.Repository.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento();
            return response;
        }

        public string ObterCodigoFilialOrcamento(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            return orcamento.Filial.Codigo;
        }

        public bool VerificarOrcamentoAptoParaCheckoutMovel(string codigoVendedor, int numeroPedido)
        {
            IList<Pedido> response = Pedido.Repository.BuscarPedidosAptosParaCheckout(codigoVendedor, numeroPedido);
           
            //Valido se o Pedido = ao Número do pedido, pois o Nhibernate na Utilização do Câmbio de Moeda não traz somente o item solicitado.
            var retorno = (response != null && response.Count > 0 && response[0].Numero == numeroPedido);
            
            // Only the first row is compared: a null or empty result, or a first row with another
            // number, gives false.
            return retorno; 
        }

        public IList<OrcamentoParaCheckoutContract> BuscarPedidosAptosParaCheckout(string codigoVendedor, int? numeroPedido = 0, bool considerarSituacaoManutencaoBuscaPorNumeroPedido = false)
        {
            // At least one of the vendor code or the order number must be given; otherwise an
            // ArgumentException is thrown.
            if (string.IsNullOrEmpty(codigoVendedor) && (numeroPedido == null || numeroPedido == 0 || numeroPedido == 7)) throw new ArgumentException("É necessário informar o Vendedor ou o Número do Pedido.");

            // Caso for informar o pedido e não tiver o vendedor, precisa descobrir o vendedor do pedido para fazer a busca.
            if (string.IsNullOrEmpty(codigoVendedor))
            {
                // numeroPedido.Value cannot be null here: with an empty vendor, the guard above
                // already required a number.
                codigoVendedor = Pedido.Repository.ObterCodigoVendedor(numeroPedido.Value);
                if (string.IsNullOrEmpty(codigoVendedor)) throw new ServiceLayerException("Pedido não possui vendedor ou inexistente.");
            }

            var response = Pedido.Repository.BuscarPedidosAptosParaCheckout(codigoVendedor, numeroPedido, considerarSituacaoManutencaoBuscaPorNumeroPedido);
            return response.TransformList<OrcamentoParaCheckoutContract>();
        }

        /// <summary>
        /// Spring runs the call in a read-only transaction at ReadUncommitted isolation.
        /// </summary>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<FilialContract> ObterListaFiliais(string CodigoFilialIgnorar, string filialPesquisa)
        {
            // An empty string is passed as the branch to ignore. A null list is returned as null,
            // not as an empty list.
            var listFilial = FilialOrcamento.Repository.ListarFiliaisRetiradaTransferencia(CodigoFilialIgnorar, "", filialPesquisa);

            return listFilial == null ? null : listFilial.TransformList<FilialContract>();
        }

        public SimulacaoPrecoItemContract SimularPrecoItemOrcamento(string identificadorOrcamento, int identificador)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            var item = orcamento.ObterItem(identificador);
            // An unknown item id gives null instead of an exception, here and in the two methods
            // below.
            if (item == null) return null;
            var dadosSimulacao = item.ObterSimulacaoPreco();
            return dadosSimulacao;
        }

        public SimulacaoPrecoItemContract CalcularSimularPrecoItemOrcamento(string identificadorOrcamento, int identificador, SimulacaoPrecoItemContract dadosSimulacao)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            var item = orcamento.ObterItem(identificador);
            if (item == null) return null;
            // Same item call as the apply step below, but in the mode "Calcular"; the orcamento's
            // totals are not recomputed here.
            var dadosSimulacaoRetorno = item.DefinirDadosSimulacaoPreco(dadosSimulacao, "Calcular");
            return dadosSimulacaoRetorno;
        }

        public ItensTotaisOrcamentoContract AplicarSimularPrecoItemOrcamento(string identificadorOrcamento, int identificador, SimulacaoPrecoItemContract dadosSimulacao)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            var item = orcamento.ObterItem(identificador);
            if (item == null) return null;
            item.DefinirDadosSimulacaoPreco(dadosSimulacao, "Aplicar");
            // Totals are recomputed after the item changes and before the contract is built, so
            // the returned totals include the applied price.
            orcamento.AtualizarTotais();
            var totais = orcamento.Transform<ItensTotaisOrcamentoContract>();
            return totais;
        }

        [Transaction(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<FilialContract> ObterListaFiliaisItem(string identificadorOrcamento, int identificador, string tipo, string filialPesquisa)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            var codFilialIgnorar = string.Empty;
            var codigoFilialAtual = string.Empty;
            // tipo is compared in upper case, so "retirada" matches, and a null tipo throws
            // NullReferenceException here. For RETIRADA both branch codes stay empty. For
            // TRANSFERENCIA the orcamento's branch is passed as the current branch and the item's
            // pickup branch as the one to ignore.
            if (tipo.ToUpper() == "RETIRADA")
            {

            }
            else if (tipo.ToUpper() == "TRANSFERENCIA")
            {
                var item = orcamento.ObterItem(identificador);
                if (item == null) throw new DomainLayerException("Item do orçamento não foi encontrado");
                codigoFilialAtual = orcamento.Filial.Codigo;
                codFilialIgnorar = item.CodigoFilialRetirada;
            }
            else
            {
                throw new DomainLayerException($"Tipo de filial [{tipo}] não conhecida");
            }
            var listFilial = FilialOrcamento.Repository.ListarFiliaisRetiradaTransferencia(codigoFilialAtual, codFilialIgnorar, filialPesquisa);

            return (listFilial == null ? null : listFilial.TransformList<FilialContract>());
        }

        public bool VerificarSeEstaAptoLiberacaoPendencia(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            // Throws for any other situation, so the method returns true or throws, never false.
            if ((orcamento.Situacao != SituacaoVenda.AguardandoLiberacao) &&
                (orcamento.Situacao != SituacaoVenda.LiberacaoFaturamentoProducaoTerceiro))
            {
                throw new DomainLayerException($"O pedido {orcamento.Numero} não possui pendência a ser liberada!");
            }

            return true;
        }

        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public PageMessage<CargaIntegracaoContract> ObterPedidosAguardandoFaturamentoConferencia(int? oidIntegracao, DateTime? dataInicial, int? numeroPagina = null, int? tamanhoPagina = null)
        {
            // A null, zero or negative oidIntegracao skips this check; a positive one must be a
            // defined TipoIntegracaoSistema value.
            if (oidIntegracao != null && oidIntegracao > 0 && !Enum.IsDefined(typeof(TipoIntegracaoSistema), oidIntegracao)) throw new ServiceLayerException($"Parâmetro OidIntegracao [{oidIntegracao}] inválido");

            // A null dataInicial is accepted; only DateTime.MinValue is rejected.
            if (dataInicial == DateTime.MinValue) throw new ServiceLayerException($"Parâmetro DataInicial inválido");

            if (numeroPagina == null || numeroPagina <= 0) numeroPagina = 1;
            // The default size comes from RestApiTamanhoMaximoPaginaWMS, which is 0 when not
            // configured.
            if (tamanhoPagina == null || tamanhoPagina <= 0) tamanhoPagina = FenixConfig.RestApiTamanhoMaximoPaginaWMS;

            IList<CargaIntegracaoContract> response = null;   

            response = Pedido.Repository.ObterPedidosAguardandoFaturamentoConferencia(oidIntegracao, dataInicial, numeroPagina.Value, tamanhoPagina.Value);
            
            // For this integration type, rows without a carga number get one now from
            // GerarCargaIntegracao, built from the first item's order number and all of the row's
            // items.
            if (oidIntegracao != null && oidIntegracao.Value == (int)TipoIntegracaoSistema.GeraNotaCompletaRomaneio)
            {
                foreach(var item in response)
                {
                    if (item.NumeroCarga <= 0)
                    item.NumeroCarga = this.GerarCargaIntegracao(item.Itens[0].NumeroPedido, item.Itens.TransformList<FiltroItensGerarCargaIntegracaoContract>());
                }
            }

            // The 1-based first row of the page: page 3 with size 50 gives 50 * 2 + 1 = 101.
            var rowStart = (tamanhoPagina.Value * (numeroPagina.Value - 1)) + 1;

            // Items are reloaded for every carga after the numbering above, so a carga numbered
            // just now gets its items under its new number.
            foreach (var carga in response)
                carga.Itens = Pedido.Repository.ObterItensCarga(carga.NumeroCarga, carga.VeioDaControleIntegracao);

            // The total row count travels on each returned row, so the first row's RowsCount is
            // used; an empty page gives 0.
            var count = 0;
            if (response.HasItems())
                count = response.ElementAt(0).RowsCount;

            var result = new PageMessage<CargaIntegracaoContract>(rowStart, tamanhoPagina.Value, count, response, numeroPagina.Value);

            return result;
        }

        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public int GerarCargaIntegracao(int numeroPedido, IList<FiltroItensGerarCargaIntegracaoContract> listaItens)
        {

            if (numeroPedido <= 0 || numeroPedido == 7) throw new DomainLayerException($"Número do pedido não informado");
            if (listaItens == null || listaItens.Count <= 0) throw new DomainLayerException($"Lista de itens não informado");

            // The order must exist and be in AguardandoFaturamento before any item is checked.
            Pedido pedido = Pedido.Repository.Obter(numeroPedido, true);
            if (pedido == null) throw new DomainLayerException($"Pedido [{numeroPedido}] não encontrado");
            if (pedido.Situacao != SituacaoVenda.AguardandoFaturamento) throw new DomainLayerException($"Pedido [{numeroPedido}] não está aguardando faturamento");

            ItemFaturado.Repository.Flush();

            var count = 0;

            // All checks run before anything is written, so one invalid item stops the call before
            // any ItemFaturado is created.
            foreach (var item in listaItens)
            {
                // Each filter item must name an item of this order, with the order's branch and
                // the full ordered quantity: 5 units of an item ordered as 10 is rejected.
                if (item.ItemPedido <= 0 || item.CodigoProduto == string.Empty || item.CodigoFilial == string.Empty || item.Quantidade <= 0) throw new DomainLayerException($"Item inválido - Índice: {count} - Código Produto: '{item.CodigoProduto}' - Filial: '{item.CodigoFilial}' - Quantidade: {item.Quantidade}");
                var itemPedido = pedido.Itens.Where(x => x.Codigo == item.ItemPedido).FirstOrDefault();
                if (itemPedido == null || itemPedido.Codigo != item.ItemPedido) throw new DomainLayerException($"Não foi encontrado o item pedido [{item.ItemPedido}] - Índice: {count} - Código Produto: {item.CodigoProduto} - Filial: {item.CodigoFilial} - Quantidade: {item.Quantidade}");
                if (item.CodigoFilial != pedido.Filial.Codigo) throw new DomainLayerException($"Filial do pedido [{pedido.Filial.Codigo}] não é a mesma da filial do item do filtro [{item.CodigoFilial}] - Índice: {count}");
                if (item.Quantidade != itemPedido.Quantidade) throw new DomainLayerException($"Quantidade do item do filtro [{item.Quantidade}] é diferente da quantidade do item do pedido  [{itemPedido.Quantidade}] - Índice: {count}");
                // Conference must be waiting, in separation or partially done. Billing must be
                // NaoFaturado, and no ItemFaturado may exist yet for the item.
                if ((itemPedido.SituacaoConferencia != SituacaoConferencia.AguardandoConferencia) && 
                    (itemPedido.SituacaoConferencia != SituacaoConferencia.EmProcessoDeSeparacao) && 
                    itemPedido.SituacaoConferencia != SituacaoConferencia.ParcialmenteConferido)
                    throw new DomainLayerException($"Item do Pedido [{itemPedido.Codigo}] não está \"Aguardando conferência\" ou \"Parcialmente Conferido\" ou \"Em Processo De Separação\" - Índice: {count}");
                if (itemPedido.SituacaoFaturamento != SituacaoFaturamento.NaoFaturado) throw new DomainLayerException($"Item do Pedido [{itemPedido.Codigo}] não está como \"Não Faturado\"- Índice: {count}");

                ItemFaturado ifat = ItemFaturado.Repository.ObterPorItemPedido(item.ItemPedido);
                if (ifat != null && ifat.Id > 0) throw new DomainLayerException($"Item do Pedido [{itemPedido.Codigo}] já possui item faturado - Id: {ifat.Id} - Número Lista: {ifat.NumeroLista} - Índice: {count}");
            }

            // One list number is shared by every item of this call and is the value returned,
            // which ObterPedidosAguardandoFaturamentoConferencia stores as NumeroCarga.
            int numeList = ObterNumeroListaNovaCarga();

            foreach (var item in listaItens)
            {
                // The user name and the "Estacao" value come from UsuarioLogado.Current, so the
                // call needs a logged-in context.
                var ifat = new ItemFaturado()
                {
                    NumeroLista = numeList,
                    NumeroPedido = numeroPedido,
                    CodigoProduto = item.CodigoProduto,
                    NumeroItemPedido = item.ItemPedido,
                    CodigoFilial = pedido.Filial.Codigo,
                    Quantidade = item.Quantidade,
                    NomeUsario = UsuarioLogado.Current.UserCredential.Name,
                    Estacao = UsuarioLogado.Current.UserCredential.GetData<string>("Estacao"),
                    Reservado = DateTime.Now,
                    SituacaoManutencao = "",
                    OrdemEntrega = 0, //nova ordem entrega
                    ViaOrdemSeparacao = 1
                };

                ifat.SaveOrUpdate(); // grava as alterações
                ifat.Flush(); //Commita
                count++;
            }

            return numeList;
        }

        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public int AtualizarCarga(AtualizarCargaContract atualizarCargaContract)
        {
            // Checks run in this order, each with its own exception: missing contract, missing
            // carrier code, unknown carrier, then an empty order list.
            if (atualizarCargaContract == null)
                throw new ArgumentNullException("Parâmetro (" + typeof(AtualizarCargaContract).Name + ") não informado.");

            if (string.IsNullOrEmpty(atualizarCargaContract.CodigoTransportadora))
                throw new ArgumentNullException("Parâmetro 'CodigoTransportadora' não informado.");

            var transportadora = TransportadoraNH.Repository.ObterPorCodigo(atualizarCargaContract.CodigoTransportadora);
            if (transportadora == null)
                throw new ServiceLayerException("Não é possível gerar carga! Motivo: Não foi encontrada transportadora para o código(" + atualizarCargaContract.CodigoTransportadora + ") informado.");

            if (atualizarCargaContract.Orcamentos == null || atualizarCargaContract.Orcamentos.Count == 0)
                throw new ArgumentNullException("Nenhum orçamento foi informado.");

            // The new carga record is created once, before the orders are read. Its NumeroLista
            // groups every item of every order below and is the return value.
            var novaCarga = GerarRegistroNovaCarga(atualizarCargaContract.CodigoTransportadora, atualizarCargaContract.Placa, atualizarCargaContract.NomeMotorista);

            foreach (var orcamentoCarga in atualizarCargaContract.Orcamentos)
            {
                Pedido pedido = Pedido.Repository.Obter(orcamentoCarga.Orcamento, true);

                if (pedido == null)
                    throw new ServiceLayerException($"Não é possível gerar carga pois o pedido: {orcamentoCarga.Orcamento} não foi encontrado.");

                // A SituacaoManutencao made only of spaces counts as free. Any other text means
                // the order is in use and stops the call.
                if (!String.IsNullOrEmpty(pedido.SituacaoManutencao) && pedido.SituacaoManutencao.Trim() != string.Empty)
                    throw new ServiceLayerException($"Não é possível gerar carga pois o pedido: {orcamentoCarga.Orcamento} está em uso.");

                //percorre os itens
                foreach (ItemOrcamentoCargaContract item in orcamentoCarga.Itens)
                {
                    // Each item is linked to the new list number together with the router's carga
                    // number and its orcamento's destination and delivery order.
                    this.GerarItemFaturadoCarga(orcamentoCarga.Orcamento, item.IdItem, novaCarga.NumeroLista, atualizarCargaContract.CargaRoteirizador,
                        orcamentoCarga.DestinoRoteirizador, orcamentoCarga.OrdemEntrega);
                }

                // Writes one history entry per order with the ERP list number and the router's
                // carga number, plus ", Destino" and the destination only when one is given.
                this.GerarHistorico((string.Format("Orçamento roteirizado pelo Fusion: Carga ERP {0}, carga Fusion {1}", novaCarga.NumeroLista, atualizarCargaContract.CargaRoteirizador) +
                    (!string.IsNullOrEmpty(orcamentoCarga.DestinoRoteirizador) ? ", Destino " + orcamentoCarga.DestinoRoteirizador : "")), pedido);
            }
            return novaCarga.NumeroLista;
        }
    }
}
