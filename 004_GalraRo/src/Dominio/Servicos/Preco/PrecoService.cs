/*
 * Runs two scheduled jobs, each looked up by the id of an AgendamentoServico record.
 * GravarPesquisaPendente uses the record's service type to choose between turning pending
 * PesquisaFuturo rows into Pesquisa rows with their compositions and renewing negotiation surveys
 * from the latest price survey per product. RemarcarPrecoProduto applies today's PrecoFuturo
 * prices either to the product itself or to a per-area price row, and logs each change with the
 * user's branch. Both jobs write a HistoricoProduto per handled item, a processing log with a
 * record count, and then stamp the schedule's processing time. A DomainLayerException becomes a
 * failed response, and other exceptions are not caught here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;

using GalraRo.Application.Orcamento.Interfaces.AgendamentoServico;
using GalraRo.Common.Constants;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Contracts;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
using GalraRo.Entidades.Venda.SimulacaoPreco;
using GalraRo.Entidades.Comum;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Regras.Produto;
using GalraRo.Entidades.Empresa;
using GalraRo.Repositorios.Empresa;
using GalraRo.Security;

namespace GalraRo.Dominio.Servicos.Preco
{
    /// <summary>
    /// WCF creates a new service instance for every call, so no state survives between calls, and
    /// any endpoint address is accepted.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class PrecoService : IPrecoService
    {
        /// <summary>
        /// Sales-area codes above this value are priced through ProdutoAreaVenda rows. Codes at or
        /// below it change the product's own price.
        /// </summary>
        private const int AreaNacional = 7;

        /// <summary>
        /// Parameter key read by ObterListaPrecoFuturo. Only when its value is "S" are future
        /// prices for areas above AreaNacional loaded at all.
        /// </summary>
        private const string ParametroProcessarAreaVendas = "PARAREAVEN";

        /// <summary>
        /// Runs inside a Spring.NET-managed transaction at read-uncommitted isolation, so the reads
        /// can see rows other transactions have not yet committed.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public ResponseMuDto<bool> GravarPesquisaPendente(int idAgendamento)
        {
            try
            {
                var agendamento = DomainBaseRepository<AgendamentoServico, IAgendamentoServicoRepository>.Repository
                    .SelectQuery<AgendamentoServico>(p => p.Id == idAgendamento).List().FirstOrDefault();

                // Caught below and returned as a failed response carrying this message, not as a
                // fault.
                if (agendamento == null) throw new DomainLayerException($"Não foi possível encontrar agendamento com ID = {idAgendamento}");

                // The two service-type blocks are separate ifs. A schedule matching neither type
                // returns success with no log and no processing timestamp.
                if (agendamento.IdTipoServico == (int)(WmsTipoServico.AtualizarPesquisaPendente))
                {
                    var listaPesquisas = DomainBaseRepository<PesquisaFuturo, IPesquisaFuturoRepository>.Repository.ObterPesquisaNaoInserida();

                    // An empty list is still logged with count 0, and the schedule is stamped so
                    // this run counts as processed.
                    if (listaPesquisas.Count == 0)
                    {
                        RegistrarLogProcessamento(idAgendamento, listaPesquisas.Count, "Nenhum registro de pesquisa encontrado.");

                        AtualizarDataProcessamentoAgendamentoServico(agendamento);
                    }
                    else
                    {
                        foreach (PesquisaFuturo itemPesquisaFuturo in listaPesquisas)
                        {
                            // The survey is saved first because its Oid is needed by the copied
                            // compositions and by the future record below.
                            int OidPesquisa = GravarPesquisaViaPesquisaFuturo(itemPesquisaFuturo);

                            var listaComposicaoFuturo = DomainBaseRepository<ComposicaoFuturo, IComposicaoFuturoRepository>.Repository.ObterListaComposicaoFuturoViaIdPesquisa(itemPesquisaFuturo.Id);

                            if (listaComposicaoFuturo.Count > 0)
                            {
                                foreach (ComposicaoFuturo itemComposicaoFuturo in listaComposicaoFuturo)
                                    GravarComposicaoViaComposicaoFuturo(OidPesquisa, itemComposicaoFuturo);
                            }

                            // Linking the future record to the survey just created keeps the
                            // relation between the two, and the flush writes it immediately.
                            itemPesquisaFuturo.OidPesquisaAtual = OidPesquisa;
                            itemPesquisaFuturo.SaveOrUpdate();
                            itemPesquisaFuturo.Flush();

                            // The history takes its cost from the future record, and its sale
                            // price and markup from the product's current data.
                            InserirHistoricoProduto(itemPesquisaFuturo.CodigoExterno, itemPesquisaFuturo.ValorCusto);
                        }

                        RegistrarLogProcessamento(idAgendamento, listaPesquisas.Count, "Sucesso.");

                        AtualizarDataProcessamentoAgendamentoServico(agendamento);
                    }
                }

                if (agendamento.IdTipoServico == (int)(WmsTipoServico.AtualizarPesquisaCusto))
                {
                    // For each product code, this branch copies the latest price survey into a new
                    // survey and deactivates the negotiation survey.
                    var listaPesquisas = DomainBaseRepository<Pesquisa, IPesquisaRepository>.Repository.obterListaUltimasPesquisaNegociacaoValidas();
                    if (listaPesquisas.Count == 0)
                    {
                        RegistrarLogProcessamento(idAgendamento, listaPesquisas.Count, "Nenhum registro de pesquisa encontrado.");
                        AtualizarDataProcessamentoAgendamentoServico(agendamento);
                    }
                    else
                    {
                        foreach (var itemListaPesquisa in listaPesquisas)
                        {
                            // When a product has no price survey, the item is skipped. It is still
                            // counted in the log, because the log uses the full list size.
                            var ultimaPesquisaPreco = DomainBaseRepository<Pesquisa, IPesquisaRepository>.Repository.ObterUltimaPesquisaPreco(itemListaPesquisa.CodigoExterno);
                            if (ultimaPesquisaPreco != null)
                            {
                                Pesquisa novaPesquisa = GravarPesquisaPrecoViaPesquisaNegociacao(ultimaPesquisaPreco);

                                GravarComposicaoViaPesquisaNegociacao(novaPesquisa.Oid, ultimaPesquisaPreco);

                                // The original is deactivated only after the copy and its
                                // compositions have been saved.
                                DomainBaseRepository<Pesquisa, IPesquisaRepository>.Repository.DesativarPesquisaOriginal(itemListaPesquisa.Oid);

                                InserirHistoricoProduto(itemListaPesquisa.CodigoExterno, novaPesquisa.ValorCusto);
                            }
                        }

                        RegistrarLogProcessamento(idAgendamento, listaPesquisas.Count, "Sucesso.");
                        AtualizarDataProcessamentoAgendamentoServico(agendamento);
                    }
                }
            }
            catch (DomainLayerException ex)
            {
                // Failure response: Data is false, HasError is set, and the exception message is
                // passed on as the user message.
                return new ResponseMuDto<bool>
                {
                    Data = false,
                    HasError = true,
                    Error = new Error
                    {
                        UserMessage = ex.Message
                    }
                };
            }

            return new ResponseMuDto<bool>
            {
                Data = true,
                HasError = false,
                Error = null
            };
        }

        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public ResponseMuDto<bool> RemarcarPrecoProduto(int idAgendamento)
        {
            try
            {
                // Counts only the items whose price was actually applied. GravarPesquisaPendente,
                // by contrast, logs the size of the list it loaded.
                var quantidadeRegistros = 0;

                // The future prices are loaded before the schedule is checked, so an unknown id
                // still runs this query before throwing.
                var listaPrecoFuturo = ObterListaPrecoFuturo();

                var agendamentoServico = DomainBaseRepository<AgendamentoServico, IAgendamentoServicoRepository>.Repository.SelectQuery<AgendamentoServico>(p => p.Id == idAgendamento).List().FirstOrDefault();

                if (agendamentoServico == null) throw new DomainLayerException($"Não foi possível encontrar agendamento com ID = {idAgendamento}");

                if (listaPrecoFuturo.Count == 0)
                {
                    RegistrarLogProcessamento(idAgendamento, quantidadeRegistros, "Nenhum registro de preço futuro encontrado.");

                    AtualizarDataProcessamentoAgendamentoServico(agendamentoServico);
                }
                else
                {
                    foreach (PrecoFuturo Item in listaPrecoFuturo)
                    {
                        bool precoAtualizado;

                        // Example: an item with AreaVenda 9 updates the product's row for that
                        // area, while AreaVenda 7 or 3 updates the product's own price.
                        if (Item.AreaVenda > AreaNacional)
                            precoAtualizado = AtualizarPrecoAreaVendas(Item);
                        else
                            precoAtualizado = AtualizarPrecoProduto(Item);

                        // Only applied items are written to history and deleted. Items that are
                        // not applied stay in place and match again in any later run on the same
                        // date.
                        if (precoAtualizado)
                        {
                            // The product's newest survey is taken as the one with the highest
                            // Oid. A product with no survey gets Oid 0, which finds no survey, so
                            // its history is written without a cost.
                            int oidPesquisa = DomainBaseRepository<Pesquisa, IPesquisaRepository>.Repository.SelectQuery<Pesquisa>(p => p.CodigoExterno == Item.CodPro).List().Select(x => x.Oid).DefaultIfEmpty().Max();

                            // Loads the survey row for that Oid to read its cost. When no survey
                            // matches, pesquisa is null and Custo is stored as null.
                            var pesquisa = DomainBaseRepository<Pesquisa, IPesquisaRepository>.Repository.SelectQuery<Pesquisa>(p => p.Oid == oidPesquisa).List().FirstOrDefault();

                            InserirHistoricoProduto(Item.CodPro, pesquisa?.ValorCusto);

                            quantidadeRegistros++;

                            // The future price is deleted only after its history entry exists, so
                            // it is not applied a second time.
                            Item.Delete(); Item.Flush();
                        }
                    }

                    RegistrarLogProcessamento(idAgendamento, quantidadeRegistros, "Sucesso.");

                    AtualizarDataProcessamentoAgendamentoServico(agendamentoServico);
                }
            }
            catch (DomainLayerException ex)
            {
                return new ResponseMuDto<bool>
                {
                    Data = false,
                    HasError = true,
                    Error = new Error
                    {
                        UserMessage = ex.Message
                    }
                };
            }

            return new ResponseMuDto<bool>
            {
                Data = true,
                HasError = false,
                Error = null
            };
        }

        /// <summary>
        /// Records the product's current sale price and markup, together with the cost supplied by
        /// the caller. Callers run it after the survey or price change has been saved.
        /// </summary>
        private void InserirHistoricoProduto(string codigoExterno, double? custo)
        {
            var itemProduto = DomainBase<GalraRo.Entidades.Produto.Produto, GalraRo.Repositorios.Produto.IProdutoRepository, IProdutoRules>.Repository.Obter(codigoExterno, true);

            var historicoProduto = new HistoricoProduto
            {
                CodPro = itemProduto.Codigo,
                Custo = custo,
                ValorVenda = itemProduto.Preco,
                Markup = (itemProduto.MargemLuc / (100 - itemProduto.MargemLuc) * 100) ?? 0
            };

            historicoProduto.SaveOrUpdate(); historicoProduto.Flush();
        }

        /// <summary>
        /// Stamps the local time of processing and flushes it. A null argument throws, although
        /// both callers have already checked the record.
        /// </summary>
        private void AtualizarDataProcessamentoAgendamentoServico(AgendamentoServico objeto)
        {
            if (objeto != null)
            {
                objeto.ProcessadoEm = DateTime.Now;
                objeto.SaveOrUpdate();
                objeto.Flush();
            }
            else
            {
                throw new DomainLayerException("Não foi possível encontrar o agendamento de serviço.");
            }
        }

        /// <summary>
        /// Copies a pending future survey field by field into a new Pesquisa. PrazoEntrega and
        /// Oficial are cast to float and PrecoListaComIpi to decimal to match the target types.
        /// </summary>
        private int GravarPesquisaViaPesquisaFuturo(PesquisaFuturo objeto)
        {
            Pesquisa pesquisa = new Pesquisa
            {
                CodigoExterno = objeto.CodigoExterno,
                CodigoInsumo = objeto.CodigoInsumo,
                OidFornecedor = objeto.OidFornecedor,
                CodigoFilial = objeto.Filial,
                OidFormaDePagar = objeto.OidFormaDePagar,
                PrazoEntrega = (float)objeto.PrazoEntrega,
                OidInsumo = objeto.OidInsumo,
                OidUnidade = objeto.OidUnidade,
                PrecoListaComIpi = (decimal)objeto.PrecoListaComIpi,
                DescricaoInsumo = objeto.DescricaoInsumo,
                Oficial = (float)objeto.Oficial,
                QuantidadeMinima = objeto.QuantidadeMinima,
                TemSubstituicao = objeto.TemSubstituicao,
                ValorCompra = objeto.ValorCompra,
                ValorCusto = objeto.ValorCusto,
                ValorFornecedor = objeto.ValorFornecedor,
                ValorMargemZero = objeto.ValorMargemZero,
                Validade = objeto.Validade,
                ValorVenda = objeto.ValorVenda,
                ValorSubstituicaoTributaria = objeto.ValorSubstituicaoTributaria,
                ValorTributacaoAntecipada = objeto.ValorTributacaoAntecipada,
            };

            pesquisa.SaveOrUpdate();

            // The Oid read after SaveOrUpdate is the value the caller stores on the compositions
            // and on the future record.
            return pesquisa.Oid;
        }

        /// <summary>
        /// Creates one Composicao per future composition, attached to the survey created from the
        /// future record, and copies only the calculation, type and value.
        /// </summary>
        private int GravarComposicaoViaComposicaoFuturo(int OidPesquisa, ComposicaoFuturo objeto)
        {
            Composicao composicao = new Composicao
            {
                OidPesquisa = OidPesquisa,
                OidCalculo = objeto.OidCalculo,
                OidTipoPesquisa = objeto.OidTipoPesquisa,
                Valor = objeto.Valor,
            };

            composicao.SaveOrUpdate();

            return composicao.Oid;
        }

        /// <summary>
        /// Writes one log row per run, saved without its own flush, with the schedule id, the
        /// record count and a text outcome.
        /// </summary>
        private void RegistrarLogProcessamento(int idAgendamento, int quantidadeRegistros, string observacao)
        {
            LogProcessamentoServico log = new LogProcessamentoServico
            {
                IdAgendamento = idAgendamento,
                QuantidadeRegistro = quantidadeRegistros,
                Observacao = observacao
            };

            log.SaveOrUpdate();
        }

        /// <summary>
        /// Loads the future prices whose DataPrevista equals today's local date.
        /// </summary>
        private IList<PrecoFuturo> ObterListaPrecoFuturo()
        {
            var processarPorArea = Parametro.Igual(ParametroProcessarAreaVendas, "S", false);

            IList<PrecoFuturo> lista;
            // Example: with the parameter set to "S", rows for every area are returned. Otherwise
            // only rows with AreaVenda at or below AreaNacional are returned, so the area branch
            // in RemarcarPrecoProduto is never reached.
            if (processarPorArea)
            {
                lista = DomainBaseRepository<PrecoFuturo, IPrecoFuturoRepository>.Repository.SelectQuery<PrecoFuturo>(x => x.DataPrevista == DateTime.Now.Date).List();
            }
            else
                lista = DomainBaseRepository<PrecoFuturo, IPrecoFuturoRepository>.Repository.SelectQuery<PrecoFuturo>(x => x.DataPrevista == DateTime.Now.Date && x.AreaVenda <= AreaNacional).List();

            return lista;
        }

        /// <summary>
        /// Looks up the price row for the product and area code. It returns true only when that row
        /// existed and its price was replaced.
        /// </summary>
        private bool AtualizarPrecoAreaVendas(PrecoFuturo itemPrecoFuturo)
        {
            var precoAtualizado = false;

            ProdutoAreaVenda produtoAreaVenda = DomainBaseRepository<ProdutoAreaVenda, IProdutoAreaVendaRepository>.Repository.SelectQuery<ProdutoAreaVenda>(p => p.Produto.Codigo == itemPrecoFuturo.CodPro && p.AreaVenda.Codigo == itemPrecoFuturo.AreaVenda).List().FirstOrDefault();

            // This check repeats the caller's area test on the stored row. FirstOrDefault returns
            // null when the product has no row for this area, and then the price is not applied.
            if (produtoAreaVenda?.AreaVenda.Codigo > AreaNacional)
            {
                // The previous price is kept before it is overwritten, so the operation log can
                // show the old and new values.
                double valorAnterior = produtoAreaVenda.PrecoVenda;

                produtoAreaVenda.PrecoVenda = itemPrecoFuturo.ValorPrecoFuturo;
                produtoAreaVenda.SaveOrUpdate();
                produtoAreaVenda.Flush();

                // The "AREAPRECAD" label sets area price changes apart from the "PRODUTOCAD"
                // entries written for product price changes.
                GravarLogOperCad("AREAPRECAD", produtoAreaVenda.Produto, valorAnterior, itemPrecoFuturo.ValorPrecoFuturo);

                precoAtualizado = true;
            }

            return precoAtualizado;
        }

        /// <summary>
        /// Loads the product by code. An empty Codigo is taken as not found: the method returns
        /// false and nothing is changed or logged.
        /// </summary>
        private bool AtualizarPrecoProduto(PrecoFuturo itemPrecoFuturo)
        {
            var processado = false;

            GalraRo.Entidades.Produto.Produto produto = DomainBase<GalraRo.Entidades.Produto.Produto, GalraRo.Repositorios.Produto.IProdutoRepository, IProdutoRules>.Repository.Obter(itemPrecoFuturo.CodPro, false);

            if (produto.Codigo.Length > 0)
            {
                double valorAnterior = produto.Preco;

                // The price-update date is set together with the new price, and Salvar persists
                // both.
                produto.DtUltRea = DateTime.Now;
                produto.Preco = itemPrecoFuturo.ValorPrecoFuturo;
                produto.Salvar();

                GravarLogOperCad("PRODUTOCAD", produto, valorAnterior, itemPrecoFuturo.ValorPrecoFuturo);

                processado = true;
            }

            return processado;
        }

        /// <summary>
        /// Writes an operation log entry for a price change. The text is built from both values.
        /// Example: 10.5 and 12 give "Alteração de preço de: 10.5 para: 12", with the decimal
        /// separator set by the current culture.
        /// </summary>
        private void GravarLogOperCad(string arquivo, GalraRo.Entidades.Produto.Produto produto, double valorAnterior, double valoratual)
        {
            var referencia = "Alteração de preço de: " + valorAnterior.ToString().Trim() + " para: " + valoratual.ToString().Trim();

            // The branch comes from the logged-in user's credential, so the call must run with a
            // user context.
            var codigoFilial = ObterFilialUsuario();

            LogOperCad log = new LogOperCad
            {
                Arquivo = arquivo,
                NumOrd = 0,
                CodOpera = "A",
                Referencia = referencia,
                CodClie = produto.CodigoFornecedor,
                CodPro = produto.Codigo,
                Filial = codigoFilial,
                Sist = "API",
                Data = DateTime.Now,
                Opcao = "API|PRECO|REMARCACAO",
            };

            log.SaveOrUpdate();
            log.Flush();
        }

        /// <summary>
        /// Reads the OidFilial value from the current user's credential data and loads that branch.
        /// It returns its code, or an empty string when the code is empty.
        /// </summary>
        private string ObterFilialUsuario()
    {
            var codigoFilial = string.Empty;

            var oidFilial = UsuarioLogado.Current.UserCredential.GetData<int>("OidFilial");
            Filial filial = DomainBaseNoRules<Filial, IFilialRepository>.Repository.ObterPorOid(oidFilial);

            if (filial.Codigo.Length > 0) codigoFilial = filial.Codigo;

            return codigoFilial;
        }

        /// <summary>
        /// Copies the latest price survey into a new survey with Negociacao set to 0. The whole
        /// entity is returned so the caller can read its Oid and ValorCusto.
        /// </summary>
        private Pesquisa GravarPesquisaPrecoViaPesquisaNegociacao(Pesquisa ultimaPesquisaPreco)
        {
            Pesquisa pesquisa = new Pesquisa
            {
                OidFornecedor = ultimaPesquisaPreco.OidFornecedor,
                OidFormaDePagar = ultimaPesquisaPreco.OidFormaDePagar,
                OidUnidade = ultimaPesquisaPreco.OidUnidade,
                PrazoEntrega = ultimaPesquisaPreco.PrazoEntrega,
                QuantidadeMinima = ultimaPesquisaPreco.QuantidadeMinima,
                ValorCusto = ultimaPesquisaPreco.ValorCusto,
                ValorFornecedor = ultimaPesquisaPreco.ValorFornecedor,
                ValorCompra = ultimaPesquisaPreco.ValorCompra,
                ValorVenda = ultimaPesquisaPreco.ValorVenda,
                ValorMargemZero = ultimaPesquisaPreco.ValorMargemZero,
                CodigoExterno = ultimaPesquisaPreco.CodigoExterno,
                PrecoListaComIpi = ultimaPesquisaPreco.PrecoListaComIpi,
                TemSubstituicao = ultimaPesquisaPreco.TemSubstituicao,
                ValorSubstituicaoTributaria = ultimaPesquisaPreco.ValorSubstituicaoTributaria,
                ValorTributacaoAntecipada = ultimaPesquisaPreco.ValorTributacaoAntecipada,
                CodigoFilial = ultimaPesquisaPreco.CodigoFilial,
                OidInsumo = ultimaPesquisaPreco.OidInsumo,
                DescricaoInsumo = ultimaPesquisaPreco.DescricaoInsumo,
                CodigoInsumo = ultimaPesquisaPreco.CodigoInsumo,
                Oficial = ultimaPesquisaPreco.Oficial,
                Validade = ultimaPesquisaPreco.Validade,
                Negociacao = 0
            };

            pesquisa.SaveOrUpdate();

            return pesquisa;
        }

        /// <summary>
        /// Copies every composition of the source survey onto the new survey's Oid. It also copies
        /// TwCodigoProduto, ComposicaoPorPeso and PercentualValor, which the future-composition
        /// copy does not set. An empty list creates nothing.
        /// </summary>
        private void GravarComposicaoViaPesquisaNegociacao(int oidPesquisa, Pesquisa ultimaPesquisaPreco)
        {
            var listaComposicao = DomainBaseRepository<Composicao, IComposicaoRepository>.Repository.ObterPeloOidPesquisa(ultimaPesquisaPreco.Oid);

            if (listaComposicao.Count > 0)
            {
                foreach (Composicao composicao in listaComposicao)
                {
                    Composicao composicaoNovo = new Composicao
                    {
                        OidPesquisa = oidPesquisa,
                        OidTipoPesquisa = composicao.OidTipoPesquisa,
                        OidCalculo = composicao.OidCalculo,
                        Valor = composicao.Valor,
                        TwCodigoProduto = composicao.TwCodigoProduto,
                        ComposicaoPorPeso = composicao.ComposicaoPorPeso,
                        PercentualValor = composicao.PercentualValor
                    };

                    composicaoNovo.SaveOrUpdate();
                }
            }
        }
    }
}
