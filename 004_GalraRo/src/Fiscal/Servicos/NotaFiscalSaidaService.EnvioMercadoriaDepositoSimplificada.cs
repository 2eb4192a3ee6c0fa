/*
 * Generates a simplified outbound invoice that sends goods from a branch to a deposit, after
 * validating the request, and returns the saved invoice with its items and lots. The method first
 * checks the input fields and the operation type's integration flags. It then checks the branch,
 * the deposit, the series parameter and each item's lot data. Only after every check passes does
 * it create the invoice, update deposit stock and write an audit log entry. It then reloads the
 * invoice and attaches to each returned item the lots recorded for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Fiscal.Contratos.NotaFiscal.Saida;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Produto;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Repositorios.Produto;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Entidades.Produto;
using GalraRo.Application.Orcamento.CasosDeUso.DB;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Comum;

namespace GalraRo.Fiscal.Servicos
{
    public partial class NotaFiscalSaidaService : INotaFiscalSaidaService
    {
        /// <summary>
        /// The Spring transaction attribute wraps the whole method in one transaction with
        /// ReadUncommitted isolation, so the invoice creation, the stock update and the log write
        /// below all run inside it.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
        public NotaFiscalSaidaComItensContract GerarNFEnvioMercadoriaDepositoSimplificada(FiltrosGerarNFEnvioMercadoriaDepositoSimplificadaContract dados)
        {
            // Required fields are checked in order, and the first missing one throws a
            // ServiceLayerException before any repository is read.
            if (string.IsNullOrEmpty(dados.TpoHierarquiaMascara))
                throw new ServiceLayerException("TpoHierarquiaMascara não informado");

            // Leading spaces are ignored only for this prefix test. For example, " 8.01" passes
            // and "5.01" is rejected, but the lookup below still uses the untrimmed value.
            if (!dados.TpoHierarquiaMascara.TrimStart().StartsWith("8", StringComparison.Ordinal))
                throw new ServiceLayerException("TpoHierarquiaMascara deve ser do grupo 8, outra saídas");

            if (string.IsNullOrEmpty(dados.CodigoFilial))
                throw new ServiceLayerException("CodigoFilial não informado");

            if (string.IsNullOrEmpty(dados.CodigoDeposito))
                throw new ServiceLayerException("CodigoDeposito não informado");

            // A null list or a list with zero items is rejected, so the item loop below always
            // runs at least once.
            if (dados.Itens == null || dados.Itens.Count() == 0)
                throw new ServiceLayerException("Lista de Itens não informado");

            // SingleOrDefault returns null when nothing matches and throws if more than one
            // operation type has the same hierarchy mask.
            var TipoOperacao = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.SelectQuery<TipoOperacao>(x => x.HierarquiaMascara == dados.TpoHierarquiaMascara).SingleOrDefault();
            // A missing operation type, or one whose Oid is 7 or less, counts as not found. The
            // else-if chain then requires the stock-update flag to be "S" and the fiscal-books and
            // billing flags not to be "S", compared after ToUpper so "s" is accepted too.
            if (TipoOperacao == null || TipoOperacao.Oid <= 7)
                throw new ServiceLayerException("Não foi encontrado tipo operacao (TpO) com hieraquia máscarta \"" + dados.TpoHierarquiaMascara + "\".");
            else if (DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(TipoOperacao.Oid, (int)TipoIntegracaoTpO.AtualizaEstoque).ToUpper() != "S")
                throw new ServiceLayerException("O TpO (" + dados.TpoHierarquiaMascara + ") não atualiza estoque.");
            //Integra com outro sistema ?Sim
            else if (DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(TipoOperacao.Oid, (int)TipoIntegracaoTpO.IntegraComLivrosFiscais).ToUpper() == "S")
                throw new ServiceLayerException("O TpO (" + dados.TpoHierarquiaMascara + ") não pode Integrar com livros fiscais.");
            //Nota Fiscal ?Sim
            else if (DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(TipoOperacao.Oid, (int)TipoIntegracaoTpO.IntegraComFaturamento).ToUpper() == "S")
                throw new ServiceLayerException("O TpO (" + dados.TpoHierarquiaMascara + ") não pode integrar com Faturamento.");
            else
            {
                // The CFOP is read from the operation type's integration settings and must be
                // non-blank, which also ensures that the Substring(1) call further down has a
                // first character to replace.
                var CfopSaida = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(TipoOperacao.Oid, (int)TipoIntegracaoTpO.CFOP);

                if (string.IsNullOrWhiteSpace(CfopSaida))
                    throw new ServiceLayerException("O TpO (" + dados.TpoHierarquiaMascara + ") não possui C.F.O.P. informado.");

                //Filial
                var filial = DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>.Repository.Obter(dados.CodigoFilial);
                // The branch is rejected in the same way as the operation type: null, or an Oid of
                // 7 or less, counts as not found.
                if (filial == null || filial.Oid <= 7)
                    throw new ServiceLayerException("Não foi encontrado Filial \"" + dados.CodigoFilial + "\".");

                //Deposito
                var Deposito = DomainBaseNoRules<Deposito, IDepositoRepository>.Repository.ValidarDepositoExiste(dados.CodigoDeposito);
                if (!Deposito)
                    throw new ServiceLayerException("Não foi encontrado Depósito \"" + dados.CodigoDeposito + "\".");

                // The invoice series is a per-company parameter, keyed by the branch's company,
                // and is trimmed before the blank check, so a value of only spaces counts as
                // missing.
                var SERIE_NOTA_DEPOSITO = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("SERIE_NOTA_DEPOSITO", filial.OidEmpresa).Trim();

                if (string.IsNullOrWhiteSpace(SERIE_NOTA_DEPOSITO))
                    throw new ServiceLayerException("O parâmetro \"Série para notas automáticas de depósitos\" não está informado.");

                // This parameter is read once, before the item loop, through a separate session.
                // Its value, "S" or anything else, picks how tonality and gauge descriptions are
                // validated for every lot-controlled item.
                ObterParametro obterParam = new ObterParametro();
                var session = new GetSession()._();
                string DESVINCULAR_FORNECEDOR_TONALIDADE_BITOLA_CONTROLE_LOTE = obterParam._Obter("DESVINCULAR_FORNECEDOR_TONALIDADE_BITOLA_CONTROLE_LOTE", session);
                // Each item is fully validated before the next one. The first failing item throws,
                // and no invoice is created.
                foreach (var item in dados.Itens)
                {
                    // Validar se o produto é controlado por lote
                    var produtoControlaLote = DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.ProdutoTemControleDeLote(item.CodigoProduto, dados.CodigoFilial);

                    // Caso o produto controle o lote e não tenha sido informado os lotes, invalidar a operação
                    if (produtoControlaLote && item.Lote == null)
                    {
                        // For a lot-controlled product, a null lot list is rejected, while an
                        // empty list passes here and is then caught by the quantity-sum check
                        // unless the item quantity is zero.
                        throw new ServiceLayerException("É obrigatório o envio de lotes para produtos com controle de lote");
                    }

                    // Caso o produto não controle o lote e os lotes tenham sido informados, invalidar a operação
                    if (!produtoControlaLote && item.Lote?.Count > 0)
                    {
                        // The null-conditional makes a null lot list valid for products without
                        // lot control. Only a non-empty list is rejected.
                        throw new ServiceLayerException("Não deve ser enviado lote para produtos sem controle de lote");
                    }

                    // Validar a quantidade do item somando os lotes
                    if (produtoControlaLote && item.Lote.Sum(l => l.quantidade) != item.Quantidade)
                    {
                        throw new ServiceLayerException("A soma das quantidades em lote deve ser igual a quantidade total do item.");
                    }
                    //tonalidade bitola cadastradas no lote, se controlar no fornecedor o cadastro de Tonalidade deve ser apenas para o fornecedor e bitola para produto
                    if (produtoControlaLote && DESVINCULAR_FORNECEDOR_TONALIDADE_BITOLA_CONTROLE_LOTE == "S")
                    {
                        // With the parameter set to "S", the valid tonalities are all descendants
                        // of the fixed TONALIDADE category, with no link to the product's
                        // supplier.
                        var TonalidadeCategoria = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ListarDescendentes((int)FixedCategories.TONALIDADE).ToList();

                        // The lots are filtered to those whose tonality description matches no
                        // category name exactly, using case-sensitive string equality. A single
                        // such lot fails the item.
                        var tonalidade = item.Lote.Where(l => !TonalidadeCategoria.Any(d => d.Nome == l.descrTonalidade));

                        if (tonalidade.Count() > 0)
                        {
                            throw new ServiceLayerException("Cadastro de Tonalidade não encontrada.");
                        }
                    }
                    //caso contrario ser valida pelo fornecedor. tambem pode ser pelo fornecedor do produto e o produto a bitola
                    else if (produtoControlaLote && DESVINCULAR_FORNECEDOR_TONALIDADE_BITOLA_CONTROLE_LOTE != "S")
                    {
                        // Otherwise the product is loaded to get its supplier, and only categories
                        // tied to that supplier count as valid.
                        var produto = DomainBase<Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.Get(item.CodigoProduto);
                        var tonalidades = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ObterTonalidadePeloFornecedor((int)FixedCategories.TONALIDADE, produto.Fornecedor.Codigo);
                        var tonalidade = item.Lote.Where(l => !tonalidades.Any(d => d.Nome == l.descrTonalidade));

                        if (tonalidade.Count() > 0)
                        {
                            throw new ServiceLayerException("Cadastro de Tonalidade não encontrada.");
                        }
                    }
                    //bitola cadastradas no lote, se controlar no fornecedor o cadastro de Bitola deve ser apenas para o fornecedor e bitola para produto
                    if (produtoControlaLote && DESVINCULAR_FORNECEDOR_TONALIDADE_BITOLA_CONTROLE_LOTE == "S")
                    {
                        // This repeats the tonality check for gauge, drawing valid names from the
                        // descendants of the fixed BITOLA category and comparing them against each
                        // lot's gauge description.
                        var TonalidadeCategoria = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ListarDescendentes((int)FixedCategories.BITOLA).ToList();

                        var tonalidade = item.Lote.Where(l => !TonalidadeCategoria.Any(d => d.Nome == l.descrBitola));

                        if (tonalidade.Count() > 0)
                        {
                            throw new ServiceLayerException("Cadastro de Bitola não encontrada.");
                        }
                    }
                    //caso contrario ser valida pelo fornecedor. tambem pode ser pelo fornecedor do produto e o produto a bitola
                    else if (produtoControlaLote && DESVINCULAR_FORNECEDOR_TONALIDADE_BITOLA_CONTROLE_LOTE != "S")
                    {
                        // In supplier mode the same supplier-based lookup is called with the
                        // BITOLA root, so valid gauges are also limited to the product's supplier.
                        var produto = DomainBase<Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.Get(item.CodigoProduto);
                        var bitolas = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ObterTonalidadePeloFornecedor((int)FixedCategories.BITOLA, produto.Fornecedor.Codigo);
                        var tonalidade = item.Lote.Where(l => !bitolas.Any(d => d.Nome == l.descrBitola));

                        if (tonalidade.Count() > 0)
                        {
                            throw new ServiceLayerException("Cadastro de Bitola não encontrada.");
                        }
                    }

                    // Caso todas as informações dos lotes, passadas pelo consumidor serem válidas, estas informações serão usadas para obter o código do lote do produto
                    // Caso algum dos atributos forem inválidos, não será encontrado nenhum lote e uma exceção será disparada
                    if (produtoControlaLote)
                    {
                        // Each lot must match an existing released lot of this product in this
                        // branch. The match uses the lot name together with the gauge and tonality
                        // codes found from their descriptions.
                        foreach (var loteItem in item.Lote)
                        {
                            // The result is only tested for emptiness, and the found lots are not
                            // kept or used by this method.
                            var lotes = DomainBaseNoRules<LoteProduto, ILoteProdutoRepository>.Repository.ObterLotePorTonalidadeBitola(loteItem.lote, dados.CodigoFilial, item.CodigoProduto, DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ObterBitolaPelaDescricao(loteItem.descrBitola).Codigo, DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ObterTonalidadePelaDescricao(loteItem.descrTonalidade).Codigo, SituacaoLote.Liberado).ToList();
                            if (lotes.Count == 0)
                                throw new ServiceLayerException("Lote [" + loteItem.lote + "] não encontrado para o Produto [" + item.CodigoProduto + "], Bitola [" + loteItem.descrBitola + "], Tonalidade [" + loteItem.descrTonalidade + "] e Situação [Liberado].");
                        }
                    }
                }
                // The database server's date and time, not the local clock, becomes the timestamp
                // for the new invoice.
                var dataHora = DomainBaseRepository<PedidoECommerce, IPedidoECommerceRepository>.Repository.ObterDataHoraBancoDeDados();

                // The person record is fetched by the branch Oid and passed into the invoice
                // creation together with the branch.
                var pessoa = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.Get(filial.Oid);

                // The first digit of the CFOP is replaced with 5. For example, "6152" becomes
                // "5152", and a one-character value becomes just "5".
                CfopSaida = "5" + CfopSaida.Substring(1);

                // The invoice, with its items, is built and saved first, because the stock update
                // and the log entry both need its generated code.
                var notaFiscalSaida = CriarNFEnvioMercadoriaDepositoSimplificada(dados, TipoOperacao, CfopSaida, filial, SERIE_NOTA_DEPOSITO, dataHora, pessoa);

                // Deposit stock is updated from the saved invoice's code, after creation and
                // inside the same transaction.
                AtualizarEstoqueDeposito(notaFiscalSaida.Codigo);
                
                // An insert entry ("I") is written to the operations log for the new invoice,
                // recording its customer, its branch and the API route that triggered it.
                DomainBaseRepository<LogOperCad, ILogOperCadRepository>.Repository.GravarLogOperCad("NFSAIDA", notaFiscalSaida.Codigo, "I", notaFiscalSaida.OidCliente, "", notaFiscalSaida.CodigoFilial, "NF Saida de Envio de mercadoria avariada para um depósito foi gerada pela API", "API", "api/NotaFiscalSaida/GerarNFEnvioMercadoriaDepositoSimplificada");

                // The invoice is reloaded from the repository, so the returned contract reflects
                // what was actually persisted.
                var nf = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.Get(notaFiscalSaida.Codigo);

                var itens = nf.Transform<NotaFiscalSaidaComItensContract>();

                // The list starts empty, so when the repository throws RegisterNotFoundException
                // because no lot exits exist, the loops below add nothing and items keep null lot
                // lists.
                IList<SaidaLoteProduto> saidaLoteProduto = new List<SaidaLoteProduto>();
                try
                {
                    saidaLoteProduto = DomainBaseRepository<SaidaLoteProduto, ISaidaLoteProdutoRepository>.Repository.ListarPorNotaFiscal(nf.Codigo);
                }
                catch (RegisterNotFoundException) { }

                foreach (var item in itens.Itens)
                {
                    // Lot exit records are matched to items by item code. An item with no match
                    // keeps Lotes as null rather than an empty list.
                    foreach (var SaidaLoteProduto in saidaLoteProduto.Where(l => l.CodigoItem == item.Codigo))
                    {
                        if (item.Lotes == null)
                        {
                            item.Lotes = new List<LoteItemContract>();
                        }

                        // Each exit record is resolved to its full lot by branch Oid, product and
                        // internal lot code, to fill in the name, tonality and gauge.
                        var loteProduto = DomainBaseNoRules<LoteProduto, ILoteProdutoRepository>.Repository.ObterPorLoteInterno(filial.Oid, SaidaLoteProduto.CodigoProduto, SaidaLoteProduto.LoteInterno);

                        // The deposit and quantity come from the exit record itself, while the
                        // identifier, name and categories come from the resolved lot.
                        item.Lotes.Add(new LoteItemContract() { Id = loteProduto.Codigo, Lote = loteProduto.Nome, LoteInterno = loteProduto.LoteInterno, CodigoTonalidade = loteProduto.Tonalidade.Codigo, DescricaoTonalidade = loteProduto.Tonalidade.Nome, CodigoBitola = loteProduto.Bitola.Codigo, DescricaoBitola = loteProduto.Bitola.Nome, CodigoDeposito = SaidaLoteProduto.CodigoDeposito, QuantidadePrimeiraUnidade = SaidaLoteProduto.Quantidade });
                    }
                }

                // The returned contract is the reloaded invoice, with lot details added to the
                // items that have lot exit records.
                return itens;
            }
        }
    }
}
