/*
 * Provides a per-call WCF service over inbound invoices (NotaFiscalEntrada). Read-only queries
 * load an invoice through its repository and map its payables, return credits or items to
 * contracts. A paged integration listing runs through _ListarNotaComIntegracao, which fills party
 * data for TpO codes starting with "9". When an integration id is given,
 * _GravarControleIntegracaoListarNotaComIntegracao then adds a control row for each listed invoice
 * not yet tracked. GerarNFRetornoMercadoriaDepositoSimplificada validates a request, builds and
 * saves the invoice, calls AtualizarEstoqueDeposito on its saved code, and only then writes lot
 * movements and a log entry.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System;
using GalraRo.Fiscal.Contratos.NotaFiscal.Entrada;
using Spring.Transaction.Interceptor;
using GalraRo.Spring.Data;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Financeiro;
using GalraRo.Repositorios.Empresa;
using GalraRo.Entidades.Empresa;
using GalraRo.Comum;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Entrada;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Integracao.Contratos;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Domain.Orcamento.Interfaces;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Repositorios.Integracao;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Repositorios.Produto;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Fornecedor;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Regras.Produto;
using GalraRo.Regras.Comum;

namespace GalraRo.Fiscal.Servicos
{
    /// <summary>
    /// PerCall gives each call a new instance, and the class has no fields, so all state lives in
    /// the repositories and the entities they return.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class NotaFiscalEntradaService : INotaFiscalEntradaService
    {
        /// <summary>
        /// Throws RegisterNotFoundException both when no invoice has the code and when the invoice
        /// has no payables, so callers cannot tell these cases apart; otherwise every payable is
        /// mapped to the contract.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<ContaPagarNotaFiscalEntradaContract> ListarContasPagar(int codigoNotaFiscal)
        {
            NotaFiscalEntrada notaFiscal = DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.Get(codigoNotaFiscal);
            if (notaFiscal?.ContasPagar == null || !notaFiscal.ContasPagar.Any())
            {
                throw new RegisterNotFoundException();
            }
            return notaFiscal?.ContasPagar.TransformList<ContaPagarNotaFiscalEntradaContract>();
        }

        /// <summary>
        /// Lists the receivables created as credit for a returned invoice, mapped to the same
        /// contract type used for payables.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<ContaPagarNotaFiscalEntradaContract> ListarCreditoDevolucao(int codigoNotaFiscal)
        {
            NotaFiscalEntrada notaFiscal = DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.Get(codigoNotaFiscal);
            // A missing invoice makes the switch value null, which falls to default and then
            // throws RegisterNotFoundException through the receivables check; the two credit forms
            // named in the cases are rejected with a message stating the chosen form.
            switch (notaFiscal?.SituacaoDevolucao)
            {
                case SituacaoDevolucao.AbaterDuplicata:
                    throw new DomainLayerException("Forma de crédito escolhida: Abater em duplicata existente.");
                case SituacaoDevolucao.NaoAlterarfinanceiro:
                    throw new DomainLayerException("Forma de crédito escolhida: Não alterar o financeiro.");
                default:
                    if (notaFiscal?.ContasReceber == null || !notaFiscal.ContasReceber.Any())
                    {
                        throw new RegisterNotFoundException();
                    }
            
                    var contasReceberTransformadas = notaFiscal?.ContasReceber.TransformList<ContaPagarNotaFiscalEntradaContract>();

                    return contasReceberTransformadas;
            }
        }

        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<ItemNotaFiscalEntradaContract> ListarItens(int codigoNotaFiscal)
        {
            // Unlike the other lookups, a missing invoice does not throw here: the
            // null-conditional makes the method return null.
            NotaFiscalEntrada notaFiscal = DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.Get(codigoNotaFiscal);

            var itensTransformados = notaFiscal?.Itens.TransformList<ItemNotaFiscalEntradaContract>();
            return itensTransformados;
        }

        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<NotaFiscalDevolucaoPedidoContract> ListarNotaFiscalDevolucaoPedido(int numeroPedido)
        {
            // Only a null result throws; an empty list is returned as an empty list, mapped again
            // to the same contract type the repository already returns.
            IList<NotaFiscalDevolucaoPedidoContract> activeValue = DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.ListarNotaFiscalDevolucaoPedido(numeroPedido);

            if (activeValue == null)
            {
                throw new RegisterNotFoundException();
            }
            return activeValue?.TransformList<NotaFiscalDevolucaoPedidoContract>();
        }

        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<NotaFiscalEntradaContract> ListarNotasDevolucaoPedido(int numeroPedido)
        {
            // Returns null rather than throwing when the repository returns null.
            IList<NotaFiscalEntrada> notadsFiscais = DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.ListarNotasDevolucaoPedido(numeroPedido);
            return notadsFiscais?.TransformList<NotaFiscalEntradaContract>();
        }

        /// <summary>
        /// Método responsável por listar as notas fiscais de entrada filtradas por parâmetros
        /// e gravar o controle de integração para a integração.
        /// </summary>
        /// <param name="filtros">Parâmetros utilizados para filtrar as notas fiscais.</param>
        /// <returns>Notas fiscais e informações sobre o total, páginas e indices.</returns>
        public PageMessage<NotaFiscalEntradaIntegracaoContract> ListarNotaComIntegracao(FiltroNotaFiscalEntradaIntegracaoContract filtros)
        {
            // Enum.IsDefined checks the supplied id against TipoIntegracaoSistema; an undefined id
            // is rejected before any query runs, so no control rows are written for it.
            if (filtros.OidIntegracao.HasValue && !Enum.IsDefined(typeof(TipoIntegracaoSistema), filtros.OidIntegracao))
            {
                throw new ArgumentException("OidIntegracao inválido");
            }

            var notasPageMessage = _ListarNotaComIntegracao(filtros);

            // Control rows are written only when an integration id was supplied and the page holds
            // at least one invoice; the page itself is returned as listed.
            if (filtros.OidIntegracao.HasValue && notasPageMessage.HasEntities && notasPageMessage.Entities.Count() > 0)
            {
                _GravarControleIntegracaoListarNotaComIntegracao(filtros.OidIntegracao.Value, notasPageMessage.Entities);
            }

            return notasPageMessage;
        }

        /// <summary>
        /// Método responsável por listar as notas fiscais de entrada filtradas por parâmetros
        /// </summary>
        /// <param name="filtros">Parâmetros utilizados para filtrar as notas fiscais.</param>
        /// <returns>Notas fiscais e informações sobre o total, páginas e indices.</returns>
        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        private PageMessage<NotaFiscalEntradaIntegracaoContract> _ListarNotaComIntegracao(FiltroNotaFiscalEntradaIntegracaoContract filtros)
        {
            // The repository applies the filters and paging; the loop below only enriches the
            // entities of the returned page.
            var notasPageMessage = DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.ListarNotaComIntegracao(filtros);

            foreach (var nota in notasPageMessage.Entities)
            {
                // For TpO codes starting with "9" the person is looked up by the invoice's
                // OidFilial, and that person's names and CPF/CNPJ fill both the supplier and the
                // client fields, with the same document number in both; if no person is found the
                // fields keep the repository's values.
                if (nota.Tpo.StartsWith("9"))
                {
                    var pessoa = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.Get(nota.OidFilial);

                    if (pessoa != null)
                    {
                        nota.RazaoSocialFornecedor = pessoa.RazaoSocial;
                        nota.NomeCliente = pessoa.Nome;
                        nota.CnpjCpfFornecedor = pessoa.CpfCnpj;
                        nota.CpfCnpjCliente = pessoa.CpfCnpj;
                    }
                }
            }

            return notasPageMessage;
        }

        /// <summary>
        /// Método responsável por gravar o controle de integração ao listar as notas fiscais.
        /// </summary>
        /// <param name="oidIntegracao">Integração que está listando as notas fiscais.</param>
        /// <param name="notas">Notas fiscais.</param>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        private void _GravarControleIntegracaoListarNotaComIntegracao(int oidIntegracao, IList<NotaFiscalEntradaIntegracaoContract> notas)
        {
            // ChavePrimaria is text, so invoice codes are turned into strings, and all existing
            // controls for these codes are fetched in one query before the loop.
            string[] chavesPrimarias = notas.Select(x => x.Codigo.ToString()).ToArray();
            IList<ControleIntegracao> controlesIntegracaoExistentes;

            controlesIntegracaoExistentes = DomainBaseRepository<ControleIntegracao, IControleIntegracaoRepository>.Repository.ObterListaPorChavePrimaria(oidIntegracao, chavesPrimarias, true);

            foreach (var nota in notas)
            {
                // An invoice that already has a control for this integration is skipped, so
                // listing it again adds no second row; the check uses only the list fetched above.
                if (controlesIntegracaoExistentes.FirstOrDefault(x => x.ChavePrimaria == nota.Codigo.ToString()) == null)
                {

                    // A new control starts with fixed operation and status ids, error type 0 and
                    // an empty note, and ChavePrimariaRelacionada carries the invoice number next
                    // to its code.
                    var controleIntegracao = new ControleIntegracao()
                    {
                        OidIntegracao = oidIntegracao,
                        OidOperacao = 38616,
                        OidStatus = 38618,
                        ChavePrimaria = nota.Codigo.ToString(),
                        ChavePrimariaRelacionada = nota.Numero,
                        DataOperacao = DateTime.Now,
                        DataStatus = DateTime.Now,
                        IdTipoErro = 0,
                        Observacao = string.Empty,
                    };

                    // AdicionarHistorico is called before SaveOrUpdate, so whatever it adds to the
                    // control is in place when the control is saved.
                    controleIntegracao.AdicionarHistorico();

                    controleIntegracao.SaveOrUpdate();
                }
            }
        }

        /// <summary>
        /// Same validation, listing and control recording as ListarNotaComIntegracao, but each
        /// invoice comes back with repeated products merged into one item.
        /// </summary>
        public PageMessage<NotaFiscalEntradaIntegracaoProdutoAgrupadoContract> ListarNotaComIntegracaoAgrupandoProdutos(FiltroNotaFiscalEntradaIntegracaoContract filtros)
        {
            if (filtros.OidIntegracao.HasValue && !Enum.IsDefined(typeof(TipoIntegracaoSistema), filtros.OidIntegracao))
            {
                throw new ArgumentException("OidIntegracao inválido");
            }

            var notasPageMessage = _ListarNotaComIntegracao(filtros);

            IList<NotaFiscalEntradaIntegracaoProdutoAgrupadoContract> notasAgrupadas = null;

            // An empty page yields an empty list rather than null, so the returned page always
            // carries a list.
            if (notasPageMessage.HasEntities && notasPageMessage.Entities.Count() > 0)
                notasAgrupadas = _AgruparProdutosNotas(notasPageMessage.Entities);
            else
                notasAgrupadas = new List<NotaFiscalEntradaIntegracaoProdutoAgrupadoContract>();

            // Paging values are copied from the original page, so RowsCount and PageSize still
            // count invoices; merging only shrinks the item list inside each invoice.
            var page = new PageMessage<NotaFiscalEntradaIntegracaoProdutoAgrupadoContract>(notasPageMessage.StartIndex, notasPageMessage.PageSize, notasPageMessage.RowsCount, notasAgrupadas, notasPageMessage.ActualPage);

            if (filtros.OidIntegracao.HasValue && notasPageMessage.HasEntities && notasPageMessage.Entities.Count() > 0)
            {
                // Controls are keyed by invoice code, taken from the entities of the original
                // page.
                _GravarControleIntegracaoListarNotaComIntegracao(filtros.OidIntegracao.Value, notasPageMessage.Entities);
            }


            return page;
        }

        /// <summary>
        /// Each invoice is converted to the grouped contract; items sharing product code and unit
        /// are folded into one, while an item whose product and unit occur once is left as it is.
        /// </summary>
        private IList<NotaFiscalEntradaIntegracaoProdutoAgrupadoContract> _AgruparProdutosNotas(IList<NotaFiscalEntradaIntegracaoContract> notas)
        {
            var notasAgrupadas = new List<NotaFiscalEntradaIntegracaoProdutoAgrupadoContract>();

            foreach (var nota in notas)
            {
                var notaAgrupada = nota.Transform<NotaFiscalEntradaIntegracaoProdutoAgrupadoContract>();

                // Only groups with more than one item are kept, and ToList materializes them so
                // that removing items from Itens below does not disturb this enumeration.
                var produtosGroup = notaAgrupada.Itens.GroupBy(x => new { Codigo = x.Produto.Codigo, UnidadeMedida = x.UnidadeMedida }).Where(y => y.Count() > 1).ToList();

                foreach (var produto in produtosGroup)
                {
                    // Items are sorted by Codigo, so the lowest-coded item keeps the merged
                    // values. Example: 2 at 10 and 3 at 15 become one item of 5 at 13, the
                    // quantity-weighted average of the unit prices.
                    var itensProduto = notaAgrupada.Itens.Where(x => x.Produto.Codigo == produto.Key.Codigo
                                                                     && x.UnidadeMedida == produto.Key.UnidadeMedida)
                                                         .OrderBy(x => x.Codigo)
                                                         .ToList();

                    // The first item in code order is the target; every other item adds its
                    // quantity, lots and related sales orders to it and is then removed from the
                    // invoice by Id, while itensProduto, being its own list, keeps this loop
                    // intact.
                    foreach (var item in itensProduto)
                    {
                        if (item.Id != itensProduto[0].Id)
                        {
                            itensProduto[0].Quantidade += item.Quantidade;
                            // Preco is updated after Quantidade already includes the new item,
                            // which makes this a running weighted mean: with the comment's
                            // numbers, 10 + (15 − 10) × 3 / 5 gives 13; the ratio is computed in
                            // decimal and then cast to double.
                            itensProduto[0].Preco += (item.Preco - itensProduto[0].Preco) * (double)(item.Quantidade / itensProduto[0].Quantidade);

                            foreach (var lote in item.Lotes)
                            {
                                itensProduto[0].Lotes.Add(lote);
                            }

                            foreach (var pedidoVendaRelacionado in item.PedidoVendaRelacionado)
                            {
                                itensProduto[0].PedidoVendaRelacionado.Add(pedidoVendaRelacionado);
                            }

                            // FindIndex finds the item by Id in the invoice's list; a result of -1
                            // means it is not there, and nothing is removed.
                            int indexExcluir = notaAgrupada.Itens.FindIndex(x => x.Id == item.Id);

                            if (indexExcluir > -1)
                                notaAgrupada.Itens.RemoveAt(indexExcluir); 
                        }
                    }

                }

                notasAgrupadas.Add(notaAgrupada);
            }

            return notasAgrupadas;
        }

        /// <summary>
        /// Método responsável por criar uma nota de retorno de mercadoria do depósito.
        /// </summary>
        /// <param name="notaGerar">Dados para geração da nota.</param>
        /// <returns>Dados da nota gerada.</returns>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public NotaFiscalEntradaComItensContract GerarNFRetornoMercadoriaDepositoSimplificada(GerarNFRetornoMercadoriaDepositoSimplificadaContract notaGerar)
        {
            // Request checks run before any lookup; the TpO mask must start with "7", and each
            // failure raises ArgumentException naming the missing or invalid field.
            if (notaGerar == null) throw new ArgumentException("Objeto com os dados para geração é inválido!");
            if (string.IsNullOrEmpty(notaGerar.CodigoFilial)) throw new ArgumentException("Filial não foi informada!");
            if (string.IsNullOrEmpty(notaGerar.CodigoDeposito)) throw new ArgumentException("Depósito não foi informado!");
            if (string.IsNullOrEmpty(notaGerar.TpoHierarquiaMascara)) throw new ArgumentException("TpO não foi informado!");
            if (notaGerar.Itens == null || notaGerar.Itens.Count == 0) throw new ArgumentException("Nenhum item foi informado!");
            if (!notaGerar.TpoHierarquiaMascara.StartsWith("7")) throw new ArgumentException("TpO deve ser do grupo de Outras Entradas!");

            var filial = DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>.Repository.Obter(notaGerar.CodigoFilial);
            if (filial == null) throw new ArgumentException("Filial [" + notaGerar.CodigoFilial + "] inválida!");

            var deposito = DomainBaseNoRules<Deposito, IDepositoRepository>.Repository.Obter(notaGerar.CodigoDeposito, true);
            if (deposito == null) throw new ArgumentException("Depósito [" + notaGerar.CodigoDeposito + "] inválido!");
            // The deposit must exist and be set to update reservations; AtualizarEstoqueDeposito
            // later reduces the branch's reserved quantity only for such deposits.
            if (!DomainBaseNoRules<Deposito, IDepositoRepository>.Repository.VerificarDepositoFazReserva(deposito.Codigo))
                throw new ArgumentException("Depósito [" + notaGerar.CodigoDeposito + "] não está configurado para atualizar reserva!");


            var tpo = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterPorHierarquiaMascara(notaGerar.TpoHierarquiaMascara, true);
            if (tpo == null) throw new ArgumentException("Máscara de TpO [" + notaGerar.TpoHierarquiaMascara + "] inválida!");

            // Three integration flags of the TpO are read with fixed ids and compared,
            // upper-cased, with "S": the first must be set and the next two must not be, each
            // failure naming the rule broken.
            if (DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(tpo.Oid, 15884).ToUpper() != "S")
                throw new ArgumentException("TpO [" + notaGerar.TpoHierarquiaMascara + "] não Atualiza Estoque!");

            if (DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(tpo.Oid, 16101).ToUpper() == "S")
                throw new ArgumentException("TpO [" + notaGerar.TpoHierarquiaMascara + "] não pode integrar com Livros Fiscais!");
            if (DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(tpo.Oid, 16100).ToUpper() == "S")
                throw new ArgumentException("TpO [" + notaGerar.TpoHierarquiaMascara + "] não pode integrar com Faturamento!");

            // The CFOP read from the TpO is used for the invoice and for every item; an empty
            // value stops generation.
            var cfop = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(tpo.Oid, 15890);
            if (string.IsNullOrEmpty(cfop)) throw new ArgumentException("TpO [" + notaGerar.TpoHierarquiaMascara + "] não possui C.F.O.P. configurado!");

            // The series comes from a system parameter; a blank value raises ServiceLayerException
            // instead of ArgumentException.
            var serieString = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("SERIE_NOTA_DEPOSITO");
            if (string.IsNullOrWhiteSpace(serieString))
                throw new ServiceLayerException("O parâmetro \"Série para notas automáticas de depósitos\" não está informado.");

            // The branch's business address supplies the invoice's state abbreviation through
            // Cidade.Estado.Sigla.
            var enderecoFilial = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterEnderecoComercial(filial.Oid);

            // The invoice is built in memory with fixed model, type, supplier id, invoice kind and
            // freight, dated today, confirmed and marked integrated; CodigoFilTransf holds the
            // deposit code that AtualizarEstoqueDeposito reads back, accounting integration
            // follows another TpO flag, and fiscal-book integration is off.
            var notaFiscalEntrada = new NotaFiscalEntrada()
            {
                Itens = new List<ItemNotaFiscalEntrada>()
            };
            notaFiscalEntrada.Filial = filial;
            notaFiscalEntrada.TipoOperacao = tpo;
            notaFiscalEntrada.Modelo = "01";
            notaFiscalEntrada.Tipo = TipoNotaFiscal.NotaFiscal;
            notaFiscalEntrada.Serie = serieString;
            notaFiscalEntrada.DataEmissao = DateTime.Today;
            notaFiscalEntrada.DataChegada = DateTime.Today;
            notaFiscalEntrada.CodigoFilial = notaGerar.CodigoFilial;
            notaFiscalEntrada.OidFornecedor = 7;
            notaFiscalEntrada.Fornecedor = new Entidades.Fornecedor.Fornecedor();
            notaFiscalEntrada.HierarquiaTpO = tpo.HierarquiaNumero;
            notaFiscalEntrada.CodigoCFOP = cfop;
            notaFiscalEntrada.CodigoFilTransf = notaGerar.CodigoDeposito;
            notaFiscalEntrada.UnidadeFederativa = enderecoFilial.Cidade.Estado.Sigla;

            notaFiscalEntrada.TipoNF = 13;
            notaFiscalEntrada.Confirmada = true;
            notaFiscalEntrada.IntegracaoComEstoque = EstoqueNotaLogOperacaoEntradaSaida.AtualizaQuantidadeItemFilEst;
            notaFiscalEntrada.Integrado = true;
            notaFiscalEntrada.IntegraContabilidade = (DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(tpo.Oid, 8987).ToUpper() == "S");
            notaFiscalEntrada.IntegraLivroFiscal = false;
            notaFiscalEntrada.IcmsSobreIpi = false;
            notaFiscalEntrada.NumeroOrdemVinculado = 0;
            notaFiscalEntrada.ValorFrete = 0;

            var notaFiscal = notaFiscalEntrada;

            //LOTES
            var lotesSaidas = new List<SaidaLoteProduto>();
            var tonalidades = new List<Categoria>();
            var bitolas = new List<Categoria>();
            // When the parameter is "S", bitola and tonality categories are loaded once from the
            // descendants of two fixed parent categories and shared by all lots; otherwise they
            // are reloaded for each lot from the product's supplier.
            var desvincularFornTonalidadeBitola = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("DESVINCULAR_FORNECEDOR_TONALIDADE_BITOLA_CONTROLE_LOTE") == "S";
            if (desvincularFornTonalidadeBitola)
            {
                bitolas = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ListarDescendentes(27611).ToList();
                tonalidades = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ListarDescendentes(27612).ToList();
            }

            // nItem numbers the items from 1 and is padded to five digits, so the third item gets
            // Codigo "00003"; that code also links each lot movement to its item.
            var nItem = 1;

            foreach (var itemGerar in notaGerar.Itens)
            {
                if (string.IsNullOrEmpty(itemGerar.CodigoProduto)) throw new ArgumentException("Código do Produto não foi informado!");
                if (string.IsNullOrEmpty(itemGerar.Unidade)) throw new ArgumentException("Unidade do Item não foi informada!");
                if (itemGerar.Quantidade <= 0) throw new ArgumentException("Quantidade inválida!");

                var produto = DomainBase<Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.Obter(itemGerar.CodigoProduto, true);
                if (produto == null) throw new ArgumentException("Produto [" + itemGerar.CodigoProduto + "] inválido!");

                // The requested unit, as sent without trimming or upper-casing, must equal one of
                // the product's first three units after trimming those; the item stores it trimmed
                // and upper-cased below.
                if (itemGerar.Unidade != produto.Unidade1.Trim() && itemGerar.Unidade != produto.Unidade2.Trim() && itemGerar.Unidade != produto.Unidade3.Trim())
                    throw new ArgumentException("Unidade [" + itemGerar.Unidade + "] é inválida para o produto!");

                // A product with lot control needs at least one lot, and the lot quantities must
                // add up to the item's, e.g. an item of 10 split into lots of 6 and 4; a product
                // without it must come with no lots. A null lot list becomes an empty one so these
                // counts work.
                var produtoTemControleLote = DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.ProdutoTemControleDeLote(itemGerar.CodigoProduto, filial.Codigo);
                if (itemGerar.Lotes == null) itemGerar.Lotes = new List<GerarNFRetornoMercadoriaDepositoSimplificadaLoteContract>();
                if (produtoTemControleLote && itemGerar.Lotes.Count == 0) throw new ArgumentException("Não foi informado nenhum Lote para o Produto [" + itemGerar.CodigoProduto + "]!");
                if (!produtoTemControleLote && itemGerar.Lotes.Count > 0) throw new ArgumentException("Não é permitido informar Lote para o Produto [" + itemGerar.CodigoProduto + "]!");
                if (produtoTemControleLote && itemGerar.Lotes.Sum(x => x.Quantidade) != itemGerar.Quantidade) throw new ArgumentException("Quantidade do(s) Lote(s) do Produto [" + itemGerar.CodigoProduto + "] não confere com a quantidade do item!");

                var itemNota = new ItemNotaFiscalEntrada() { NotaFiscal = notaFiscal };
                itemNota.Codigo = nItem.ToString().PadLeft(5, '0');
                itemNota.Produto = produto;
                itemNota.CodProduto = itemGerar.CodigoProduto;
                itemNota.DigitoVerificadorProduto = produto.DigitoVerificador;
                itemNota.DataChegada = Convert.ToDateTime(notaFiscal.DataChegada);
                itemNota.Filial = notaFiscal.Filial;
                itemNota.CodigoFilial = notaFiscal.CodigoFilial;
                // Each item is priced at 1, so PrecoTotal equals the quantity and the invoice
                // total grows by the quantities, e.g. items of 2 and 3 add 5.
                itemNota.Preco = 1;
                itemNota.Quantidade = (decimal)itemGerar.Quantidade;
                itemNota.PrecoTotal = (double)itemGerar.Quantidade;
                itemNota.UnidadeMedida = itemGerar.Unidade.Trim().ToUpper();
                // The factor follows the matched unit: 1 for the first unit, the product's factor
                // for the second, the third or fourth unit's own factor for those, and 1 when none
                // match; .Value is read only for the branch that matched.
                itemNota.FatorConversao =
                    (itemGerar.Unidade.Trim().ToUpper() == produto.Unidade1.Trim()) ? 1 :
                    (itemGerar.Unidade.Trim().ToUpper() == produto.Unidade2.Trim()) ? (double)produto.FatorConversao.Value :
                    (itemGerar.Unidade.Trim().ToUpper() == produto.Unidade3.Trim()) ? (double)produto.FatorConversaoUnidade3.Value : 
                    (itemGerar.Unidade.Trim().ToUpper() == produto.Unidade4.Trim()) ? (double)produto.FatorConversaoUnidade4.Value : 1;
                itemNota.CodigoCFOP = cfop;
                // Items start with AtualizaEstoque false so that AtualizarEstoqueDeposito treats
                // all of them as pending.
                itemNota.AtualizaEstoque = false;
                itemNota.ValorIPI = 0;
                itemNota.NumeroPedidoCompra = 7;

                var item = itemNota;

                notaFiscal.ValorTotal += (item.Preco * (double)item.Quantidade);

                foreach (var loteItem in itemGerar.Lotes)
                {
                    if (string.IsNullOrEmpty(loteItem.Lote)) throw new ArgumentException("Nome do Lote para o Produto [" + itemGerar.CodigoProduto + "] não foi informado!");
                    if (string.IsNullOrEmpty(loteItem.DescricaoTonalidade)) throw new ArgumentException("Descrição da Tonalidade do lote [" + loteItem.Lote + "] do Produto [" + itemGerar.CodigoProduto + "] não foi informada!");
                    if (string.IsNullOrEmpty(loteItem.DescricaoBitola)) throw new ArgumentException("Descrição da Bitola do lote [" + loteItem.Lote + "] do Produto [" + itemGerar.CodigoProduto + "] não foi informada!");
                    if (loteItem.Quantidade <= 0) throw new ArgumentException("Quantidade do lote [" + loteItem.Lote + "] do Produto [" + itemGerar.CodigoProduto + "] é inválida!");

                    // In this case both lists are reloaded for every lot, two queries each time,
                    // replacing the previous lists.
                    if (!desvincularFornTonalidadeBitola)
                    {
                        bitolas = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ObterTonalidadePeloFornecedor(27611, produto.Fornecedor.Codigo).ToList();
                        tonalidades = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ObterTonalidadePeloFornecedor(27612, produto.Fornecedor.Codigo).ToList();
                    }

                    // Tonality and bitola are matched by exact name; a missing one stops the whole
                    // generation with ServiceLayerException.
                    var tonalidade = tonalidades.Where(x => x.Nome == loteItem.DescricaoTonalidade).FirstOrDefault();
                    if (tonalidade == null) throw new ServiceLayerException("Tonalidade [" + loteItem.DescricaoTonalidade + "] não encontrada no cadastro.");

                    var bitola = bitolas.Where(x => x.Nome == loteItem.DescricaoBitola).FirstOrDefault();
                    if (bitola == null) throw new ServiceLayerException("Bitola [" + loteItem.DescricaoBitola + "] não encontrada no cadastro.");

                    // Only a lot with the given name, branch, product, bitola, tonality and
                    // Liberado status is accepted, and the first match is used.
                    var lote = DomainBaseNoRules<LoteProduto, ILoteProdutoRepository>.Repository.ObterLotePorTonalidadeBitola(loteItem.Lote, notaGerar.CodigoFilial, itemGerar.CodigoProduto, bitola.Codigo, tonalidade.Codigo, SituacaoLote.Liberado).FirstOrDefault();
                    if (lote == null) throw new ServiceLayerException("Lote [" + loteItem.Lote + "] não encontrado para o Produto [" + itemGerar.CodigoProduto + "], Bitola [" + loteItem.DescricaoBitola + "], Tonalidade [" + loteItem.DescricaoTonalidade + "] e Situação [Liberado].");

                    // Each lot yields a pair of movements: a positive one with an empty deposit
                    // code and a negative one for the deposit, both converted by the item's
                    // factor, so 4 units with factor 2.5 give +10 and −10; NumeroOrdem stays 0
                    // until the invoice has a code.
                    lotesSaidas.Add(new SaidaLoteProduto()
                    {
                        CodigoFilial = notaFiscal.CodigoFilial,
                        NumeroOrdem = 0,
                        CodigoProduto = item.CodProduto,
                        LoteInterno = lote.LoteInterno,
                        Quantidade = loteItem.Quantidade * (decimal)item.FatorConversao,
                        CodigoItem = item.Codigo,
                        CodigoDeposito = "",
                        Atualizado = 1
                    });

                    lotesSaidas.Add(new SaidaLoteProduto()
                    {
                        CodigoFilial = notaFiscal.CodigoFilial,
                        NumeroOrdem = 0,
                        CodigoProduto = item.CodProduto,
                        LoteInterno = lote.LoteInterno,
                        Quantidade = loteItem.Quantidade * (decimal)item.FatorConversao * -1,
                        CodigoItem = item.Codigo,
                        CodigoDeposito = notaFiscal.CodigoFilTransf,
                        Atualizado = 1
                    });
                }

                notaFiscal.Itens.Add(item);

                nItem++;
            }


            // The invoice is saved and flushed first so that it has a code and its rows exist when
            // AtualizarEstoqueDeposito loads it by that code.
            notaFiscal.SaveOrUpdate();
            notaFiscal.Flush();

            // An exception from the stock update propagates out of this method, so the lot
            // movements and log below are then not written.
            AtualizarEstoqueDeposito(notaFiscal.Codigo);

            // Lot movements are written only for a positive code, each taking that code as
            // NumeroOrdem and flushed one by one.
            if (notaFiscal.Codigo > 0)
            {
                foreach (var lote in lotesSaidas)
                {
                    lote.NumeroOrdem = notaFiscal.Codigo;
                    DomainBaseRepository<SaidaLoteProduto, ISaidaLoteProdutoRepository>.Repository.SaveOrUpdate(lote);
                    DomainBaseRepository<SaidaLoteProduto, ISaidaLoteProdutoRepository>.Repository.Flush();
                }
            }

            // A creation log entry with action "I" records the invoice code, supplier id and
            // branch.
            DomainBaseRepository<LogOperCad, ILogOperCadRepository>.Repository.GravarLogOperCad("NFENTRACAD", notaFiscal.Codigo, "I", notaFiscal.OidFornecedor, "", notaFiscal.CodigoFilial, "NF Entrada de Retorno de mercadoria do depósito foi gerada pela API", "API", "api/NotaFiscalEntradaIntegracao/GerarNFRetornoMercadoriaDepositoSimplificada");

            // The result is read back through ObterDadosNota rather than mapped from the entity
            // built above.
            var notaCriada = DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.ObterDadosNota(notaFiscal.Codigo);

            return notaCriada;
        }

        /// <summary>
        /// Método responsável por realizar a atualização do estoque do depósito e de reserva da filial a partir de uma nota de entrada para depósito.
        /// </summary>
        /// <param name="numeroOrdem">Número da Ordem para executar a atualização de estoque.</param>
        /// <returns>Verdadeiro caso o processo for concluído com sucesso.</returns>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public bool AtualizarEstoqueDeposito(int numeroOrdem)
        {
            // Also callable on its own; the invoice must exist, name an existing deposit in
            // CodigoFilTransf and integrate with stock, otherwise ServiceLayerException is raised.
            var nota = DomainBaseRepository<NotaFiscalEntrada, INotaFiscalEntradaRepository>.Repository.Get(numeroOrdem);
            if (nota == null) throw new ServiceLayerException(string.Format("Nota Fiscal não encontrada [{0}].", numeroOrdem));

            var deposito = nota.CodigoFilTransf.Trim();
            if (string.IsNullOrWhiteSpace(deposito) || DomainBaseNoRules<Deposito, IDepositoRepository>.Repository.Obter(deposito, true) == null)
                throw new ServiceLayerException("Nota Fiscal [" + nota.NumeroESerie + "] não movimenta estoque para um depósito.");

            if (nota.IntegracaoComEstoque == EstoqueNotaLogOperacaoEntradaSaida.NaoAtualizaEstoque)
                throw new ServiceLayerException("Nota Fiscal [" + nota.NumeroESerie + "] não integra com estoque.");

            // Only items not yet flagged are processed, and each is flagged after its update, so a
            // second call for the same invoice finds none and throws instead of moving stock
            // twice.
            var itens = nota.Itens.Where(x => x.AtualizaEstoque == false).ToList();
            if (itens.Count() == 0)
                throw new ServiceLayerException("Nota Fiscal [" + nota.NumeroESerie + "] não possui mais itens pendentes de atualizar estoque.");


            // The reservation setting is read once for the deposit and applies to every item.
            var depositoReserva = DomainBaseNoRules<Deposito, IDepositoRepository>.Repository.VerificarDepositoFazReserva(deposito);
            foreach (var item in itens)
            {
                // Codes fall back to the item's own fields when the Produto or Filial reference is
                // null.
                var codigoProduto = item.Produto?.Codigo ?? item.CodProduto;
                var codigoFilial = item.Filial?.Codigo ?? item.CodigoFilial;

                // The quantity in the first unit is subtracted from the deposit's stock of the
                // product for this branch, e.g. 10 removes 10.
                DomainBaseRepository<EstoqueProdutoDeposito, IEstoqueProdutoDepositoRepository>.Repository.AtualizarQuantidade(codigoProduto, deposito, codigoFilial, ((double)item.QuantidadeNaPrimeiraUnidade * -1));
                //SE TIVER FLAG DE RESERVA NO DEPÓSITO
                if (depositoReserva)
                {
                    // The same amount is taken off the branch's reserved quantity of the product.
                    DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.AtualizarQuantidadeReservada(codigoProduto, codigoFilial, ((double)item.QuantidadeNaPrimeiraUnidade * -1));
                }
                item.AtualizaEstoque = true;
                // The flag is set on the entity and also written through the repository as 1 for
                // this item's Id.
                DomainBaseRepository<ItemNotaFiscalEntrada, IItemNotaFiscalEntradaRepository>.Repository.AtualizarCampoAtualizaEstoque(item.Id, 1);
            }

            // Failures surface as exceptions, so the method only ever returns true.
            return true;
        }
    }
}
