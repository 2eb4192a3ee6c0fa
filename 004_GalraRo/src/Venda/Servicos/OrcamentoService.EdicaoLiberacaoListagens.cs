/*
 * Exposes budget (orçamento) operations as a service: editing items and values, duplicating,
 * starting and finalizing a budget, releasing pendencies, and listing related data such as
 * addresses, freights, indicators and budgets. Most methods load the budget entity by its string
 * identifier through _ObterOrcamentoPeloIdentificador, call one domain method on it, and map the
 * entity, or the changed item, to a contract with Transform or TransformList. Null results from
 * the entity or a repository are passed on as null contracts rather than exceptions.
 * LiberarPendenciasSalvar is the one longer flow: it loads by number, checks eligibility,
 * recomputes delivery-term and freight pendencies, validates, releases, saves when there are no
 * errors, and always exits the budget.
 */
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda.Orcamento;
using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Spring.Services;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService

    {

        /// <summary>
        /// Returns null when the item number is not in the budget; otherwise sets the IPI value and
        /// maps the whole budget to the items-and-totals contract, so the caller gets recalculated
        /// totals rather than just the item.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirValorIPIItemOrcamento(string identificadorOrcamento, int identificador, double valor)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            var item = orcamento.ObterItem(identificador);
            if (item == null)
                return null;

            item.DefinirValorIPI(valor);
            return orcamento.Transform<GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract>();
        }
        /// <summary>
        /// Passing null for valorSeguroEntrega is allowed by the signature and forwarded as is. The
        /// response maps the budget to the contract that also carries installments, since the
        /// insurance value can change them.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.ParcelasItensTotaisOrcamentoContract DefinirValorSeguroEntrega(string identificadorOrcamento, double? valorSeguroEntrega)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.DefinirValorSeguroEntrega(valorSeguroEntrega);
            return orcamento.Transform<GalraRo.Venda.Contratos.Orcamento.ParcelasItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// Same lookup rule as DefinirValorIPIItemOrcamento: an unknown item number gives null, and
        /// nothing is changed.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirVendaSobEncomendaItemOrcamento(string identificadorOrcamento, int identificador, bool vendaSobEncomenda)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            var item = orcamento.ObterItem(identificador);
            if (item == null)
                return null;

            item.DefinirVendaSobEncomenda(vendaSobEncomenda);
            return orcamento.Transform<GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// Duplication works from the budget number, not the string identifier, and only the
        /// identifier of the new budget comes back to the caller.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.DuplicarOrcamentoContract DuplicarOrcamento(int numero, string codigoVendedor)
        {
            var response = new GalraRo.Venda.Contratos.Orcamento.DuplicarOrcamentoContract();
            response.IdentificadorNovoOrcamento = Orcamento.Duplicar(numero, codigoVendedor);
            return response;
        }

        /// <summary>
        /// The item lookup happens inside AtualizarAmbienteItem, so an unknown item number is
        /// handled by the entity, not by a null return here.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract EditarAmbienteItem(string identificadorOrcamento, int identificadorItem, string ambiente)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.AtualizarAmbienteItem(identificadorItem, ambiente);
            return orcamento.Transform<GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// Returns only the updated item's contract, or null when AtualizarItem returns no item.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract EditarItemOrcamento(string identificadorOrcamento, GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract item)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var itemSalvo = orcamento.AtualizarItem(item);
            return itemSalvo != null ? itemSalvo.Transform<GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract>() : null;
        }

        /// <summary>
        /// Loads the budget with Orcamento.Obter(identificador, true) directly instead of through
        /// _ObterOrcamentoPeloIdentificador. Returns null when AtualizarItens returns null.
        /// </summary>
        public IList<GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract> EditarItensOrcamento(string identificadorOrcamento, IList<GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract> itens)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento, true);

            var itensEditados = orcamento.AtualizarItens(itens);
            return itensEditados != null ? itensEditados.TransformList<GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract>() : null;
        }

        /// <summary>
        /// Loads by number and seller password through the repository, with the last flag set to
        /// true; LiberarPendenciasSalvar loads the same way but passes false there.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.OrcamentoContract EditarOrcamento(int numeroOrcamento, string senhaVendedor)
        {
            GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento = GalraRo.Entidades.Venda.Orcamento.Orcamento.Repository.Obter(numeroOrcamento, false, senhaVendedor,true);

            Venda.Contratos.Orcamento.OrcamentoContract response = orcamento != null ? orcamento.Transform<Venda.Contratos.Orcamento.OrcamentoContract>() : null;

            return response;
        }

        /// <summary>
        /// Loads through the repository by string identifier alone.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.OrcamentoContract EditarOrcamento(string identificadorOrcamento, string senhaVendedor)
        {
            GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento = GalraRo.Entidades.Venda.Orcamento.Orcamento.Repository.Obter(identificadorOrcamento);
            return orcamento != null ? orcamento.Transform<Venda.Contratos.Orcamento.OrcamentoContract>() : null;
        }

        /// <summary>
        /// Returns nothing, so the caller must ask for totals separately after removing a single
        /// item.
        /// </summary>
        public void ExcluirItemOrcamento(string identificadorOrcamento, GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract item)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.ExcluirItem(item);
        }

        /// <summary>
        /// Unlike ExcluirItemOrcamento, this removes a list of items and returns the budget's items
        /// and totals after the removal.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract ExcluirItensOrcamento(string identificadorOrcamento, IList<GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract> itens)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.ExcluirItens(itens);

            GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract response = orcamento.Transform<GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract>();
            return response;
        }

        /// <summary>
        /// The response is built from ItensOrcamento_() after reordering, so it lists every item of
        /// the budget in its new order, not just the items passed in.
        /// </summary>
        public IList<GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract> ReordenarItensOrcamento(string identificadorOrcamento, IList<Venda.Contratos.Orcamento.Produto.OrdemItemContract> itens)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.ReordenarItensOrcamento(itens);

            var response = orcamento.ItensOrcamento_().TransformList<GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract>();
            return response;
        }

        /// <summary>
        /// The same tipoEntrega value is applied to every item in the list, and the response
        /// carries the recalculated totals.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract AlterarTipoEntregaItens(string identificadorOrcamento, IList<Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract> itens, string tipoEntrega)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.AlterarTipoEntregaItens(itens, tipoEntrega);
            Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract response = orcamento.Transform<GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract>();
            return response;
        }

        /// <summary>
        /// No result is returned; any failure must surface as an exception from Finalizar.
        /// </summary>
        public void FinalizaOrcamento(string identificadorOrcamento)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.Finalizar();
        }

        /// <summary>
        /// Generates installments on the loaded budget without returning them.
        /// </summary>
        public void GerarParcelas(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.GerarParcelas();
        }

        /// <summary>
        /// Creates a new budget for the branch, seller and budget type, passing 0 as the last
        /// argument, and returns null when Criar returns null.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.OrcamentoContract IniciarOrcamento(int oidFilial, string codigoVendedor, TiposOrcamento tipoOrcamento)
        {
            Orcamento orcamento = GalraRo.Entidades.Venda.Orcamento.Orcamento.Criar(oidFilial, codigoVendedor, tipoOrcamento, 0);

            return orcamento != null ? orcamento.Transform<GalraRo.Venda.Contratos.Orcamento.OrcamentoContract>() : null;
        }
        /// <summary>
        /// Releases pendencies on a budget already open under the given identifier, without saving;
        /// LiberarPendenciasSalvar is the variant that loads, recomputes and saves.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.LiberarPendenciasOrcamentoContract LiberarPendencias(string identificadorOrcamento, string senhaLiberacaoPendencia, string motivoLiberacaoPendencia)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.LiberarPendencias(senhaLiberacaoPendencia, motivoLiberacaoPendencia);
            return orcamento.Transform<GalraRo.Venda.Contratos.Orcamento.LiberarPendenciasOrcamentoContract>();
        }

        /// <summary>
        /// Runs the whole release-and-save flow for a budget found by number and seller password.
        /// The order matters: eligibility is checked first, then the situation is set to awaiting
        /// billing, delivery-term and freight pendencies are added, the budget is validated, three
        /// inconsistency types are released with the supervisor's password and reason, and finally
        /// it is saved when no errors remain.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.LiberarPendenciasOrcamentoContract LiberarPendenciasSalvar(GalraRo.Venda.Contratos.Orcamento.LiberarPendenciasSalvarOrcamentoContract contract)
        {
            // Declared outside the try so the finally block can reach it; it stays null when Obter
            // throws.
            Orcamento orcamento = null;

            try
            {
                orcamento = Orcamento.Obter(contract.NumeroOrcamento, false, contract.SenhaVendedor,false);

                using (var serviceContext = new ServiceContext<IOrcamentoService>())
                {

                    // The eligibility check goes through a service context for IOrcamentoService
                    // rather than being called on this instance.
                    serviceContext.Service.VerificarSeEstaAptoLiberacaoPendencia(orcamento);
                }

                // A fresh contract is filled here, so only the situation and the copied
                // observation, invoice and purchase-order fields are taken from it; every other
                // field keeps the contract's default.
                Venda.Contratos.Orcamento.OrcamentoContract contractOrcamento = new Venda.Contratos.Orcamento.OrcamentoContract();
                contractOrcamento.Situacao = SituacaoVenda.AguardandoFaturamento;
                contractOrcamento.ObservacaoOrcamento = orcamento.ObservacaoOrcamento;
                contractOrcamento.ObservacaoNF = orcamento.ObservacaoNF;
                contractOrcamento.UsarObservacaoTextoLivreNF = orcamento.UsarObservacaoTextoLivreNF;

                contractOrcamento.PedidoCompraCliente = orcamento.PedidoCompraCliente;

                contractOrcamento.ObservacaoNF = orcamento.ObservacaoNF;
                contractOrcamento.ObservacaoOrcamento = orcamento.ObservacaoOrcamento;
                contractOrcamento.UsarObservacaoTextoLivreNF = orcamento.UsarObservacaoTextoLivreNF;

                orcamento.Atualizar(contractOrcamento);

                var pendenciaPrazoMedioEntrega = false;
                // The delivery-term check runs only when the budget has a payment form code above
                // zero and a delivery-term and payment-form setup exists.
                if (orcamento.CodigoFormaPagamento > 0)
                {
                    using (var serviceContext = new ServiceContext<IVendaPrazoMedioService>())
                    {
                        var existePrazoMedioEFormaDepagamento = serviceContext.Service.ExisteVendaPrazoMedioEFormaDepagamento();
                        if (existePrazoMedioEFormaDepagamento)
                        {
                            pendenciaPrazoMedioEntrega = serviceContext.Service.PendenciaPrazoMedioEntrega(orcamento.CodigoFormaPagamento, orcamento.ValorTotal);
                        }
                    }
                }

                var pendenciaVendaFrete = false;

                // The freight check runs only when a freight setup by carrier and value range
                // exists. It uses the branch code, client, carrier type, goods total and freight
                // value.
                using (var serviceContext = new ServiceContext<IVendaFreteService>())
                {
                    var existeFretePorTransportadoraEFaixaDeValor = serviceContext.Service.ExisteFretePorTransportadoraEFaixaDeValor();
                    if (existeFretePorTransportadoraEFaixaDeValor)
                    {
                        pendenciaVendaFrete = serviceContext.Service.PendenciaVendaFrete(orcamento.Filial.Codigo,
                                                                                        orcamento.CodigoCliente,
                                                                                        orcamento.Transportadora.Transportadora.TipoTransportadora,
                                                                                        orcamento.ValorTotalMercadorias,
                                                                                        orcamento.ValorFrete);
                    }
                }

                // The flags are joined into a comma-separated string that starts with a comma.
                // With both pendencies it becomes
                // ",TIPO_LIBERACAO_LIBPRAZOMEDIO,TIPO_LIBERACAO_LIBFRETE", and Split gives an
                // empty first element followed by both codes. With neither, the only element is an
                // empty string, which matches no code.
                string situacoesPendentes = string.Empty;

                if (pendenciaPrazoMedioEntrega)
                    situacoesPendentes += ",TIPO_LIBERACAO_LIBPRAZOMEDIO";

                if (pendenciaVendaFrete)
                    situacoesPendentes += ",TIPO_LIBERACAO_LIBFRETE";

                string[] arraySituacoesPendentesEntrega = situacoesPendentes.Split(',');
                // Each matched code adds one pendency with its release type, description, group
                // and message. The arguments 1 and false are the same for both.
                if (arraySituacoesPendentesEntrega.Contains("TIPO_LIBERACAO_LIBPRAZOMEDIO"))
                    Orcamento.Rules.AdicionarPendencia(orcamento,
                                                      "TIPO_LIBERACAO_LIBPRAZOMEDIO",
                                                      "Libera venda com prazo médio maior que o permitido.",
                                                      "PRAZO MÉDIO",
                                                      "Prazo médio maior que o permitido.", 1, false);

                if (arraySituacoesPendentesEntrega.Contains("TIPO_LIBERACAO_LIBFRETE"))
                    Orcamento.Rules.AdicionarPendencia(orcamento,
                                                     "TIPO_LIBERACAO_LIBFRETE",
                                                     "Libera venda com frete menor que o permitido.",
                                                     "FRETE",
                                                     "Valor do frete menor que o permitido.", 1, false);

                // Validation runs after the new pendencies are added, so they are part of the
                // state that the release below works on.
                orcamento.Validar(false);

                // The third argument is a comma-separated list built from Desconto, PENDENCIA and
                // PeriodoLiberacao of TipoInconsistenciaOrcamento.
                orcamento.LiberarPendencias(
                                            contract.SenhaLiberacaoPendencia,
                                            contract.MotivoLiberacaoPendencia,
                                            string.Format("{0},{1},{2}",
                                                TipoInconsistenciaOrcamento.Desconto,
                                                TipoInconsistenciaOrcamento.PENDENCIA,
                                                TipoInconsistenciaOrcamento.PeriodoLiberacao));

                // When errors remain nothing is saved, but the contract is still returned so the
                // caller can read the errors. SequencialAlteracao from the request is passed to
                // Salvar.
                if (!orcamento.PossuiErros)
                    orcamento.Salvar(contract.SequencialAlteracao);
                return orcamento.Transform<Venda.Contratos.Orcamento.LiberarPendenciasOrcamentoContract>();
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on success and on exception, so the budget is exited even when a step
                // throws; the null check covers a failed Obter.
                orcamento?.Sair();
            }
        }

        /// <summary>
        /// The budget is loaded from the identifier in the filters and passed to the repository
        /// along with the filters for paging.
        /// </summary>
        public PageMessage<GalraRo.Venda.Contratos.Orcamento.Autorizado.AutorizadoContract> ListarAutorizados(GalraRo.Venda.Contratos.Orcamento.Autorizado.FiltrosListarAutorizadosContract filtros)
        {

            var orcamento = _ObterOrcamentoPeloIdentificador(filtros.IdentificadorOrcamento);
            PageMessage<GalraRo.Entidades.Venda.Orcamento.Autorizado> response = Entidades.Venda.Orcamento.Autorizado.Repository.Listar(orcamento, filtros);
            return response != null ? response.Transform<PageMessage<GalraRo.Venda.Contratos.Orcamento.Autorizado.AutorizadoContract>>() : null;
        }

        /// <summary>
        /// For an unregistered client, returns a single fixed entry, code 1068 named "Comercial",
        /// without reading any parameter. Otherwise it lists all classifications and then removes
        /// entries by code according to parameters.
        /// </summary>
        public IList<GalraRo.Comum.Contratos.ClassificacaoEnderecoContract> ListarClassificacoesEndereco(string numeroCpfCnpj = null, bool clienteNaoCadastrado = false)
        {
            if (clienteNaoCadastrado)
            {
                var classEndContract = new Comum.Contratos.ClassificacaoEnderecoContract();
                classEndContract.Nome = "Comercial";
                classEndContract.Codigo = 1068;
                List<Comum.Contratos.ClassificacaoEnderecoContract> lstClassEnd = new List<Comum.Contratos.ClassificacaoEnderecoContract>();
                lstClassEnd.Add(classEndContract);
                return lstClassEnd;
            }

            IList<ClassificacaoEndereco> classifEnd = Entidades.Comum.Endereco.Repository.ListarClassificacoes();

            IList<Comum.Contratos.ClassificacaoEnderecoContract> classEnd = classifEnd != null ? classifEnd.ToList().TransformList<Comum.Contratos.ClassificacaoEnderecoContract>() : null;

            // Code 1065 is removed when BLOQ_END_COB_ORCAMENTO equals S, and code 1069 is removed
            // when UTILIZAR_ENDERECO_FATURAMENTO_ORC equals N; only the first entry with each code
            // is removed.
            if (Parametro.Igual("BLOQ_END_COB_ORCAMENTO", "S", false) && classEnd.Any(c => c.Codigo == 1065)) classEnd.Remove(classEnd.First(c => c.Codigo == 1065));
            if (Parametro.Igual("UTILIZAR_ENDERECO_FATURAMENTO_ORC", "N", false) && classEnd.Any(c => c.Codigo == 1069)) classEnd.Remove(classEnd.First(c => c.Codigo == 1069));

            // An empty or null CPF/CNPJ leaves tipoPessoa null, so the rule for individuals below
            // is skipped.
            var tipoPessoa = string.IsNullOrEmpty(numeroCpfCnpj) ? default(TipoPessoa?) : numeroCpfCnpj.ToTipoPessoa();

            // Individuals (CPF) lose codes 1068 and 1064 when this parameter is S. The guard
            // accepts either code, and each code is removed only when it is present.
            if (tipoPessoa != null
                && tipoPessoa.Value == TipoPessoa.Fisica
                && Parametro.Igual("ORCAMENTO_ALTERACAO_ENDERECO_CLIENTE", "S", false)
                && classEnd.Any(c => c.Codigo == 1064 || c.Codigo == 1068))
            {
                classEnd.Remove(classEnd.FirstOrDefault(c => c.Codigo == 1068));
                classEnd.Remove(classEnd.FirstOrDefault(c => c.Codigo == 1064));
            }

            return classEnd;
        }

        /// <summary>
        /// Loads with Obter(identificador, true) and returns the e-mails registered for the
        /// budget's client.
        /// </summary>
        public IList<String> ListarEmailsCliente(string identificadorOrcamento)
        {
            return Entidades.Venda.Orcamento.Orcamento.Obter(identificadorOrcamento, true).Cliente.ListarEmails();
        }

        /// <summary>
        /// Lists the addresses attached to the budget and maps them to address contracts, or
        /// returns null when the entity returns null.
        /// </summary>
        public IList<GalraRo.Comum.Contratos.EnderecoContract> ListarEnderecos(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            IList<EnderecoOrcamento> response = orcamento.ListarEnderecos();
            return response != null ? response.TransformList<GalraRo.Comum.Contratos.EnderecoContract>() : null;
        }

        /// <summary>
        /// The UTILIZA_FRETE_CARGA parameter is checked before the budget is loaded. Any value
        /// other than S raises a DomainLayerException and stops the listing.
        /// </summary>
        public PageMessage<GalraRo.Venda.Contratos.Orcamento.Transporte.FreteContract> ListarFretes(GalraRo.Venda.Contratos.Orcamento.Transporte.FiltrosListarFretesContract filtros)
        {
            if (!GalraRo.Entidades.Comum.Parametro.Igual("UTILIZA_FRETE_CARGA", "S", false))
                throw new GalraRo.Core.Exceptions.DomainLayerException("Sistema não está configurado para Utilizar tratamento de Frete/Carga no Orçamento.");

            var orcamento = _ObterOrcamentoPeloIdentificador(filtros.IdentificadorOrcamento);
            PageMessage<GalraRo.Entidades.Venda.Orcamento.Frete> response = Entidades.Venda.Orcamento.Frete.Repository.Listar(orcamento, filtros);
            return response != null ? response.Transform<PageMessage<GalraRo.Venda.Contratos.Orcamento.Transporte.FreteContract>>() : null;
        }

        /// <summary>
        /// Flattens the inconsistencies of every type into one list. For example, two types holding
        /// 2 and 3 inconsistencies give 5 contracts, and a null list from the entity gives null.
        /// </summary>
        public IList<GalraRo.Venda.Contratos.Orcamento.InconsistenciaContract> ListarInconsistencias(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            IList<TipoInconsistencia> response = orcamento.ListarInconsistencias();
            return response?.SelectMany(t => t.Inconsistencias).TransformList<GalraRo.Venda.Contratos.Orcamento.InconsistenciaContract>();
        }

        /// <summary>
        /// Same pattern as ListarAutorizados: the budget from the filter's identifier bounds the
        /// indicator search done by the repository.
        /// </summary>
        public PageMessage<GalraRo.Venda.Contratos.Orcamento.Cliente.IndicadorContract> ListarIndicadores(GalraRo.Venda.Contratos.Orcamento.Cliente.FiltrosIndicadorContract filtros)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(filtros.IdentificadorOrcamento);
            PageMessage<GalraRo.Entidades.Cliente.Indicador> response = Entidades.Cliente.Indicador.Repository.Listar(orcamento, filtros);
            return response != null ? response.Transform<PageMessage<GalraRo.Venda.Contratos.Orcamento.Cliente.IndicadorContract>>() : null;
        }

        /// <summary>
        /// Session ids of 0 or above 7 are checked against the application session and raise
        /// SessionExpiredException when not valid. Ids 1 to 7, a missing id or no logged user skip
        /// that check.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.ListaOrcamentoContract ListarOrcamentos(GalraRo.Venda.Contratos.Orcamento.FiltrosPesquisarOrcamentoContract filtros)
        {
            if ((GalraRo.Security.UsuarioLogado.Current != null && GalraRo.Security.UsuarioLogado.Current.IdSessao.HasValue && (GalraRo.Security.UsuarioLogado.Current.IdSessao.Value == 0 || GalraRo.Security.UsuarioLogado.Current.IdSessao.Value > 7)))
            {
                if (!Entidades.Seguranca.Usuario.Repository.ValidaSessaoAplicativo(GalraRo.Security.UsuarioLogado.Current.IdSessao.Value))
                    throw new SessionExpiredException();
            }

            PageMessage<OrcamentoLista> response = Entidades.Venda.Orcamento.OrcamentoLista.Repository.ListarOrcamentos(filtros);

            var contract = new GalraRo.Venda.Contratos.Orcamento.ListaOrcamentoContract();
            // The grand total of the listed budgets travels as extra data on the page message
            // under ValorTotalOrcamentos. Both fields stay null when the repository returns null.
            contract.ValorTotalOrcamentos = response?.GetData<double>("ValorTotalOrcamentos");
            contract.PageMessage = response != null ? response.Transform<PageMessage<GalraRo.Venda.Contratos.Orcamento.OrcamentoListaContract>>() : null;

            return contract;
        }


        /// <summary>
        /// Spring runs this listing in a read-only transaction at read-uncommitted isolation, so it
        /// can see rows that other transactions have not yet committed.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public GalraRo.Data.Pagging.PageMessage<GalraRo.Venda.Contratos.Orcamento.PedidoEmAbertoContract> ListarPedidosEmAberto(Comum.Contratos.ListarPedidosEmAbertoContract filtros)
        {
            var response = GalraRo.Entidades.Venda.Pedido.Repository.ListarPedidosEmAberto(filtros);
            return response != null ? response.Transform<PageMessage<GalraRo.Venda.Contratos.Orcamento.PedidoEmAbertoContract>>() : null;
        }
    }
}
