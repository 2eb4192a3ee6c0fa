    /*
     * Builds a new sales budget (orcamento) of type VendaRest from a creation contract, saves it
     * and returns it as an OrcamentoContract. CriarHCU checks the payment fields first. It then
     * fills the budget in a fixed order: operation type, origin, client, carrier and route,
     * addresses, delivery dates, payment, items, freight, status, notes, discounts and
     * installments. Only after that does it validate, save and check what was written.
     * DefinirEnderecosOrcamentoRest picks the delivery, billing and invoicing addresses, using
     * FabricarCompararEndereco to match contract addresses against the budget's own addresses.
     * Errors are logged with the process number and rethrown.
     */
    using GalraRo.Comum;
    using GalraRo.Comum.Contratos;
    using GalraRo.Core;
    using GalraRo.Core.Exceptions;
    using GalraRo.Core.Logging;
    using GalraRo.Entidades.Comum;
    using GalraRo.Entidades.Venda.Orcamento;
    using GalraRo.Financeiro.Contratos.Parcelamento;
    using GalraRo.Regras.Comum;
    using GalraRo.Repositorios.Comum;
    using GalraRo.Spring.Data;
    using GalraRo.Venda.Contratos.Orcamento;
    using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento;
    using Spring.Transaction.Interceptor;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using LegadoOrcamento = GalraRo.Entidades.Venda.Orcamento.Orcamento;
    using SituacaoVenda = GalraRo.Comum.SituacaoVenda;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        /// <summary>
        /// The Spring transaction interceptor runs the whole creation, including Salvar and the
        /// check after it, in one transaction at read-uncommitted isolation.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public OrcamentoContract CriarHCU(CriarOrcamentoContract orcamentoContract, int numeroProcesso)
        {
            // Locking the service instance and then the contract means two calls on the same
            // service, or on the same contract, run one after the other. The contract is changed
            // later in this method (VendedorRelacionado, delivery dates, route code), so it must
            // not be shared during the call.
            lock (this)
            {
                lock (orcamentoContract)
                {
                    // Set only after the budget has been saved and checked. The catch block
                    // rethrows, so a caller never gets a half-built result.
                    OrcamentoContract orcamentoContratoCriado = null;
                    try
                    {
                        _SilenciarWarning = true;

                        // A plan and a payment form cannot both be sent: it fails only when both
                        // have values above 7. A value of 7 or less on either side lets the
                        // request through this check.
                        if (orcamentoContract.OidPlanoDePagamento.HasValue &&
                            orcamentoContract.CodigoFormaPagamento.HasValue &&
            orcamentoContract.OidPlanoDePagamento > 7 && orcamentoContract.CodigoFormaPagamento > 7)
                            throw new ServiceLayerException(
                                    string.Format("processo={0} - OidPlanoDePagamento e CodigoFormaPagamento não podem ser informados no mesmo json", numeroProcesso));
                        // When a plan id is present, CodigoParcela and CodigoCarencia must both be
                        // present and above 7. For example, plan 10 with parcela 9 and carencia 5
                        // is rejected.
                        if (orcamentoContract.OidPlanoDePagamento.HasValue &&
                           (orcamentoContract.CodigoParcela == null || orcamentoContract.CodigoParcela <= 7 ||
                           orcamentoContract.CodigoCarencia == null || orcamentoContract.CodigoCarencia <= 7))
                            throw new ServiceLayerException(
                                    string.Format("processo={0} - OidPlanoDePagamento foi informado mas CodigoParcela e/ou CodigoCarencia não foram informados", numeroProcesso));

                        // OrigemPedido falls back to its type's default when absent.
                        var orcamento = LegadoOrcamento.Criar(
                            orcamentoContract.OidFilial,
                            orcamentoContract.CodigoVendedor,
                            TiposOrcamento.VendaRest,
                            orcamentoContract.OrigemPedido.GetValueOrDefault());

                        // When the legacy factory gives no budget, the method returns null without
                        // saving anything.
                        if (orcamento == null)
                            return null;

                        // Client and carrier values are captured before the contract is changed
                        // below. The later check after Salvar compares against what the caller
                        // actually sent, not against values this method filled in, such as the
                        // route code replaced further down.
                        var cpfCnpjCliente = orcamentoContract.Cliente?.CpfCnpj;
                        var nomeCliente = orcamentoContract.Cliente?.Nome;
                        var codigoRoteiroEntregaTransportadora = orcamentoContract.Transportadora?.CodigoRoteiroEntrega;

                        // An operation type is used only when its id is above 7. It must exist
                        // with exactly that Oid and belong to the sales group, otherwise the
                        // request fails with the process number and the type's mask.
                        if (orcamentoContract.OidTpo.HasValue && orcamentoContract.OidTpo > 7)
                        {
                            var tpoSelecionada = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.Get(orcamentoContract.OidTpo.Value);
                            if (tpoSelecionada == null || tpoSelecionada.Oid != orcamentoContract.OidTpo.Value)
                                throw new ServiceLayerException(
                                    string.Format("processo={0} - Não foi possível obter a TpO [{1}]", numeroProcesso, orcamentoContract.OidTpo.Value));

                            if (!tpoSelecionada.GrupoVenda())
                                throw new ServiceLayerException(
                                    string.Format("processo={0} - Tpo não é do grupo de venda [{1}]", numeroProcesso, tpoSelecionada.HierarquiaMascara));

                            // Inside this branch OidTpo always has a value, so TipoOperacao
                            // receives it converted to double before AtualizarTpo applies it.
                            orcamento.TipoOperacao = orcamentoContract.OidTpo == null ? (double?)null : (double)orcamentoContract.OidTpo;

                            orcamento.AtualizarTpo(orcamentoContract.OidTpo.Value);
                        }

                        orcamento.DefinirDepositoOrigem(orcamentoContract.CodigoDepositoOrigem);

                        // E-commerce data is set when either an origin order id or an origin is
                        // given. The same call is repeated near the end, after items and payment
                        // have been applied.
                        if (!string.IsNullOrEmpty(orcamentoContract.IdPedidoOrigem) || orcamentoContract.OrigemPedido != null)
                            orcamento.DefinirDadosECommerce(orcamentoContract.IdPedidoOrigem,
                                orcamentoContract.OrigemPedido,
                                orcamentoContract.EmailPedido,
                                orcamentoContract.MarketPlace);

                        // DateTime.MinValue is treated like an absent creation date.
                        if (orcamentoContract.DataCriacao != null && orcamentoContract.DataCriacao.Value != DateTime.MinValue)
                            orcamento.DefinirDataCriacao(orcamentoContract.DataCriacao);

                        // When the client has no related seller and the global parameter is "S", a
                        // placeholder is written into the contract. For example, seller code 15
                        // gives "NOVO:15", which CadastrarAtualizarCliente then receives with the
                        // client.
                        if ((orcamentoContract.Cliente?.VendedorRelacionado == null || orcamentoContract.Cliente?.VendedorRelacionado == string.Empty) && Parametro.Obter("ENDERECO_TELEFONE_SEGMENTO_OBRIGATORIOS_CADASTRO_DE_CLIENTE") == "S")
                            orcamentoContract.Cliente.VendedorRelacionado = "NOVO:" + orcamentoContract.CodigoVendedor;

                        // Only positive amounts are applied; zero or negative included expenses
                        // leave the budget unchanged.
                        if (orcamentoContract.OutrasDespesasInclusas > 0)
                            orcamento.DefinirDespesasInclusas(orcamentoContract.OutrasDespesasInclusas);


                        // Must run before DefinirEnderecosOrcamentoRest, which reads the comercial
                        // address from orcamento.Cliente.Enderecos.
                        CadastrarAtualizarCliente(orcamentoContract.Cliente, orcamento);

                        // The default route is set here only when there is no carrier or its route
                        // code is exactly empty. A carrier whose route code is null skips this
                        // block, but the next block gives it the default route instead.
                        if (orcamentoContract.Transportadora == null || (orcamentoContract.Transportadora.CodigoRoteiroEntrega == string.Empty))
                        {
                            if (!string.IsNullOrEmpty(orcamentoContract.CodigoRoteiroPadrao))
                                orcamento.DefinirRoteiroPadrao(orcamentoContract.CodigoRoteiroPadrao);
                        }

                        if (orcamentoContract.Transportadora != null)
                        {
                            // Before the carrier is applied, a missing or empty route code is
                            // replaced in the contract with CodigoRoteiroPadrao.
                            if (orcamentoContract.Transportadora.CodigoRoteiroEntrega == null || orcamentoContract.Transportadora.CodigoRoteiroEntrega == string.Empty)
                                orcamentoContract.Transportadora.CodigoRoteiroEntrega = orcamentoContract.CodigoRoteiroPadrao;

                            orcamento.DefinirTransportadora(orcamentoContract.Transportadora, true); //sempre definir com true
                        }

                        // Uses the addresses from the client contract, which may mark which
                        // address is chosen for delivery, billing and invoicing.
                        DefinirEnderecosOrcamentoRest(orcamento, orcamentoContract.Cliente.Enderecos);

                        if (!string.IsNullOrEmpty(orcamentoContract.CodigoRoteiroPadrao))
                            orcamento.DefinirRoteiroPadrao(orcamentoContract.CodigoRoteiroPadrao);

                        // When the branch parameter makes a scheduled date mandatory (branch id
                        // above 7 and value "S"), a forecast given without a scheduled date is
                        // moved. For example, PrevisaoEntrega on the 10th with no
                        // DataMarcadaEntrega becomes a scheduled date on the 10th and an empty
                        // forecast.
                        if (orcamentoContract.DataMarcadaEntrega != null || orcamentoContract.PrevisaoEntrega != null)
                        {
                            if (orcamentoContract.OidFilial > 7 && DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("DATA_MARCADA_OBRIGATORIA_ORCAMENTO", orcamentoContract.OidFilial) == "S")
                            {
                                if (orcamentoContract.DataMarcadaEntrega == null && (orcamentoContract.PrevisaoEntrega != null && orcamentoContract.PrevisaoEntrega > DateTime.MinValue))
                                {
                                    orcamentoContract.DataMarcadaEntrega = orcamentoContract.PrevisaoEntrega;
                                    orcamentoContract.PrevisaoEntrega = null;
                                }
                            }

                            orcamento.AtualizarEntrega(orcamentoContract.PrevisaoEntrega, orcamentoContract.DataMarcadaEntrega, null, false, false);
                        }

                        // Same route and carrier step as above, applied again after the delivery
                        // dates have been updated.
                        if (orcamentoContract.Transportadora == null || (orcamentoContract.Transportadora.CodigoRoteiroEntrega == string.Empty))
                        {
                            if (!string.IsNullOrEmpty(orcamentoContract.CodigoRoteiroPadrao))
                                orcamento.DefinirRoteiroPadrao(orcamentoContract.CodigoRoteiroPadrao);
                        }

                        if (orcamentoContract.Transportadora != null)
                        {
                            if (orcamentoContract.Transportadora.CodigoRoteiroEntrega == null || orcamentoContract.Transportadora.CodigoRoteiroEntrega == string.Empty)
                                orcamentoContract.Transportadora.CodigoRoteiroEntrega = orcamentoContract.CodigoRoteiroPadrao;

                            orcamento.DefinirTransportadora(orcamentoContract.Transportadora, true); //sempre definir com true
                        }

                        // A payment form is applied only when no plan is given. The form step is
                        // repeated after discounts, where supplied installments are also applied.
                        if (orcamentoContract.OidPlanoDePagamento == null && orcamentoContract.CodigoFormaPagamento != null)
                        {
                            AtualizarFormaPagamentoOrcamento(orcamento.IdentificadorOrcamento, (int)orcamentoContract.CodigoFormaPagamento, orcamentoContract.CodigoTipoDocumento, false, orcamentoContract.QuantidadeParcelaCartao);
                        }

                        // A plan id that cannot be found becomes a DomainLayerException carrying
                        // the process number. With a plan in use, any payment form is removed and
                        // the financial surcharge reset to zero before installment and grace codes
                        // are set. The down-payment document is set only when ComEntrada is sent.
                        if (orcamentoContract.OidPlanoDePagamento != null && orcamentoContract.CodigoParcela != null && orcamentoContract.CodigoCarencia != null)
                        {
                            try
                            {
                                orcamento.DefinirPlanoPagamento((int)orcamentoContract.OidPlanoDePagamento);
                            }
                            catch (RegisterNotFoundException)
                            {
                                throw new DomainLayerException($"processo={numeroProcesso} - Plano de Pagamento [Oid=" + orcamentoContract.OidPlanoDePagamento + "] não encontrado");
                            }

                            orcamento.RemoverFormaPagamento();
                            orcamento.DefinirValorAcrescimoFinanceiro(0);
                            orcamento.DefinirParcelaPlanoPagamento(orcamentoContract.CodigoParcela);
                            orcamento.DefinirCarenciaPlanoPagamento(orcamentoContract.CodigoCarencia);
                            if (orcamentoContract.ComEntrada != null)
                            {
                                orcamento.DefinirPlanoPagamentoComEntrada(orcamentoContract.ComEntrada.Value);
                                orcamento.DefinirDocumentoEntrada(orcamentoContract.CodigoDocumentoEntrada);
                            }
                        }

                        // Finalidade, DataValidade and the product list are applied only when
                        // present. Items are added before the REST-specific handling and before
                        // freight.
                        if (orcamentoContract.Finalidade.HasValue)
                            orcamento.DefinirFinalidade(orcamentoContract.Finalidade.Value);

                        if (orcamentoContract.DataValidade != null)
                            orcamento.DefinirDataValidade(orcamentoContract.DataValidade.Value);

                        if (orcamentoContract.Produtos != null)
                            orcamento.AdicionarItens(orcamentoContract.Produtos, true);

                        orcamento.TratamentosEspecificosRestAposAdicionarItens();

                        //Precisa ser após a adição dos itens para que possa ser aplicado rateio...
                        if (orcamentoContract.ValorFrete != null)
                            orcamento.DefinirValorFrete((double)orcamentoContract.ValorFrete);

                        // A missing Situacao becomes AguardandoFaturamento (open).
                        orcamento.Atualizar(new OrcamentoContract
                        {
                            Situacao = (orcamentoContract.Situacao != null) ? orcamentoContract.Situacao : SituacaoVenda.AguardandoFaturamento
                        });

                        // Notes are set when either the general or the invoice note is non-empty,
                        // together with the free-text flag.
                        if (!string.IsNullOrEmpty(orcamentoContract.Observacao) || !string.IsNullOrEmpty(orcamentoContract.ObservacaoNotaFiscal))
                            orcamento.DefinirObservacoes(orcamentoContract.Observacao,
                                orcamentoContract.ObservacaoNotaFiscal,
                                orcamentoContract.UsarObservacaoTextoLivreNotaFiscal);

                        // Discounts are handled after items, freight and status are in place.
                        TratarDescontos_CriarHcu(orcamento, orcamentoContract);

                        // ajustar parcelas elas precisam somar o total do pedido
                        if (orcamentoContract.Parcelas != null && orcamentoContract.Parcelas.HasItems())
                            orcamento.AjustarDiferencaCentavosParcelasTotalPedido(orcamentoContract.Parcelas.Sum(p => p.Valor));
                        else if (orcamentoContract.TotalPedido != null && orcamentoContract.TotalPedido > 0)
                            orcamento.AjustarDiferencaCentavosParcelasTotalPedido((double)orcamentoContract.TotalPedido);


                        // Second payment-form pass, after discounts. When installments are
                        // supplied, the budget's current form installments are deleted and each
                        // supplied installment is applied in order. Without supplied installments,
                        // the ones produced by AtualizarFormaPagamentoOrcamento stay.
                        if (orcamentoContract.OidPlanoDePagamento == null && orcamentoContract.CodigoFormaPagamento != null)
                        {
                            AtualizarFormaPagamentoOrcamento(orcamento.IdentificadorOrcamento, (int)orcamentoContract.CodigoFormaPagamento, orcamentoContract.CodigoTipoDocumento, false, orcamentoContract.QuantidadeParcelaCartao);

                            if (orcamentoContract.Parcelas != null && orcamentoContract.Parcelas.HasItems())
                            {

                                if (orcamento.ParcelasFormaPagamento != null && orcamento.ParcelasFormaPagamento.HasItems())
                                    orcamento.ExcluirParcelas(orcamento.ParcelasFormaPagamento.TransformList<ParcelaContract>());

                                foreach (var parcela in orcamentoContract.Parcelas)
                                    orcamento.AtualizarParcela(parcela);
                            }
                        }

                        // Plan path, repeated after discounts, then installment generation. Absent
                        // optional values become neutral defaults: document 0, ComEntrada false,
                        // down payment 0. The supplied installments are passed through as they
                        // are.
                        if (orcamentoContract.OidPlanoDePagamento != null &&
                            orcamentoContract.CodigoParcela != null &&
                            orcamentoContract.CodigoCarencia != null)
                        {
                            orcamento.DefinirPlanoPagamento((int)orcamentoContract.OidPlanoDePagamento);

                            orcamento.RemoverFormaPagamento();
                            orcamento.DefinirValorAcrescimoFinanceiro(0);
                            orcamento.DefinirParcelaPlanoPagamento(orcamentoContract.CodigoParcela);
                            orcamento.DefinirCarenciaPlanoPagamento(orcamentoContract.CodigoCarencia);

                            if (orcamentoContract.ComEntrada != null)
                            {
                                orcamento.DefinirPlanoPagamentoComEntrada(orcamentoContract.ComEntrada.Value);
                                orcamento.DefinirDocumentoEntrada(orcamentoContract.CodigoDocumentoEntrada);
                            }

                            orcamento.GerarParcelasPlanoPagamento(new GerarParcelasContract
                            {
                                CodigoCarencia = (int)orcamentoContract.CodigoCarencia,
                                CodigoDocumentoEntrada = orcamentoContract.CodigoDocumentoEntrada != null ? (int)orcamentoContract.CodigoDocumentoEntrada : 0,
                                CodigoParcela = (int)orcamentoContract.CodigoParcela,
                                CodigoPlanoPagamento = (int)orcamentoContract.OidPlanoDePagamento,
                                ComEntrada = orcamentoContract.ComEntrada != null ? (bool)orcamentoContract.ComEntrada : false,
                                NomeDocumentoPlanoPagamento = orcamentoContract.NomeDocumentoPlanoPagamento,
                                ValorEntrada = (double)(orcamentoContract.ValorEntrada != null ? orcamentoContract.ValorEntrada : 0),
                                Parcelas = orcamentoContract.Parcelas
                            });
                        }


                        if (!string.IsNullOrEmpty(orcamentoContract.IdPedidoOrigem) || orcamentoContract.OrigemPedido != null)
                            orcamento.DefinirDadosECommerce(orcamentoContract.IdPedidoOrigem,
                                orcamentoContract.OrigemPedido,
                                orcamentoContract.EmailPedido,
                                orcamentoContract.MarketPlace);

                        if (orcamentoContract.IndicadorPresenca != null)
                            orcamento.DefinirIndicadorPresenca(orcamentoContract.IndicadorPresenca);

                        // Validation runs after every field is set and before Salvar, so a failure
                        // here leaves nothing saved by this call.
                        orcamento.Validar(true);

                        orcamento.DefinirAplicativoCriador(2);

                        orcamento.Salvar();

                        // Compares the saved budget with the client document, client name and
                        // carrier route captured at the start, tagged with the process number.
                        ValidarSeGravouCorretamente(orcamento, cpfCnpjCliente, nomeCliente, codigoRoteiroEntregaTransportadora, numeroProcesso);

                        orcamentoContratoCriado = orcamento.Transform<OrcamentoContract>();
                        return orcamentoContratoCriado;
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged with the process number, then rethrown with a bare
                        // throw so the caller gets the original exception and stack trace.
                        LogHelper.Error<OrcamentoService>(string.Format("processo={0} - OrcamentoService.Criar.CriarHCU(INTERNO) -  - ", numeroProcesso) + ex.Message, ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses delivery, billing and invoicing addresses and writes them back with
        /// AtualizarEnderecos. Each role first defaults to the client's first comercial address, if
        /// the budget holds it and it allows that role. The contract can then override each role.
        /// </summary>
        private void DefinirEnderecosOrcamentoRest(LegadoOrcamento orcamento, IList<EnderecoContract> enderecosContract)
        {
            var enderecosOrcamento = orcamento.ListarEnderecos();

            // Takes the code of the client's first address classified Comercial, or null when
            // there is none.
            int? codigoEnderecoComercialCliente = orcamento.Cliente.Enderecos.Where(e => e.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Comercial)).FirstOrDefault()?.Codigo;

            EnderecoOrcamento enderecoEntregaSelecionado = null;
            // SingleOrDefault expects at most one budget address with that code.
            EnderecoOrcamento enderecoComercialSelecionado = enderecosOrcamento.SingleOrDefault(c => c.Codigo == codigoEnderecoComercialCliente); //caso seja comercial selecionar o mesmo por padrão
            EnderecoOrcamento enderecoCobrancaSelecionado = null;
            EnderecoOrcamento enderecoFaturamentoSelecionado = null;

            if (enderecoComercialSelecionado != null && enderecoComercialSelecionado.PermitirEntrega)
                enderecoEntregaSelecionado = enderecoComercialSelecionado;

            if (enderecoComercialSelecionado != null && enderecoComercialSelecionado.PermitirCobranca)
                enderecoCobrancaSelecionado = enderecoComercialSelecionado;

            if (enderecoComercialSelecionado != null && enderecoComercialSelecionado.PermitirFaturamento)
                enderecoFaturamentoSelecionado = enderecoComercialSelecionado;

            // For each role, only the first contract address flagged as selected for it counts.
            // Each budget address is tested in list order, and the first one that allows the role
            // and matches wins; the Decidido flag stops later matches. When nothing matches, the
            // comercial default stays.
            if (enderecosContract.Count() > 0)
            {
                var enderecoEntregaContract = enderecosContract.Where(e => e.EntregaSelecionado == true).FirstOrDefault();
                var enderecoCobrancaContract = enderecosContract.Where(e => e.CobrancaSelecionado == true).FirstOrDefault();
                var enderecoFaturamentoContract = enderecosContract.Where(e => e.FaturamentoSelecionado == true).FirstOrDefault();


                bool enderecoEntregaSelecionadoDecidido = false;
                bool enderecoCobrancaSelecionadoDecidido = false;
                bool enderecoFaturamentoSelecionadoDecidido = false;

                foreach (EnderecoOrcamento enderecoOrcamento in enderecosOrcamento)
                {
                    if (!enderecoEntregaSelecionadoDecidido && enderecoEntregaContract != null && enderecoOrcamento.PermitirEntrega && FabricarCompararEndereco(enderecoOrcamento, enderecoEntregaContract))
                    {
                        enderecoEntregaSelecionadoDecidido = true;
                        enderecoEntregaSelecionado = enderecoOrcamento;
                    }
                    if (!enderecoCobrancaSelecionadoDecidido && enderecoCobrancaContract != null && enderecoOrcamento.PermitirCobranca && FabricarCompararEndereco(enderecoOrcamento, enderecoCobrancaContract))
                    {
                        enderecoCobrancaSelecionadoDecidido = true;
                        enderecoCobrancaSelecionado = enderecoOrcamento;
                    }
                    if (!enderecoFaturamentoSelecionadoDecidido && enderecoFaturamentoContract != null && enderecoOrcamento.PermitirFaturamento && FabricarCompararEndereco(enderecoOrcamento, enderecoFaturamentoContract))
                    {
                        enderecoFaturamentoSelecionadoDecidido = true;
                        enderecoFaturamentoSelecionado = enderecoOrcamento;
                    }
                }

            }


            // A role with no selection gives null and is left out of the list below.
            var enderecoEntrega = enderecoEntregaSelecionado != null ? enderecoEntregaSelecionado.Transform<EnderecoContract>() : null;
            var enderecoCobranca = enderecoCobrancaSelecionado != null ? enderecoCobrancaSelecionado.Transform<EnderecoContract>() : null;
            var enderecoFaturamento = enderecoFaturamentoSelecionado != null ? enderecoFaturamentoSelecionado.Transform<EnderecoContract>() : null;

            // Up to three entries, added in the order delivery, billing, invoicing; the same
            // address can appear once per role. Before each entry is added, that role's flags are
            // cleared on entries already in the list, so only the new entry carries them. With no
            // selection the list is empty and is still passed to AtualizarEnderecos.
            List<EnderecoContract> enderecosParateRetorno = new List<EnderecoContract>();
            if (enderecoEntrega != null)
            {
                enderecosParateRetorno.ForEach(e => e.Entrega = false);
                enderecosParateRetorno.ForEach(e => e.EntregaSelecionado = false);
                enderecoEntrega.Entrega = true;
                enderecoEntrega.EntregaSelecionado = true;
                enderecosParateRetorno.Add(enderecoEntrega);
            }

            if (enderecoCobranca != null)
            {
                enderecosParateRetorno.ForEach(e => e.Cobranca = false);
                enderecosParateRetorno.ForEach(e => e.CobrancaSelecionado = false);
                enderecoCobranca.Cobranca = true;
                enderecoCobranca.CobrancaSelecionado = true;
                enderecosParateRetorno.Add(enderecoCobranca);
            }

            if (enderecoFaturamento != null)
            {
                enderecosParateRetorno.ForEach(e => e.Faturamento = false);
                enderecosParateRetorno.ForEach(e => e.FaturamentoSelecionado = false);
                enderecoFaturamento.Faturamento = true;
                enderecoFaturamento.FaturamentoSelecionado = true;
                enderecosParateRetorno.Add(enderecoFaturamento);
            }

            orcamento.AtualizarEnderecos(enderecosParateRetorno);
        }

        /// <summary>
        /// Returns false for a null contract address. Otherwise it turns the contract into an
        /// Endereco and compares it with the budget address using ValidarEnderecosIguais.
        /// </summary>
        private bool FabricarCompararEndereco(Endereco endereco, EnderecoContract enderecoContract)
        {
            if (enderecoContract == null)
                return false;

            var enderecoComparar = enderecoContract.Transform<Endereco>();
            // The city is rebuilt from NomeCidade alone, so the comparison sees the contract's
            // city only by name.
            enderecoComparar.Cidade = new Cidade() { Nome = enderecoContract.NomeCidade };

            return endereco.ValidarEnderecosIguais(enderecoComparar);
        }
    }
}
