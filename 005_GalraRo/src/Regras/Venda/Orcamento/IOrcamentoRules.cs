using System;
using System.Collections.Generic;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Produto.Contratos;
using GalraRo.Venda;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Autorizado;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Vendedor.Contratos;

namespace GalraRo.Regras.Venda.Orcamento
{
    using Orcamento = GalraRo.Entidades.Venda.Orcamento.Orcamento;
    using ItemOrcamento = GalraRo.Entidades.Venda.Orcamento.ItemOrcamento;

    using Cliente = GalraRo.Entidades.Cliente.Cliente;

    using ClienteContract = GalraRo.Cliente.Contratos.ClienteContract;

    /// <summary>
    /// Contract for the quote rules; nearly every member takes the quote it changes as the first
    /// argument and mutates it in place.
    /// </summary>
    [ObjectMap("OrcamentoRules")]
    [FenixWrapperDependent]
    public interface IOrcamentoRules
    {
        /// <summary>
        /// Adds several items in one call; the products come as a single serialized string and all
        /// go to the same room given by ambiente.
        /// </summary>
        void AdicionarVariosItem(Orcamento orcamento, string produtos, string ambiente);

        /// <summary>
        /// When atualizarTotais is false the quote totals are left stale, so a caller adding items
        /// in a batch must call AtualizarTotaisOrcamento afterwards.
        /// </summary>
        ItemOrcamento AdicionarItem(Orcamento orcamento, CriarItemOrcamentoContract produto, bool atualizarTotais = true, bool definirPreco = false);

        ItemOrcamento AdicionarItemTinta(Orcamento orcamento, CriarItemOrcamentoContract produto);

        /// <summary>
        /// Takes the internal oid of the new type, not a display code.
        /// </summary>
        void AtualizarTpo(Orcamento orcamento, int oidTpo);

        void AdicionarParcela(Orcamento orcamento, ParcelaContract parcela);

        /// <summary>
        /// Executa rest para replicar datas de entrega, forçar data marcada entrega de acordo com a data prevista
        /// se for do mesmo fornecedor.
        /// </summary>
        /// <param name="orcamento"></param>
        void TratamentosEspecificosRestAposAdicionarItens(Orcamento orcamento);

        /// <summary>
        /// When alterarDataPrevista is false, only the scheduled date is meant to change and the
        /// forecast date is left as it is.
        /// </summary>
        void ReplicarDatas(Orcamento orcamento, DateTime dataAlterar, bool alterarDataPrevista);

        ItemOrcamento AdicionarProdutoForaEstoque(Orcamento orcamento, ProdutoForaEstoqueContract produto);

        void AdicionarProfissionais(Orcamento orcamento, IList<ProfissionalContract> profissionais);

        /// <summary>
        /// The salesperson password is passed because adding salespeople to a quote requires their
        /// authentication.
        /// </summary>
        void AdicionarVendedores(Orcamento orcamento, IList<VendedorContract> vendedores, string senhaVendedor);

        void AlterarPedidoCompraCliente(Orcamento orcamento, ItemOrcamento itemOrcamento, string pedidoCompraCliente);

        /// <summary>
        /// The simulation data arrives as a JSON string; tipo selects how it is read.
        /// </summary>
        SimulacaoPrecoItemContract DefinirDadosSimulacaoPreco(Orcamento orcamento, ItemOrcamento itemOrcamento, string dadosSimulacaoJson, string tipo);

        SimulacaoPrecoItemContract ObterSimulacaoPrecoItem(Orcamento orcamento, ItemOrcamento itemOrcamento);

        void AtualizarAmbiente(Orcamento orcamento, ItemOrcamento itemOrcamento, string ambiente);

        /// <summary>
        /// Optional passwords cover customers that require one or that have a related salesperson;
        /// userMessages false suppresses messages shown to the user.
        /// </summary>
        void AtualizaClienteOrcamento(Orcamento orcamento, int codigoCliente, string senha = null, string senhaVendedorRelacionado = null, bool userMessages = true, bool atualizarClienteMais = false);

        void AtualizarClienteNaoCadastrado(Orcamento orcamento, ClienteContract clienteContract);

        void AtualizarDadosFaturamentoOutrasSaidas(Orcamento orcamento, DadosFaturamentoOutrasSaidasContract dadosFaturamento);

        void AtualizarDadosOrcamento(Orcamento orcamento, OrcamentoContract orcamentoContract);

        /// <summary>
        /// One overload takes the addresses to apply; the other takes only the quote.
        /// </summary>
        void AtualizarEnderecos(Orcamento orcamento, IList<EnderecoContract> enderecos);

        void AtualizarEnderecos(Orcamento orcamento);

        /// <summary>
        /// A null valor clears the discount; tipo says whether valor is an amount or a percentage.
        /// </summary>
        void DefinirDescontoSobreMercadorias(Orcamento orcamento, double? valor, string tipo);

        /// <summary>
        /// Null dates or shift leave the delivery without that value.
        /// </summary>
        void AtualizarEntrega(Orcamento orcamento, DateTime? dataPrevisaoEntrega, DateTime? dataMarcadaEntrega, TurnosEntrega? turnoEntrega, bool entregaPosterior, bool expedicaoExpressa);

        void AtualizarFinalidade(Orcamento orcamento, string finalidadeVenda);

        /// <summary>
        /// When validar is false, the payment method is set without validation; quantidadeParcelas
        /// optionally fixes the number of instalments.
        /// </summary>
        void AtualizarFormaPagamentoOrcamento(Orcamento orcamento, int codigoFormaPagamento, int? codigoTipoDocumento, bool validar, int? quantidadeParcelas = null);

        void AtualizarParcela(Orcamento orcamento, ParcelaContract parcela);
        void AtualizarParcelaContrato(Orcamento orcamento, ParcelaContract parcela);
        /// <summary>
        /// The flag controls whether instalments are regenerated when quote values change.
        /// </summary>
        void AtualizarRecalcularParcelas(Orcamento orcamento, bool recalcular);

        /// <summary>
        /// Call after any change made with atualizarTotais false, or the totals shown and saved
        /// stay out of date.
        /// </summary>
        void AtualizarTotaisOrcamento(Orcamento orcamento);

        void DefinirAdquirirQuantidadeTotalItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, bool adquirirQuantidadeTotal);

        void DefinirAliquotaIPIItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, double? aliquota);

        void DefinirAutorizado(Orcamento orcamento, DefinirAutorizadoEntradaContract definirAutorizado);

        void DefinirCarenciaPlanoPagamento(Orcamento orcamento, int? codigoCarencia);

        void DefinirDataMarcadaEntregaItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, DateTime? dataMarcadaEntrega);

        void DefinirDataPrevisaoEntregaItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, DateTime? dataPrevisaoEntrega);

        void DefinirDescricaoProdutoForaEstoqueItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, string descricao);

        void DefinirDescricaoProdutoItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, string descricao);

        void DefinirDespesasInclusas(Orcamento orcamento, double valorDespesas);

        void DefinirDespesasInclusasItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, bool despesasInclusas);

        void DefinirOfertaSeletiva(Orcamento orcamento, ItemOrcamento itemOrcamento, int ofertaSelecionada);

        void DefinirDocumentoEntrada(Orcamento orcamento, int? codigoDocumentoEntrada);

        void DefinirEntregaPosteriorItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, bool entregaPosterior);

        void DefinirFilialRetiradaItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, string codigoFilialRetirada);

        void DefinirFilialTransferenciaItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, string codigoFilialTransferencia);

        void DefinirFreteCarga(Orcamento orcamento, FreteContract frete);

        void DefinirIndicador(Orcamento orcamento, IndicadorOrcamentoContract indicador);

        void DefinirParcelaPlanoPagamento(Orcamento orcamento, int? codigoParcela);

        void DefinirPedidoCompraOrcamento(Orcamento orcamento, string pedidoCompra);

        void DefinirPercentualDesconto(Orcamento orcamento, double? percentualDesconto);

        /// <summary>
        /// The first parameter is the quote, even though it is named descontoAcumulado.
        /// </summary>
        void DefinirPercentualDescontoAcumulado(Orcamento descontoAcumulado, double? percentualDescontoAcumulado);

        void DefinirPercentualSeguroEntrega(Orcamento orcamento, double percentualSeguroEntrega);

        void DefinirPlanoPagamento(Orcamento orcamento, int codigoPlanoPagamento);

        void DefinirPlanoPagamentoComEntrada(Orcamento orcamento, bool comEntrada);

        void DefinirPlanoPagamentoValorEntrada(Orcamento orcamento, double valorEntrada);

        /// <summary>
        /// Null values leave the corresponding price or bonus unset on the item.
        /// </summary>
        void DefinirPrecoProdutoItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, double? precoProduto, double? percentualBonificacao);

        void DefinirPrecoTintaItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, double preco);

        /// <summary>
        /// quantidadeSolicitada is optional and is kept separate from the quantity actually set.
        /// </summary>
        void DefinirQuantidadeItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, double quantidade, double? quantidadeSolicitada = null);

        void DefinirIdCentroCustoItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, int idCentroCusto);

        void DefinirTipoEntregaCargaItemOrcamento(Orcamento orcamento, TipoEntregaOrcamentoContract itemOrcamento);

        /// <summary>
        /// Returns a string describing the outcome of the change to the caller.
        /// </summary>
        string DefinirTipoEntregaItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, string codigoTipoEntrega);

        void DefinirTipoFaturamentoItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, TiposFaturamentoItemOrcamento? tipoFaturamento);

        /// <summary>
        /// importacaoMarketPlace marks calls made while importing marketplace orders.
        /// </summary>
        void DefinirTransportadora(Orcamento orcamento, TransportadoraOrcamentoContract transportadora, bool importacaoMarketPlace = false);

        void DefinirRoteiroPadrao(Orcamento orcamento, string codigoRoteiroPadrao);

        void DefinirTurnoEntregaItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, TurnosEntrega? turnoEntrega);

        /// <summary>
        /// Define o valor do acrescimo que sera somado no total final do orçamento
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="valorAcrescimoFinanceiro"></param>
        void DefinirValorAcrescimoFinanceiro(Orcamento orcamento, double valorAcrescimoFinanceiro);

        /// <summary>
        /// Null clears the amount discount; it is an alternative to the percentage set by
        /// DefinirPercentualDesconto.
        /// </summary>
        void DefinirValorDesconto(Orcamento orcamento, double? valorDesconto);

        void DefinirValorDescontoAcumulado(Orcamento orcamento, double? valorDescontoAcumulado);

        void DefinirValorEntradaPlanoPagamento(Orcamento orcamento, double? valorEntrada);

        void DefinirValorFrete(Orcamento orcamento, double valorFrete);

        void DefinirValorIPIItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, double valor);

        void DefinirValorSeguroEntrega(Orcamento orcamento, double? valorSeguroEntrega);

        void DefinirVendaSobEncomendaItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, bool vendaSobEncomenda);

        /// <summary>
        /// Verifica se não existe pendencia de desconto na faixa
        /// para um item e uma determinada porcentagem de desconto desse item.
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="itemOrcamento"></param>
        /// <param name="preco"></param>
        /// <param name="bonificacao"></param>
        /// <returns></returns>
        bool DescontoPendenteItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, double preco, double bonificacao);

        /// <summary>
        /// Works from the quote number rather than an entity and returns the identifier of the new
        /// copy as a string.
        /// </summary>
        string Duplicar(int numero, string codigoVendedor);

        ItemOrcamento EditarItemOrcamento(Orcamento orcamento, ItemOrcamento item);

        /// <summary>
        /// itensAlterarIdentificador is a single string listing the identifiers of the items to
        /// change.
        /// </summary>
        void AlterarTipoEntregaItens(Orcamento orcamento, string itensAlterarIdentificador, string tipoEntrega);

        void ExcluirItemOrcamento(Orcamento orcamento, ItemOrcamento item);

        /// <summary>
        /// The identifiers to remove come packed into one string.
        /// </summary>
        void ExcluirItensOrcamento(Orcamento orcamento, string listaIdentificadoresExcluir);

        /// <summary>
        /// Each entry in the string pairs an item identifier with its new position.
        /// </summary>
        void ReordenarItensOrcamento(Orcamento orcamento, string listaTuplasIdentificadorEOredemItem);

        void ExcluirParcela(Orcamento orcamento, int codigo);

        void IgualarParcelasPrazo(Orcamento orcamento);

        void FinalizaOrcamento(Orcamento orcamento);

        void GerarParcelas(Orcamento orcamento);

        /// <summary>
        /// Seta para o campo data marcada entrega a data passada e substitui a data prevista
        /// entrega pela data passada.
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="dataMarcadaEntrega"></param>
        void SubstituirDataMarcadaDataPrevisaoEntregaItens(Orcamento orcamento, DateTime? dataMarcadaEntrega);

        /// <summary>
        /// Valida se poderá entregar o orcamento na expedição expressa.
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="somenteValidar">1 quer dizer que somente ira validar retornar um booleano, 2 quer dizer que alem de validar pode atualizar o campo expressa</param>
        /// <returns></returns>
        bool ValidarExpedicaoExpressa(Orcamento orcamento, int somenteValidar);

        /// <summary>
        /// Reads the flag only; unlike ValidarExpedicaoExpressa it never updates it.
        /// </summary>
        bool ObterExpedicaoExpressa(Orcamento orcamento);
        
        void GerarParcelasPlanoPagamento(Orcamento orcamento, GerarParcelasContract gerarParcelasContract);

        /// <summary>
        /// oidReferencia defaults to 0, which starts the quote with no reference.
        /// </summary>
        Orcamento IniciarOrcamento(int oidFilial, string codigoVendedor, TiposOrcamento tipoOrcamento = TiposOrcamento.Venda, int oidReferencia = 0);

        /// <summary>
        /// Os orcamentos podem ser iniciados em 3 plataformas diferentes: Audaz, CC e eCommerce
        /// </summary>
        /// <param name="tipoOrcamento">tipo do orçamento como venda, entrega ou tv</param>
        /// <returns>InvokeContext</returns>
        InvokeContext ObterContextoOrcamento(TiposOrcamento tipoOrcamento);

        /// <summary>
        /// An empty filter is the default; the filter narrows which inconsistencies are released.
        /// </summary>
        bool LiberarPendencias(Orcamento orcamento, string senhaLiberacaoPendencia, string motivoLiberacaoPendencia, string filtroIconsistencias = "");

        /// <summary>
        /// Retorna o código do adiantamento ou 0 se for um orçamento normal.
        /// </summary>
        /// <param name="orcamento"></param>
        /// <returns></returns>
        string ObterDAV(Orcamento orcamento);

        /// <summary>
        /// Busca a mágica pela descrição temporária final definida para exibição no item e documentos do monitor
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="itemOrcamento"></param>
        /// <returns></returns>
        string ObterDescricaoTemporaria(Orcamento orcamento, ItemOrcamento itemOrcamento);

        string ObterPedidoCompraCliente(Orcamento orcamento);

        void RemoverAutorizado(Orcamento orcamento);

        void RemoverCliente(Orcamento orcamento);

        void RemoverFormaPagamento(Orcamento orcamento);

        void RemoverIndicador(Orcamento orcamento);

        void RemoverPlanoPagamento(Orcamento orcamento);

        void RemoverProfissionais(Orcamento orcamento, IList<ProfissionalContract> profissionais);

        void RemoverVendedores(Orcamento orcamento, IList<VendedorContract> vendedores, string senhaVendedor);

        /// <summary>
        /// Quando orçamento o lote do item é null.
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="lote"></param>
        /// <returns></returns>
        LoteProduto ReservarLote(Orcamento orcamento, LoteProdutoContract lote);

        void ResponderPerguntas(Orcamento orcamento, IList<TipoInconsistenciaContract> inconsistencias);

        /// <summary>
        /// Leaving the quote; LiberarOrcamentoAoSair is the separate release step when exiting.
        /// </summary>
        void Sair(Orcamento orcamento);

        /// <summary>
        /// Remove os itens inconsistentes do pedido, recalcula totais e salva. Retorna boleano de acordo com resultado.
        /// </summary>
        bool SalvarOrcamento(Orcamento orcamento, int sequencialAlteracao = 0);

        /// <summary>
        /// Persists the given professionals, unlike AdicionarProfissionais, which only adds them to
        /// the quote.
        /// </summary>
        void SalvarProfissionais(Orcamento orcamento, IList<ProfissionalContract> profissionais);

        string ObterSenhaLiberacaoCapacidadeCarga(Orcamento orcamento);

        /// <summary>
        /// With jogarExcecaoSeInvalido true, failure throws instead of returning false; the
        /// optional list collects load capacity inconsistencies.
        /// </summary>
        bool Validar(Orcamento orcamento, bool jogarExcecaoSeInvalido, string filtroIconsistencias = "", List<string> inconsistenciaCapacidadeCarga = null);

        /// <summary>
        /// totalParcelas is the sum of the instalments; the leftover cents against the order total
        /// are adjusted.
        /// </summary>
        void AjustarDiferencaCentavosParcelasTotalPedido(Orcamento orcamento, double totalParcelas);

        /// <summary>
        /// Define os dados do e-commerce no orçamento
        /// </summary>
        /// <param name="orcamento">Orçamento que será atualizado</param>
        /// <param name="numeroPedidoECommerce">Número do pedido do e-commerce</param>
        /// <param name="oidOrigemPedidoECommerce">Oid da origem do pedido de e-commerce</param>
        /// <param name="emailPedido"></param>
        /// <param name="oidMarketPlace">Id para identificar se o pedido é de marketplace</param>
        void DefinirDadosECommerce(Orcamento orcamento, string numeroPedidoECommerce, int? oidOrigemPedidoECommerce, string emailPedido, int? oidMarketPlace);

        /// <summary>
        /// Atualiza o endereco de cobranca e entrega com os dados do destino da transferencia.
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="dadosDestinoTransferencia"></param>
        void AtualizarDadosFaturamentoTransferencia(Orcamento orcamento, DadosDestinoTransferenciaContract dadosDestinoTransferencia);

        /// <summary>
        /// Adiciona uma pendência.
        /// </summary>
        /// <param name="orcamento">Orçamento.</param>
        /// <param name="tipoPermissao">Tipo da permissão da pendência.</param>
        /// <param name="mensagemPermissao">Mensagem da permissão da pendência.</param>
        /// <param name="modulo">Módulo onde a pendência foi gerada.</param>
        /// <param name="mensagem">Mensagem indicando o motivo que gerou a pendência.</param>
        /// <param name="cor">Cor indicando o nível de criticidade da pendência.</param>
        /// <param name="motivoObrigatorio">Motivo só pode ser informado como outros para inconsistências com essa flag.</param>
        /// <returns>True caso uma pendência nova tenha sido gerada, false caso o as informações passadas tenham gerado um alerta apenas.</returns>
        bool AdicionarPendencia(Orcamento orcamento, string tipoPermissao, string mensagemPermissao, string modulo, string mensagem, int cor, bool motivoObrigatorio);

        /// <summary>
        /// Remove pendência.
        /// </summary>
        /// <param name="orcamento">Orçamento.</param>
        /// <param name="tipoPermissao">Tipo da permissão da pendência.</param>
        /// <returns>True caso a pendência tenha sido removida, false caso a pendência não tenha sido encontrada.</returns>
        bool RemoverPendencia(Orcamento orcamento, string tipoPermissao);

        /// <summary>
        /// Remove liberação.
        /// </summary>
        /// <param name="orcamento">Orçamento.</param>
        /// <param name="tipoPermissao">Tipo da permissão da pendência.</param>
        /// <returns>True caso a liberação tenha sido removida, false caso a liberação não tenha sido encontrada.</returns>
        bool RemoverLiberacao(Orcamento orcamento, string tipoPermissao);

        /// <summary>
        /// Altera observações de um orçamento.
        /// </summary>
        /// <param name="orcamento">Orçamento.</param>
        /// <param name="observacao">Observação comercial, texto cinza lateral direito.</param>
        void DefinirObservacoes(Orcamento orcamento, string observacao, string observacaoNotaFiscal, bool? usarObservacaoTextoLivreNotaFiscal);

        /// <summary>
        /// Altera a data de validade de um orçamento.
        /// </summary>
        /// <param name="orcamento">Orçamento.</param>
        void DefinirDataValidade(Orcamento orcamento, DateTime dataValidade);

        /// <summary>
        /// Atualizar a natureza do orçamento.
        /// </summary>
        /// <param name="orcamento">Orçamento.</param>
        /// <param name="finalidadeOrcamento">Natureza (finalidade) do orçamento.</param>
        void DefinirFinalidade(Orcamento orcamento, FinalidadeOrcamento finalidadeOrcamento);

        /// <summary>
        /// aplicativo is an integer code for the application that created the quote.
        /// </summary>
        void DefinirAplicativoCriador(Orcamento orcamento, int aplicativo);

        /// <summary>
        /// Aplica os limites de descontos adicionais na tela, e salva, pois controle será feito em tempo de execução e não na persistência.
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="formaPagamento"></param>
        /// <param name="freteFob"></param>
        /// <param name="faixaVenda"></param>
        /// <param name="comOferta"></param>
        /// <param name="semOferta"></param>
        void AplicarDescontosAdicionais(Orcamento orcamento, double formaPagamento, double freteFob, double faixaVenda, double comOferta, double semOferta);

        /// <summary>
        /// Recalculates the additional discounts without receiving new limits, unlike
        /// AplicarDescontosAdicionais.
        /// </summary>
        void AtualizarDescontosAdicionais(Orcamento orcamento);

        /// <summary>
        /// Verifica se existe pendencia de bonificação na faixa.
        /// Verifica se o percentual bonificacao passado como parametro, ou o oriundo do item caso o percentual não tenha sido informado, não é maior
        /// do que o percentual de bonificação mais baixo dentre as regras de preço do item.
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="itemOrcamento"></param>
        /// <param name="percentualBonificacao"></param>
        /// <returns></returns>
        bool BonificacaoPendenteItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, double percentualBonificacao);

        /// <summary>
        /// Null bonus leaves the item without a bonus value.
        /// </summary>
        void DefinirBonificaoProdutoItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, double? bonificao);

        void LiberarOrcamentoAoSair(Orcamento orcamento);

        void DefinirPedidoCompra(Orcamento orcamento, ItemOrcamento itemOrcamento, string pedidoCompra);

        void DefinirDepositoOrigem(Orcamento orcamento, string codigoDepositoOrigem);

        void DefinirDataCriacao(Orcamento orcamento, DateTime? dataCriacao);

        /// <summary>
        /// Calculo do frete real, quando utilizado o frete markup
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="valorCustoFrete"></param>
        void CalcularCustoFreteMarkupReal(Orcamento orcamento, double valorCustoFrete);


        /// <summary>
        /// A null target markup leaves the item without one.
        /// </summary>
        void DefinirMarkUpItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, double? markUpPretendido);

        /// <summary>
        /// The flag controls whether due dates are recalculated at invoicing.
        /// </summary>
        void AtualizarRecalcularVencimentoNoFaturamento(Orcamento orcamento, bool recalcular);

        void DefinirDesativaRegimeEspecialItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, bool desativaRegimeEspecial);

        void DefinirBloquearRegimeEspecialItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, bool bloquearRegimeEspecial);

        /// <summary>
        /// Returns true when the item's discount over the offer creates a pending approval.
        /// </summary>
        bool VerificarPendenciaDescontoSobreOferta(Orcamento orcamento, ItemOrcamento itemOrcamento);

        /// <summary>
        /// Define o indicador de presença do orçamento
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="indicadorPresenca"></param>
        void DefinirIndicadorPresenca(Orcamento orcamento, string indicadorPresenca);
    }
}
