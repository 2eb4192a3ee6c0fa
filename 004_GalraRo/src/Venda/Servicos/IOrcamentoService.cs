using GalraRo.Cliente.Contratos;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Core.Security.Credentials;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Comum.Cliente;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Checkout;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Empresa.Contratos;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Fiscal.Contratos;
using GalraRo.Integracao.Contratos;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Contratos.Lote;
using GalraRo.Venda.Contratos;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Autorizado;
using GalraRo.Venda.Contratos.Orcamento.Cancelamento;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Endereco;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento;
using GalraRo.Venda.Contratos.Orcamento.Markup;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Vendedor.Contratos;
using GalraRo.Web;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using PedidosNaoEncerradosContract = GalraRo.Domain.Orcamento.Contracts.Comum.PedidosNaoEncerradosContract;
namespace GalraRo.Venda.Servicos
{
    /// <summary>
    /// Interface utilizada para expor as operações do serviço de Orçamento.
    /// </summary>
    [ObjectMap("OrcamentoService")]
    [ServiceContract]
    public interface IOrcamentoService
    {
        #region [ M E T H O D S ]
        
        /// <summary>
        /// Utilizado para obter o item pela identificador
        /// </summary>
        /// <param name="identificadorOrcamento">Identificadorateial utilizado na pesquisa.</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract ObterItensTotaisOrcamento(string identificadorOrcamento);

        /// <summary>
        /// Responsável por incluir um ou mais itens em um orcamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orcamento que irá receber os itens.</param>
        /// <param name="produtos">Itens a serem adicionados.</param>
        /// <returns>Retorna o Total do Orçamento atualizado</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract AdicionarItens(string identificadorOrcamento, IList<GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento.CriarItemOrcamentoContract> produtos);

        /// <summary>
        /// Responsável por trocar a filial vinculada ao pedido.
        /// </summary>
        /// <param name="numeroPedido">Numero do pedido que será alterada a filial</param>
        /// <param name="codigoNovaFilial">Código da filial para onde sera trocada</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool TrocarFilial(int numeroPedido, string codigoNovaFilial,int oidFilialOriginal,string senhaAutorizacao);

        /// <summary>
        /// Responsável por adicionar produtos fora de estoque em um orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="produtos">Produtos fora de estoque a serem adicionados.</param>
        /// <returns>Retorna os itens adicionados.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ItemOrcamentoContract> AdicionarProdutosForaEstoque(string identificadorOrcamento, IList<ProdutoForaEstoqueContract> produtos);

        /// <summary>
        /// Responsável por adicionar profissionais em um orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="profissionais">Lista de profissionais.</param>
        /// <returns>Retorna um <see cref="AdicionarProfissionaisContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        AdicionarProfissionaisContract AdicionarProfissionais(string identificadorOrcamento, IList<ProfissionalContract> profissionais);

        /// <summary>
        /// Responsável por adicionar vendedores em um orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="vendedores">Vendedores.</param>
        /// <param name="senhaVendedor">Senha do vendedor.</param>
        /// <returns>Retorna um <see cref="AdicionarVendedoresContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.Vendedor.AdicionarVendedoresContract AdicionarVendedores(string identificadorOrcamento, IList<VendedorContract> vendedores, string senhaVendedor);

        /// <summary>
        /// Utilizado para alterar o pedido de compra do cliente em um item do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="numPedidoCompraCliente">Número do pedido de compra do cliente</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract AlterarPedidoCompraCliente(string identificadorOrcamento, int identificador, string numPedidoCompraCliente);

        /// <summary>
        /// Utilizado para atualizar o cliente do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="codigoCliente">Código do cliente</param>
        /// <param name="validarCliente">Indica se o cliente deve ser validado</param>
        /// <param name="senha">Senha de liberação</param>
        /// <param name="senhaVendedorRelacionado">Senha do vendedor relacionado ao cliente</param>
        /// <returns>Retorna um <see cref="AtualizaClienteOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        AtualizaClienteOrcamentoContract AtualizaClienteOrcamento(string identificadorOrcamento, int codigoCliente, bool validarCliente, string senha = null, string senhaVendedorRelacionado = null);

        /// <summary>
        /// Utilizado para atualizar os dados do orçamento.
        /// </summary>
        /// <param name="orcamentoContract">Dados do orçamento.</param>
        /// <returns>Retorna um <see cref="AtualizarDadosOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        AtualizarDadosOrcamentoContract AtualizarDadosOrcamento(OrcamentoContract orcamentoContract);

        /// <summary>
        /// Utilizado para atualizar os dados de entrega.
        /// </summary>
        /// <param name="atualizarEntrega">Dados da entrega.</param>
        /// <returns>Retorna um <see cref="AtualizarEntregaContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        AtualizarEntregaContract AtualizarEntrega(AtualizarEntregaContract atualizarEntrega);

        /// <summary>
        /// Utilizado para atualizar a forma de pagamento do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="codigoFormaPagamento">Código da forma de pagamento</param>
        /// <param name="codigoTipoDocumento">Código do tipo de documento</param>
        /// <param name="validar">Indica se deve validar</param>
        /// <param name="quantidadeParcelas">Quantidade de parcelas</param>
        /// <returns>Retorna um <see cref="AtualizarFormaPagamentoOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        AtualizarFormaPagamentoOrcamentoContract AtualizarFormaPagamentoOrcamento(string identificadorOrcamento, int codigoFormaPagamento, int? codigoTipoDocumento, bool validar, int? quantidadeParcelas = null);

        /// <summary>
        /// Utilizado para consultar um orçamento baseado no número do orçamento.
        /// </summary>
        /// <param name="numeroOrcamento">Número do orçamento.</param>
        /// <param name="senhaVendedor">Senha do vendedor.</param>
        /// <returns>Retorna a consulta do orçamento representado pelo <see cref="OrcamentoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoContract ConsultarOrcamento(int numeroOrcamento, string senhaVendedor);

        /// <summary>
        /// Responsável por gerar uma carga de integração.
        /// </summary>
        /// <param name="numeroPedido">Número do pedido</param>
        /// <param name="listaItens">Itens para geração de carga</param>
        /// <returns>1 - sucesso, 0 - falha, -1 - Carga ja gerada, -2 - Itens de carga nao estão na integração</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        int GerarCargaIntegracao(int numeroPedido, IList<FiltroItensGerarCargaIntegracaoContract> listaItens);

        /// <summary>
        /// Retorna registros que aguardam faturamento e estão em conferência
        /// </summary>
        /// <param name="oidIntegracao">Identificador da integração</param>
        /// <param name="dataInicial">Periodo inicial</param>
        /// <param name="numeroPagina">Página</param>
        /// <param name="tamanhoPagina">Linhas</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<CargaIntegracaoContract> ObterPedidosAguardandoFaturamentoConferencia(int? oidIntegracao, DateTime? dataInicial, int? numeroPagina=null, int? tamanhoPagina=null);

        /// <summary>
        /// Responsável por Criar o pré-pedido.
        /// </summary>
        /// <param name="preVendaContract">Parametro que sera utilizado para criar a Pre Venda.</param>
        /// <returns>Retorna os dados do Pré Pedido.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PreVendaContract CriarPreVenda(CriarPreVendaContract preVendaContract);

        /// <summary>
        /// Responsável por Criar o pedido de venda.
        /// </summary>
        /// <param name="orc">Parametro que sera utilizado para criar a Venda.</param>
        /// <returns>Retorna os dados do Pedido..</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoContract Criar(CriarOrcamentoContract orc);

        /// <summary>
        /// Responsável por Criar o pedido de venda.
        /// </summary>
        /// <param name="orcamentoContract">Parametro que sera utilizado para criar a Venda.</param>
        /// <param name="numeroProcesso">parametro que sera utilizdao com numero de processo(poder judiciario) </param>
        /// <returns>Retorna os dados do Pedido.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoContract CriarHCU(CriarOrcamentoContract orcamentoContract, int numeroProcesso);

        /// <summary>
        /// Utilizado para OrcamentoEletro
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoContract CriarEletro(CriarOrcamentoContract orcamentoContract);


        /// <summary>
        /// Responsável por Criar os itens em pré-pedido.
        /// </summary>
        /// <param name="pedido">Objeto de pedido.</param>
        /// <param name="produtos">Produtos(itens) do pedido.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void CriarItemPedido(Pedido pedido, IList<GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento.CriarItemOrcamentoContract> produtos);


        /// <summary>
        /// Responsável por Criar as parcelas do pré-pedido.
        /// </summary>
        /// <param name="pedido">Objeto de pedido.</param>
        /// <param name="plano">Plano de pagamento.</param>
        /// <param name="carencia">Periodo de espera.</param>
        /// <param name="orc">Objeto de orcamento.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void CriarParcelaPedidoVenda(Pedido pedido,
                                    GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento.PlanoDePagamento plano,
                                    GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento.CarenciaParcelaPlanoPagamento carencia,
                                    CriarOrcamentoContract orc);

        /// <summary>
        /// Utilizado para definir a quantidade total.
        /// Com isso a quantidade ficara a disposição para negociação com o cliente, você pode aumentar ou diminuir a seu bel prazer.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orcamento.</param>
        /// <param name="identificador">Identificador do item do orçamento.</param>
        /// <param name="adquirirQuantidadeTotal">Caso a quantidade seja para compra total, marque este campo como <see cref="true" /> .</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirAdquirirQuantidadeTotalItemOrcamento(string identificadorOrcamento, int identificador, bool adquirirQuantidadeTotal);

        /// <summary>
        /// Utilizado para definir um percentual no IPI.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador.</param>
        /// <param name="identificador">Item</param>
        /// <param name="aliquota">Percentual Aliquota</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirAliquotaIPIItemOrcamento(string identificadorOrcamento, int identificador, double? aliquota);

        /// <summary>
        /// Utilizado para definir um Autorizado a buscar os produtos.
        /// </summary>
        /// <param name="definirAutorizado">Dados do autorizado.</param>
        /// <returns>Retorna todos os <see cref="ItensTotaisOrcamentoContract" />, bem como parcelas e totais para que seja possível realizar a mudança em tela, o mais correto é você realizar a consulta assim que efetuar esta alteração para que fique a informação atualizada.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.Autorizado.DefinirAutorizadoContract DefinirAutorizado(GalraRo.Venda.Contratos.Orcamento.Autorizado.DefinirAutorizadoEntradaContract definirAutorizado);

        /// <summary>
        /// Utilizado para definir a data marcada de entrega do item.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="dataMarcadaEntrega">Data Marcada entrega</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirDataMarcadaEntregaItemOrcamento(string identificadorOrcamento, int identificador, DateTime? dataMarcadaEntrega);

        /// <summary>
        /// Utilizado para definir a data prevista de entrega do item.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="dataPrevisaoEntrega">Data prevista entrega</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirDataPrevisaoEntregaItemOrcamento(string identificadorOrcamento, int identificador, DateTime? dataPrevisaoEntrega);

        /// <summary>
        /// Confirmar a nova data de previsão de entrega do item.
        /// </summary>
        /// <param name="listidentificadorOrcamento">Lista Identificador orçamento</param>
        /// <param name="listidentificador">Lista Identificador item</param>
        /// <param name="dataPrevisaoEntrega">Data prevista entrega</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract ConfirmarNovaDataPrevisaoEntregaEncaixeItemOrcamento(List<string> listidentificadorOrcamento, List<int> listidentificador, DateTime? dataPrevisaoEntrega, string FilialCapacidadeCargaEncaixe);


        /// <summary>
        /// Utilizado para definir a descrição do item quando este for um produto fora de estoque de um determinado setor.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="descricao">Descrição informada</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirDescricaoProdutoForaEstoqueItemOrcamento(string identificadorOrcamento, int identificador, string descricao);

        /// <summary>
        /// Utilizado para definir a descrição de um produto especifico por exemplo um color gloss.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="descricao">Descrição informada</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirDescricaoProdutoItemOrcamento(string identificadorOrcamento, int identificador, string descricao);

        /// <summary>
        /// Retorna registros que aguardam faturamento e estão em conferência
        /// </summary>
        /// <param name="numeroPagina">Página</param>
        /// <param name="tamanhoPagina">Linhas</param>
        /// <param name="oidIntegracao">Identificador da integração</param>
        /// <param name="dataInicial">Periodo inicial da integração</param>
        /// <param name="dataFinal">Periodo final da integração</param>
        /// <param name="dataInicialMontagemCarga">Periodo inicial da montagem da carga</param>
        /// <param name="dataFinalMontagemCarga">Periodo final da montagem da carga</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<CargaIntegracaoContract> ObterCargasAguardandoConferencia(int numeroPagina, int tamanhoPagina, int? oidIntegracao, DateTime? dataInicial, DateTime? dataFinal, DateTime? dataInicialMontagemCarga, DateTime? dataFinalMontagemCarga);

        /// <summary>
        /// Retorna registros que aguardam faturamento e estão em conferência
        /// </summary>
        /// <param name="numeroPagina">Página</param>
        /// <param name="tamanhoPagina">Linhas</param>
        /// <param name="oidIntegracao">Identificador da integração</param>
        /// <param name="dataInicial">Periodo inicial da integração</param>
        /// <param name="dataFinal">Periodo final da integração</param>
        /// <param name="dataInicialMontagemCarga">Periodo inicial da montagem da carga</param>
        /// <param name="dataFinalMontagemCarga">Periodo final da montagem da carga</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<CargaIntegracaoProdutoAgrupadoContract> ObterCargasAguardandoConferenciaAgrupandoProdutos(int numeroPagina, int tamanhoPagina, int? oidIntegracao, DateTime? dataInicial, DateTime? dataFinal, DateTime? dataInicialMontagemCarga, DateTime? dataFinalMontagemCarga);

        /// <summary>
        /// Utilizado para definir a despesa incluso na parcela do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="valorDespesasInclusas">Valor despesa. Caso seja passado um valor menor que zero, será removida as despesas já incluidas</param>
        /// <returns>Retorna um <see cref="ParcelasItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ParcelasItensTotaisOrcamentoContract DefinirDespesasInclusas(string identificadorOrcamento, double valorDespesasInclusas);

        /// <summary>
        /// Utilizado para definir a despeza inclusa por item do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="despesasInclusas">Despesa</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirDespesasInclusasItemOrcamento(string identificadorOrcamento, int identificador, bool despesasInclusas);

        /// <summary>
        /// Utilizado para definir a oferta seletiva. O Enum da mesma pode ser encontrado em <see cref="OfertasSeletivas" />.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="ofertaSelecionada">Codigo da oferta</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirOfertaSeletiva(string identificadorOrcamento, int identificador, int ofertaSelecionada);

        /// <summary>
        /// Utilizado para definir se o produto sera entregue posteriormente.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="entregaPosterior">Entrega Posterior</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirEntregaPosteriorItemOrcamento(string identificadorOrcamento, int identificador, bool entregaPosterior);

        /// <summary>
        /// Utilizado para definir a filial de retirada de produto.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="codigoFilialRetirada">Código da filial de retirada</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirFilialRetiradaItemOrcamento(string identificadorOrcamento, int identificador, string codigoFilialRetirada);

        /// <summary>
        /// Utilizado para definir a filial de transferencia do item do pedido.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="codigoFilialTransferencia">Codigo da filial</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirFilialTransferenciaItemOrcamento(string identificadorOrcamento, int identificador, string codigoFilialTransferencia);

        /// <summary>
        /// Utilizado para definir o frete.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="frete">Dados do frete</param>
        /// <returns>Retorna um <see cref="FreteContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.Transporte.FreteContract DefinirFreteCarga(string identificadorOrcamento, GalraRo.Venda.Contratos.Orcamento.Transporte.FreteContract frete);

        /// <summary>
        /// Utilizado para definir o indicador.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="indicador">Dados do indicador</param>
        /// <returns>Retorna um <see cref="IndicadorOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IndicadorOrcamentoContract DefinirIndicador(string identificadorOrcamento, IndicadorOrcamentoContract indicador);

        /// <summary>
        /// Salva o Pedido de Compra.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador da tela.</param>
        /// <param name="pedidoCompra">Pedido de Compra a ser salvo.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void DefinirPedidoCompraOrcamento(string identificadorOrcamento, string pedidoCompra);

        /// <summary>
        /// Utilizado para definir percentual desconto
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="percentualDesconto">Percentual desconto</param>
        /// <returns>Retorna um <see cref="ParcelasItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ParcelasItensTotaisOrcamentoContract DefinirPercentualDesconto(string identificadorOrcamento, double? percentualDesconto);

        /// <summary>
        /// Utilizado para definir o percentual do desconto.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="percentualDescontoAcumulado">Percentual desconto acumulado</param>
        /// <returns>Retorna um <see cref="ParcelasItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ParcelasItensTotaisOrcamentoContract DefinirPercentualDescontoAcumulado(string identificadorOrcamento, double? percentualDescontoAcumulado);

        /// <summary>
        /// Utilizado para definir o percentual seguro da entrega.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="percentualSeguroEntrega">Percentual Seguro Entrega</param>
        /// <returns>Retorna um <see cref="ParcelasItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ParcelasItensTotaisOrcamentoContract DefinirPercentualSeguroEntrega(string identificadorOrcamento, double percentualSeguroEntrega);

        /// <summary>
        /// Utilizado para definir o preco do produto.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="precoProduto">Preco produto</param>
        /// <param name="percentualBonificacao">Percentual Bonificacao</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirPrecoProdutoItemOrcamento(string identificadorOrcamento, int identificador, double? precoProduto, double? percentualBonificacao);

        /// <summary>
        /// Utilizado para definir o preco da tinta no texto estruturado.
        /// </summary>
        /// <param name="definirPrecoTinta">Dados do produto texto estruturado.</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirPrecoTintaItemOrcamento(GalraRo.Venda.Contratos.Orcamento.Produto.DefinirPrecoTintaContract definirPrecoTinta);

        /// <summary>
        /// Utilizado para definir a quantidade.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="quantidade">Quantidade</param>
        /// <param name="quantidadeSolicitada">Quantidade Solicitada</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirQuantidadeItemOrcamento(string identificadorOrcamento, int identificador, double? quantidade, double? quantidadeSolicitada);

        /// <summary>
        /// Define o centro de custo para o item de um orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="identificador">Identificador do item.</param>
        /// <param name="idCentroCusto">Id do centro de custo.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirIdCentroCustoItemOrcamento(string identificadorOrcamento, int identificador, int? idCentroCusto);

        /// <summary>
        /// Utilizado para definir o tipo de entrega.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="tipoEntrega">Tipo Entrega</param>
        /// <returns>Retorna um <see cref="TipoEntregaOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.Transporte.TipoEntregaOrcamentoContract DefinirTipoEntregaCargaItemOrcamento(string identificadorOrcamento, TipoEntregaOrcamentoContract tipoEntrega);

        /// <summary>
        /// Utilizado para definir o tipo de entrega.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="codigoTipoEntrega">Codigo Tipo Entrega</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirTipoEntregaItemOrcamento(string identificadorOrcamento, int identificador, string codigoTipoEntrega);

        /// <summary>
        /// Utilizado para definir o tipo de faturamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="tipoFaturamento">Tipo Faturamento</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirTipoFaturamentoItemOrcamento(string identificadorOrcamento, int identificador, TiposFaturamentoItemOrcamento? tipoFaturamento);

        /// <summary>
        /// Utilizado para definir a transportadora.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="transportadora">Dados da transportadora.</param>
        /// <returns>Retorna um <see cref="DefinirTransportadoraContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.Transporte.DefinirTransportadoraContract DefinirTransportadora(string identificadorOrcamento, GalraRo.Venda.Contratos.Orcamento.Transporte.TransportadoraOrcamentoContract transportadora);

        /// <summary>
        /// Utilizado para definir o turno da entrega do item do pedido.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="turnoEntrega">Turno entrega</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirTurnoEntregaItemOrcamento(string identificadorOrcamento, int identificador, GalraRo.Comum.TurnosEntrega? turnoEntrega);

        /// <summary>
        /// Utilizado para definir o valor do acrescimo financeiro.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="valorAcrescimoFinanceiro">Valor Acrescimo Financeiro</param>
        /// <returns>Retorna um <see cref="ParcelasItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ParcelasItensTotaisOrcamentoContract DefinirValorAcrescimoFinanceiro(string identificadorOrcamento, double valorAcrescimoFinanceiro);

        /// <summary>
        /// Metodo para definir o valor do desconto direto no orcamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orcamento.</param>
        /// <param name="valorDesconto">Valor de desconto.</param>
        /// <returns>Retorna objeto <see cref="ParcelasItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ParcelasItensTotaisOrcamentoContract DefinirValorDesconto(string identificadorOrcamento, double? valorDesconto);

        /// <summary>
        /// Utilizado para definir o desconto acumulado
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="valorDescontoAcumulado">Valor desconto acumulado</param>
        /// <returns>Retorna um <see cref="ParcelasItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ParcelasItensTotaisOrcamentoContract DefinirValorDescontoAcumulado(string identificadorOrcamento, double? valorDescontoAcumulado);

        /// <summary>
        /// Utilizado para definir o valor do frete.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="valorFrete">valor frete</param>
        /// <returns>Retorna um <see cref="ParcelasItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ParcelasItensTotaisOrcamentoContract DefinirValorFrete(string identificadorOrcamento, double valorFrete);

        /// <summary>
        /// Utilizado para definir o valor do IPI
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="valor">Valor</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirValorIPIItemOrcamento(string identificadorOrcamento, int identificador, double valor);

        /// <summary>
        /// Metodo para definir o valor do seguro de entrega no orcamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orcamento.</param>
        /// <param name="valorSeguroEntrega">Valor do seguro.</param>
        /// <returns>Retorna objeto <see cref="ParcelasItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ParcelasItensTotaisOrcamentoContract DefinirValorSeguroEntrega(string identificadorOrcamento, double? valorSeguroEntrega);

        /// <summary>
        /// Utilizado para definir a venda sob evenda do item do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="identificador">Identificador item</param>
        /// <param name="vendaSobEncomenda">venda Sob encomenda</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirVendaSobEncomendaItemOrcamento(string identificadorOrcamento, int identificador, bool vendaSobEncomenda);

        /// <summary>
        /// Utilizado para duplicar um orcamento com base no numero informado.
        /// </summary>
        /// <param name="numero">Numero do Orcamento</param>
        /// <param name="codigoVendedor">Codigo do Vendedor</param>
        /// <returns>Retorna objeto <see cref="DuplicarOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.DuplicarOrcamentoContract DuplicarOrcamento(int numero, string codigoVendedor);

        /// <summary>
        /// Responsável por editar um item.
        /// </summary>
        /// <param name="identificadorOrcamento">identificador do Orçamento.</param>
        /// <param name="identificadorItem">identificador do iten.</param>
        /// <param name="ambiente">Valor do do ambiente.</param>
        /// <returns>Retorna o Total do Orçamento atualizado.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract EditarAmbienteItem(string identificadorOrcamento, int identificadorItem, string ambiente);

        /// <summary>
        /// Responsável por editar um item.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do Orçamento.</param>
        /// <param name="item">Dados do item.</param>
        /// <returns>Retorna o item editado.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItemOrcamentoContract EditarItemOrcamento(string identificadorOrcamento, ItemOrcamentoContract item);

        /// <summary>
        /// Responsável por editar uma lista de itens.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do Orçamento.</param>
        /// <param name="itens">Lista de itens.</param>
        /// <returns>Retorna os itens editados.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ItemOrcamentoContract> EditarItensOrcamento(string identificadorOrcamento, IList<ItemOrcamentoContract> itens);

        /// <summary>
        /// Utilizado para obter um orçamento baseado no número do orçamento.
        /// </summary>
        /// <param name="numeroOrcamento">Número do orçamento.</param>
        /// <returns>Retorna a consulta do orçamento representado pelo <see cref="OrcamentoContract"/>.</returns>
        [OperationContract(Name = "EditarOrcamerntoPorNumero")]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoContract EditarOrcamento(int numeroOrcamento, string senhaVendedor);

        /// <summary>
        /// Utilizado para obter um orçamento baseado no identificador.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna a consulta do orçamento representado pelo <see cref="OrcamentoContract"/>.</returns>
        [OperationContract(Name = "EditarOrcamerntoPorIdentificador")]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoContract EditarOrcamento(string identificadorOrcamento, string senhaVendedor);

        /// <summary>
        /// Utilizado para excluir um item.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="item">Dados do item.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void ExcluirItemOrcamento(string identificadorOrcamento, ItemOrcamentoContract item);


        /// <summary>
        /// Responsável por alterar o tipo de entrega do item do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador.</param>
        /// <param name="itens">Itens selecionados.</param>
        /// <param name="tipoEntrega">Tipo de entrega.</param>
        /// <returns>Retorna o Total do Orçamento atualizado.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItensTotaisOrcamentoContract AlterarTipoEntregaItens(string identificadorOrcamento, IList<ItemOrcamentoContract> itens, string tipoEntrega);

        /// <summary>
        /// Responsável por excluir itens de um orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do Orçamento.</param>
        /// <param name="itens">Lista de itens.</param>
        /// <returns>Retorna items totais do orçamento.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItensTotaisOrcamentoContract ExcluirItensOrcamento(string identificadorOrcamento, IList<ItemOrcamentoContract> itens);

        /// <summary>
        /// Responsável por reordenar uma lista de itens.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do Orçamento.</param>
        /// <param name="itens">Lista de itens.</param>
        /// <returns>Retorna os itens editados.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ItemOrcamentoContract> ReordenarItensOrcamento(string identificadorOrcamento, IList<OrdemItemContract> itens);

        /// <summary>
        /// Utilizado para finalizar um orcamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orcamento.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void FinalizaOrcamento(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para gerar as parcelas.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orcamento.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void GerarParcelas(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para substituir a data marcada pela data prevista de entrega.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="dataMarcadaEntrega">Data marcada entrega</param>
        /// <returns>Retorna um <see cref="ItensTotaisOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract SubstituirDataMarcadaDataPrevisaoEntregaItens(string identificadorOrcamento, DateTime? dataMarcadaEntrega);


        /// <summary>
        /// Utilizado para iniciar um orçamento.
        /// </summary>
        /// <param name="oidFilial">Oid da filial</param>
        /// <param name="codigoVendedor">Código do vendedor</param>
        /// <param name="tipoOrcamento">Tipo de orçamento</param>
        /// <returns>Retorna um <see cref="OrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoContract IniciarOrcamento(int oidFilial, string codigoVendedor, TiposOrcamento tipoOrcamento);

        /// <summary>
        /// Utilizado para liberar pendências do orçamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="senhaLiberacaoPendencia">Senha liberação</param>
        /// <param name="motivoLiberacaoPendencia">Motivo liberação</param>
        /// <returns>Retorna um <see cref="LiberarPendenciasOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        LiberarPendenciasOrcamentoContract LiberarPendencias(string identificadorOrcamento, string senhaLiberacaoPendencia, string motivoLiberacaoPendencia);

        /// <summary>
        /// Salva o orçamento e as pendencias de aprovação selecionadas
        /// </summary>
        /// <param name="contract">Dados da tela</param>
        /// <returns>status da pendência e se existe pendencias não salvas</returns>        
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        LiberarPendenciasOrcamentoContract LiberarPendenciasSalvar(LiberarPendenciasSalvarOrcamentoContract contract);  

        /// <summary>
        /// Utilizado para listar os autorizados de um orçamento.
        /// </summary>
        /// <param name="filtros">Filtros para pesquisa dos autorizados.</param>
        /// <returns>Retorna a lista paginada do orçamento representado pela coleção de <see cref="AutorizadoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<AutorizadoContract> ListarAutorizados(FiltrosListarAutorizadosContract filtros);

        /// <summary>
        /// Utilizado para listar as classificações de endereço em um orçamento.
        /// </summary>
        /// <param name="numeroCpfCnpj">Número de CPF ou CNPJ do cliente</param>
        /// <param name="clienteNaoCadastrado">Especifica se o cliente é não cadastrado</param>
        /// <returns>Retorna uma lista de classificações de endereço.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ClassificacaoEnderecoContract> ListarClassificacoesEndereco(string numeroCpfCnpj = null, bool clienteNaoCadastrado = false);

        /// <summary>
        /// Utilizado para listar os emails do cliente de um orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna a lista paginada do orçamento representado pela coleção de emails do cliente.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<string> ListarEmailsCliente(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para listar os endereços de entrega do cliente de um orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna a lista paginada do orçamento representado pela coleção de endereços.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<EnderecoContract> ListarEnderecos(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para listar os fretes no orçamento.
        /// </summary>
        /// <param name="filtros">Filtros para pesquisa dos fretes.</param>
        /// <returns>Retorna a lista paginada do orçamento representado pela coleção de <see cref="FreteContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<FreteContract> ListarFretes(FiltrosListarFretesContract filtros);

        /// <summary>
        /// Utilizado para listar as inconsistências de um orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna uma lista de <see cref="InconsistenciaContract" />.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<InconsistenciaContract> ListarInconsistencias(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para listar os indicadores.
        /// </summary>
        /// <param name="filtros">Filtros para pesquisa dos indicadores.</param>
        /// <returns>Retorna a lista paginada do orçamento representado pela coleção de <see cref="IndicadorContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<IndicadorContract> ListarIndicadores(FiltrosIndicadorContract filtros);

        /// <summary>
        /// Utilizado para listar os orçamentos.
        /// </summary>
        /// <param name="filtros">Filtros para pesquisa dos orçamentos.</param>
        /// <returns>Retorna a lista paginada do orçamento representado pela coleção de <see cref="ListaOrcamentoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ListaOrcamentoContract ListarOrcamentos(FiltrosPesquisarOrcamentoContract filtros);

        /// <summary>
        /// Metodo para listar os pedidos em atraso
        /// </summary>
        /// <param name="filtros">Filtro para listar pedidos</param>
        /// <returns>Lista de pedidos</returns>        
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<PedidoEmAbertoContract> ListarPedidosEmAberto(ListarPedidosEmAbertoContract filtros);

        /// <summary>
        /// Utilizado para listar os lotes do produto.
        /// </summary>
        /// <param name="filtros">Filtros para pesquisa dos lotes.</param>
        /// <returns>Retorna a lista paginada do orçamento representado pela coleção de <see cref="ProdutoControleLoteContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ProdutoControleLoteContract> ListarProdutosControleLote(FiltrosListarProdutosControleLoteContract filtros);

        /// <summary>
        /// Utilizado para listar os profissionais.
        /// </summary>
        /// <param name="filtros">Filtros para pesquisa dos profissionais.</param>
        /// <returns>Retorna a lista paginada do orçamento representado pela coleção de <see cref="ProfissionalContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ProfissionalContract> ListarProfissionais(FiltrosListarProfissionaisContract filtros);

        /// <summary>
        /// Utilizado para listar os roterios de entrega no orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna as listas de roteiros de entrega <see cref="RoteiroEntregaContract" />.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<RoteiroEntregaContract> ListarRoteirosEntrega(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para listar as situações de orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna as listagem de situações do orçamento representado por <see cref="SituacaoOrcamentoContract" />.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<SituacaoOrcamentoContract> ListarSituacoesOrcamento(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para listar as situações de venda.
        /// </summary>
        /// <returns>Retorna as listagem de situações da venda representado por <see cref="SituacaoVendaContract" />.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<SituacaoVendaContract> ListarSituacoesVenda();

        /// <summary>
        /// Utilizado para listar os tipos de entregas.
        /// </summary>
        /// <returns>Retorna as listagem de tipos de entregas representado por <see cref="TipoEntregaContract" />.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<TipoEntregaContract> ListarTiposEntrega();

        /// <summary>
        /// Utilizado para listar os tipos de entrega do orçamento.
        /// </summary>
        /// <param name="filtros">Filtros para pesquisa dos tipo de entrega.</param>
        /// <returns>Retorna a lista paginada do orçamento representado pela coleção de <see cref="TipoEntregaOrcamentoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<TipoEntregaOrcamentoContract> ListarTiposEntregaOrcamento(FiltrosListarTiposEntregaContract filtros);

        /// <summary>
        /// Utilizado para listar os tipos de operação do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna as listagem de tipos de operação <see cref="TipoOperacaoContract" />.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<TipoOperacaoContract> ListarTiposOperacaoOrcamento(string identificadorOrcamento);

        /// <summary>
        /// Listar transportadoras
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<GalraRo.Venda.Contratos.Orcamento.Transporte.TransportadoraContract> ListarTransportadoras(string identificadorOrcamento);

        /// <summary>
        /// Método utilizado para listar transportadoras de redespacho. Caso o identificadorOrcamento estiver preenchido, irá filtrar apenas
        /// transportadoras que atendem o estado do orçamento.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<GalraRo.Venda.Contratos.Orcamento.Transporte.TransportadoraContract> ListarTransportadorasRedespacho(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para listar os vendedores no orçamento.
        /// </summary>
        /// <param name="filtros">Filtros para pesquisa dos vendedores.</param>
        /// <returns>Retorna a lista paginada do orçamento representado pela coleção de <see cref="VendedorContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<VendedorContract> ListarVendedores(FiltrosListarVendedoresContract filtros);

        /// <summary>
        /// Utilizado para obter a lista dos autorizados.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna autorizado contract.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        AutorizadoContract ObterAutorizado(string identificadorOrcamento);


        /// <summary>
        /// Método para obter os dados de faturamento para saídas com op de remessa ou retorno
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento que será consultado</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DadosFaturamentoOutrasSaidasContract ObterDadosFaturamentoOutrasSaidas(string identificadorOrcamento);



        /// <summary>
        /// Método para obter os dados de faturamento de transferência
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento que será consultado</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DadosDestinoTransferenciaContract ObterDadosDestinoTransferencia(string identificadorOrcamento);

        /// <summary>
        /// Obtém o DAV de um pedido.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna a identificação (numérica) do DAV</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ObterDAV(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para obter a Descrição Temporária.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="itemOrcamento">Item do orçamento.</param>
        /// <returns>Retorna uma String correspondente a Descrição Temporária.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ObterDescricaoTemporaria(string identificadorOrcamento, int itemOrcamento);

        /// <summary>
        /// Utilizado para obter a Encomenda dos Produtos.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="identificador">Identificador do item do orçamento.</param>
        /// <returns>Retorna uma coleção de Encomenda que corresponde a Valores de Ofertas de Produtos.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DadosEncomendaProdutoContract ObterEncomendaItemOrcamento(string identificadorOrcamento, int identificador);

        /// <summary>
        /// Utilizado para obter as informações de entrega.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna a entrega correspondente por <see cref="EntregaContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        EntregaContract ObterEntrega(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para obter a lista do historico dos orçamentos.
        /// </summary>
        /// <param name="pesquisa">Filtros para pesquisa</param>
        /// <returns>Retorna o historio do orçamento.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ItemHistoricoOrcamentoContract> ObterHistoricoOrcamento(PesquisaHistoricoOrcamentoContract pesquisa);

        /// <summary>
        /// Utilizado para obter o indicador.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="codigoIndicador">Codigo do indicador.</param>
        /// <returns>Retorna o indicador correspondente por <see cref="IndicadorOrcamentoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IndicadorOrcamentoContract ObterIndicador(string identificadorOrcamento, int? codigoIndicador);
        
        /// <summary>
        /// Utilizado para obter o indicador.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="codigoIndicador">Codigo do indicador.</param>
        /// <returns>Retorna o indicador correspondente por <see cref="IndicadorOrcamentoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IndicadorOrcamentoContract ObterValoresIndicador(string identificadorOrcamento, int? codigoIndicador);



        /// <summary>
        /// Utilizado para obter as informações para envio de e-mail do cliente.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna as informações necessárias para o envio do email do cliente <see cref="EnviarEmailContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        EnviarEmailContract ObterInformacoesEnvioEmailCliente(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para obter as informações para envio de e-mail do cliente pelo número do orçamento
        /// </summary>
        /// <param name="numeroPedido">Número do orçamento.</param>
        /// <returns>Retorna as informações necessárias para o envio do email do cliente <see cref="EnviarEmailContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        EnviarEmailContract ObterInformacoesEnvioEmailClientePorNumero(int numeroPedido);

        /// <summary>
        /// Utilizado para obter uma lista dos itens de um orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna a lista dos itens representado pela coleção de <see cref="ItemOrcamentoContract" />.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ItemOrcamentoContract> ObterItensOrcamento(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para obter uma lista dos itens de um orçamento.
        /// </summary>
        /// <param name="numeroOrcamento">Número do orçamento.</param>
        /// <returns>Retorna a lista dos itens representado pela coleção de <see cref="ItemOrcamentoContract" />.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ItemOrcamentoContract> ObterItensPendenteOrcamento(int numeroOrcamento);

        /// <summary>
        /// Utilizado para obter os lotes de produto.
        /// </summary>
        /// <param name="filtros">Filtros para pesquisa.</param>
        /// <returns>Retorna a lista de lotes representado por <see cref="LotesProdutoContract" />.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        LotesProdutoContract ObterLotesProduto(FiltrosListarLotesProdutoContract filtros);

        /// <summary>
        /// Retorna o markup do orçamento
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        MarkupContract ObterMarkup(string identificadorOrcamento, string senha);

        /// <summary>
        /// Retorna o markup do orçamento
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        MarkupContract ObterMarkupRest(int identificadorOrcamento, string senha);

        /// <summary>
        /// Utilizado para obter um orçamento baseado no seu identificador.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna a consulta do orçamento representado pelo <see cref="OrcamentoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoContract ObterOrcamento(string identificadorOrcamento);

        /// <summary>
        /// Metodo para retornar informações de um pedido ou dav
        /// </summary>
        /// <param name="numeroOrcamento">Numero do pedido ou dav</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoImpressaoContract ObterOrcamentoImpressao(int numeroOrcamento);

        /// <summary>
        /// Utilizado para obter um orçamento baseado no seu número.
        /// </summary>
        /// <param name="numeroOrcamento">Número do orçamento.</param>
        /// <param name="somenteLeitura">
        /// Se <c>false</c> os carregamentos do orçamento são carregados sem limitações, 
        /// caso contrário os carregamentos ocorrem de forma limitada para evitar problemas de memória causados por grandes volumes de dados carregados.
        /// </param>
        /// <returns>Retorna a consulta do orçamento representado pelo <see cref="OrcamentoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoContract ObterOrcamentoPorNumero(int numeroOrcamento, bool somenteLeitura = true);

        /// <summary>
        /// Utilizado para obter um orçamento baseado no seu número.
        /// </summary>
        /// <param name="numeroOrcamento">Número do orçamento.</param>
        /// <param name="somenteLeitura">
        /// Se <c>false</c> os carregamentos do orçamento são carregados sem limitações, 
        /// caso contrário os carregamentos ocorrem de forma limitada para evitar problemas de memória causados por grandes volumes de dados carregados.
        /// </param>
        /// <returns>Retorna a consulta do orçamento representado pelo <see cref="OrcamentoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoContract ObterOrcamentoPorNumeroComInconsistencias(int numeroOrcamento, bool somenteLeitura = true, string senhavendedor = "", string filtroIconsistencias = "");

        /// <summary>
        /// Retorna o Pedido de Compra do Cliente, se exisitir.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador da tela.</param>
        /// <returns>Pedido de Compra</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ObterPedidoCompraCliente(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para obter o resumo de um orçamento baseado no seu identificador.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna a consulta do resumo do orçamento representado pelo <see cref="ResumoOrcamentoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ResumoOrcamentoContract ObterResumoOrcamento(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para obter o total do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna o total do orcamento por <see cref="TotaisOrcamentoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        TotaisOrcamentoContract ObterTotaisOrcamento(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para obter a transportadora.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        TransportadoraOrcamentoContract ObterTransportadora(string identificadorOrcamento);

        /// <summary>
        /// Retorna registros aguardando roteirização
        /// </summary>
        /// <param name="numeroPagina">Página</param>
        /// <param name="tamanhoPagina">Linhas</param>
        /// <param name="oidIntegracao">Identificador da integração</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<CargasAguardandoRoteirizacaoContract> ObterCargasAguardandoRoteirizacao(int? numeroPagina, int? tamanhoPagina, int? oidIntegracao, DateTime? dataInicial, DateTime? dataFinal);

        /// <summary>
        /// Responsável por remover o autorizado de um orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void RemoverAutorizado(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para remover o cliente.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <returns>Retorna um <see cref="AtualizaClienteOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        AtualizaClienteOrcamentoContract RemoverCliente(string identificadorOrcamento);

        /// <summary>
        /// Responsável por remover a forma de pagamento selecionada.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna todos os <see cref="FormaPagamentoContract" />, bem como parcelas e totais para que seja possível realizar a mudança em tela, o mais correto é você realizar a consulta assim que efetuar esta alteração para que fique a informação atualizada.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        TotaisOrcamentoContract RemoverFormaPagamento(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para remover o indicador do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void RemoverIndicador(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para remover o plano de pagamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <returns>Retorna um <see cref="RemoverPlanoPagamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        RemoverPlanoPagamentoContract RemoverPlanoPagamento(string identificadorOrcamento);

        /// <summary>
        /// Utilizado para remover os profissionais.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="profissionais">Lista de profissionais</param>
        /// <returns>Retorna o item de objeto <see cref="RemoverProfissionaisContract" />, representando todos os pagamentos para que seja possível apresentar na tela a quitação da forma de pagamento.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        RemoverProfissionaisContract RemoverProfissionais(string identificadorOrcamento, IList<ProfissionalContract> profissionais);

        /// <summary>
        /// Utilizado para remover os vendedores.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="vendedores">Vendedores.</param>
        /// <returns>Retorna todos os <see cref="PagamentoContract" />, bem como parcelas e totais para que seja possível realizar a mudança em tela, o mais correto é você realizar a consulta assim que efetuar esta alteração para que fique a informação atualizada.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Venda.Contratos.Orcamento.Vendedor.RemoverVendedoresContract RemoverVendedores(string identificadorOrcamento, IList<VendedorContract> vendedores, string senhaVendedor);

        /// <summary>
        /// Utilizado para reservar um lote.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento.</param>
        /// <param name="lote">Dados de lote.</param>
        /// <returns>Retorna um <see cref="LotesProdutoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        LotesProdutoContract ReservarLote(string identificadorOrcamento, LoteProdutoContract lote);

        /// <summary>
        /// Usado para liberar um orçamento que esteja travado.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador Orçamento</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void Sair(string identificadorOrcamento);

        /// <summary>
        /// Responsável por salvar o cliente.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="clienteContract">Contrato de cliente.</param>
        /// <returns>Retorna o clienteContract salvo.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ClienteContract SalvarCliente(string identificadorOrcamento, ClienteContract clienteContract);

        /// <summary>
        /// Responsável por salvar o cliente não cadastrado.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="clienteContract">Contrato de cliente.</param>
        /// <returns>Retorna o clienteContract salvo.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ClienteContract SalvarClienteNaoCadastrado(string identificadorOrcamento, ClienteContract clienteContract);


        /// <summary>
        /// Método para salvar os dados de faturamento de saídas com op de remessa ou retorno
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento que será salvo os dados</param>
        /// <param name="dadosFaturamento">Dados que estão sendo salvos</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DadosFaturamentoOutrasSaidasContract SalvarDadosFaturamentoOutrasSaidas(string identificadorOrcamento, DadosFaturamentoOutrasSaidasContract dadosFaturamento);


        /// <summary>
        /// Método para salvar os dados de destino da transferência
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento que será salvo os dados</param>
        /// <param name="dadosDestinoTransferencia">Dados que estão sendo salvos</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DadosDestinoTransferenciaContract SalvarDadosFaturamentoTransferencia(string identificadorOrcamento, DadosDestinoTransferenciaContract dadosDestinoTransferencia);

        /// <summary>
        /// Responsável por salvar o endereco.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="enderecos">Contrato dos endereços.</param>
        /// <returns>Retorna o cliente e o transporte contract.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        SalvarEnderecoOrcamentoContract SalvarEndereco(string identificadorOrcamento, IList<EnderecoContract> enderecos);

        /// <summary>
        /// O metodo SalvarOrcamento foi implementado para salvar a tela de desconto.
        /// </summary>
        /// <param name="orcamentoContract">orcamentoContract contem as informações do orcamento</param>
        /// <returns>Retorna as informações completas do orcamento OrcamentoContract.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoContract SalvarOrcamento(OrcamentoContract orcamentoContract);

        /// <summary>
        /// Responsável por salvar os profissionais.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="profissionais">Lista de profissionais.</param>
        /// <returns>Retorna um <see cref="SalvarProfissionaisContract" />.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        SalvarProfissionaisContract SalvarProfissionais(string identificadorOrcamento, IList<ProfissionalContract> profissionais);

        /// <summary>
        /// Responsável por simular o preço do produto ou o percentual do desconto.
        /// </summary>
        /// <param name="simularDesconto">Contrato para simular desconto.</param>
        /// <returns>Retorna um contrato <see cref="SimularDescontoItemOrcamentoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        SimularDescontoItemOrcamentoContract SimularDescontoItemOrcamento(SimularDescontoItemOrcamentoContract simularDesconto);

        /// <summary>
        /// Utilizado para validar o orçamento.
        /// </summary>
        /// <param name="numeroOrcamento">Número do orçamento.</param>
        /// <param name="senhaVendedor">Senha do vendedor.</param>
        /// <returns>Retorna um <see cref="ValidarOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ValidarOrcamentoContract Validar(int numeroOrcamento, string senhaVendedor);


        /// <summary>
        /// Utilizado para validar o orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna um <see cref="ValidarOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ValidarOrcamentoContract ValidarOrcamento(string identificadorOrcamento);

        /// <summary>
        /// Obtém o calendário de capacidade de carga
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="data">Data que será exibida a grid</param>
        /// <param name="dataPrevista">Data prevista para iniciar o percentual de colaboração</param>
        /// <param name="filial">Filial que será consultada a capacidade de carga</param>
        /// <param name="roteiro">Roteiro escolhido para exibição</param>
        /// <returns>Retorna List de CalendarioDataCoresContract</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        List<CalendarioDataCoresContract> CalendarioCapacidadeCarga(string identificadorOrcamento, string data, string dataPrevista, string filial, string roteiro);
        
        /// <summary>
        /// Utilizado para validar o orçamento.
        /// </summary>
        /// <param name="orcamento">Dados do orçamento.</param>
        /// <returns>Retorna um <see cref="ValidarOrcamentoContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ValidarOrcamentoContract ValidarSemPerguntas(OrcamentoContract orcamento);

        /// <summary>
        /// Responsável por verificar se o vendedor está permitindo alterar o vendedor relacionado ao cliente.
        /// </summary>
        /// <param name="codigoVendedor">Código do vendedor.</param>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <returns>Retorna booleano informando se o vendedor permitiu a alteraçao.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool VendedorPermitidoAlterarVendedorRelacionadoCliente(string codigoVendedor, string identificadorOrcamento);

        /// <summary>
        /// Utilizado para validar Obter Cliente Não Cadastrado.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento.</param>
        /// <param name="cpfCnpj">CPF/CNPJ</param>
        /// <returns>Retorna um <see cref="ClienteContract" /></returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ClienteContract ValidarObterClienteNaoCadastrado (string identificadorOrcamento, string cpfCnpj);

        /// <summary>
        /// Responsável por salvar o indicador.
        /// </summary>
        /// <param name="indicadorContract">Contrato de indicador.</param>
        /// <returns>Retorna o indicadorContract salvo.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ClienteContract SalvarIndicador(ClienteContract indicadorContract);

        /// <summary>
        /// O Metodo AdicionarPendencia foi implementado para definir uma pendencia de pedido 
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador deste orçamento.</param>
        /// <param name="tipoPermissao">Tipo de pendência.</param>
        /// <param name="mensagemPermissao">Mensagem na permissão da pendência.</param>
        /// <param name="modulo">Modulo em que a pendçencia será exibida.</param>
        /// <param name="mensagem">Mensagem de pendencia.</param>
        /// <param name="cor">Cor do fundo da pendência</param>
        /// <param name="motivoObrigatorio">Indica se na liberação será obrigatório especificar um motivo</param>
        /// <returns>Retorna true caso a pendência seja adicionada. False caso nao tenha sido adicionada ou já exista.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]        
        bool AdicionarPendencia(string identificadorOrcamento, string tipoPermissao, string mensagemPermissao, string modulo, string mensagem, int cor, bool motivoObrigatorio);
        
        /// <summary>
        /// O Metodo RemoverPendencia foi implementado para Remover uma pendencia de pedido 
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador deste orçamento.</param>
        /// <param name="tipoPermissao">Modulo que a pendência sera removida.</param>
        /// <returns>Retorna true caso a pendência seja removida. False caso nao tenha sido removida ou não exista.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool RemoverPendencia(string identificadorOrcamento, string tipoPermissao);

        /// <summary>
        /// Retorna as montagens de cargas já excluidas
        /// </summary>
        /// <param name="filtros">Filtros unicamente para obter os movimentos de exclusão de montagem de carga.</param>
        /// <returns>Retorna as montagens de carga excluidas</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<MontagemDeCargaExcluidaContract> ObterMontagemDeCargaExcluidas(FiltrosDocumentoSaidaContract filtros);


        /// <summary>
        /// Conferir itens x carga
        /// </summary>
        /// <param name="conferirItem">Parametro conferir itens x carga</param>
        /// <param name="numeroCargaCorante">Número da carga que deve ser conferida, quando não informa este dado então não foi feita a conferencia itens x carga</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ConferirItemCarga(ConferirItemContract conferirItem, int? numeroCargaCorante=null);

        /// <summary>
        /// Responsável por conferir os itens de um pedido pelo número do pedido e pelo produto
        /// </summary>
        /// <param name="conferirItem">Parametro conferir itens x carga</param>
        /// <returns>Retorna o número da carga que o item está</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        List<int>ConferirItemCargaPorPedidoEProduto(ConferirItemPorPedidoEProdutoContract conferirItem);

        /// <summary>
        /// Responsável por Criar o pedido de venda.
        /// </summary>
        /// <param name="orc">Parametro que sera utilizado para criar a Venda.</param>
        /// <returns>Retorna os dados do Pedido..</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Pedido CriarPedidoVenda(CriarOrcamentoContract orc);

        /// <summary>
        /// Retirar item entregue de uma carga
        /// </summary>
        /// <param name="retirarItem">Parametro retirar item de carga</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool RetirarItemCarga(RetirarItemContract retirarItem);
        
        /// <summary>
        /// Replica datas 
        /// </summary>
        /// <param name="atualizarEntrega">Parametro que sera utilizado para replica datas.</param>
        /// <param name="alterarDataPrevista">Parametro que sera utilizado para replica data prevista .</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ReplicarDatas(AtualizarEntregaContract atualizarEntrega, bool alterarDataPrevista);

        /// <summary>
        /// Responsável por aprovar ou reprovar o pedido em crediario.
        /// </summary>
        /// <param name="numeroPedido">Número do orçamento.</param>
        /// <param name="aprovacao">Contrato de aprovação</param>
        /// <returns>Retorna a situação de aprovação <see cref="SituacaoAprovacaoCreditoContract"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        SituacaoAprovacaoCreditoContract AprovarCrediario(int numeroPedido, AprovacaoCreditoContract aprovacao);

        /// <summary>
        /// Metodo que retorna os dados de desconto adicional do pedido 
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DescontosAdicionaisContract ObterDescontosAdicionais(string identificadorOrcamento);

        

        /// <summary>
        /// O Metodo AplicarDescontosAdicionais foi implementado para Aplicar desconto nos itens do orcamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador deste orçamento.</param>
        /// <param name="descontos">Descontos adicionais</param>
        /// <returns>Retorna os valores do orçamento</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ParcelasItensTotaisOrcamentoContract AplicarDescontosAdicionais(string identificadorOrcamento, DescontosAdicionaisContract descontos);

        /// <summary>
        /// Metodo para definir percentual de bonificacao de um item
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="identificador">Identificador do item do pedido</param>
        /// <param name="percentualBonificacao">Percentual de desconto que será aplicado</param>
        /// <returns>Retorna os dados do item</returns>  
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItensTotaisOrcamentoContract DefinirPercentualBonificacaoItemOrcamento(string identificadorOrcamento, int identificador, double? percentualBonificacao);

        /// <summary>
        /// Método para liberar o orcamento travado
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>    
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void LiberarOrcamentoAoSair(string identificadorOrcamento);

        /// <summary>
        /// Relacioanr pre vendas
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="idsPreVendas">IDs pré vendas</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool DefinirPreVendas(string identificadorOrcamento, int[] idsPreVendas);

        /// <summary>
        /// Obtém o pedido para troca de filial.
        /// </summary>
        /// <param name="numeroPedido">Número do pedido.</param>
        /// <returns>Retorna os dados do pedido para troca de filial.</returns> 
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoTrocarFilialContract ObterPedidoParaTrocaFilial(int numeroPedido);


        /// <summary>
        /// Responsável por calcular o frete do item no produto markup enviado.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento do produto markup</param>
        /// <param name="senhaVendedor">Senha do vendedor</param>
        /// <param name="valorCustoFrete">Valor de custo do frete</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<CustoFreteProdutoMarkupContract> CalcularCustoFreteMarkupReal(int identificadorOrcamento, string senhaVendedor, double valorCustoFrete);

        /// <summary>
        /// Retorna lista de Centro Custo
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="nomeCentroCusto">nome do centro custo</param>
        /// <returns>Retorna lista dos itens</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ClienteCentroCustoContract> ListarClienteCentroCusto(string identificadorOrcamento, string nomeCentroCusto);

        /// <summary>
        /// Metodo para definir pedido de compra em um item
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="identificador">Identificador do item do pedido</param>
        /// <param name="pedidoCompra">Pedido de compra do item</param>
        /// <returns>Retorna os dados do item</returns> 
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItensTotaisOrcamentoContract DefinirPedidoCompraItemOrcamento(string identificadorOrcamento, int identificador, string pedidoCompra);

        /// <summary>
        /// Sets the intended markup for one item, addressed by the string identifier of the open
        /// quote plus the item's identifier, like the other per-item setters. The markup is
        /// nullable, so callers can send no value. The return type is the same items-and-totals
        /// contract the sibling item setters use, so the screen can refresh from it. Declaring
        /// GenericFaultException as the fault contract lets WCF clients receive failures as a typed
        /// fault rather than an undeclared one.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItensTotaisOrcamentoContract DefinirMarkUpProdutoItemOrcamento(string identificadorOrcamento, int identificador, double? markUpPretendido);

        /// <summary>
        /// Utilizado para gerar o pdf do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="usuario">Informações do usuário</param>
        /// <returns>Retorna o byte[]</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        byte[] GerarPdfOrcamento(int identificadorOrcamento, string urlTemplate, UserCredential usuario);

        /// <summary>
        /// Utilizado para gerar o documento em word do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="urlTemplate">Caminho pra pegar o template do documento word</param>
        /// <param name="usuario">Informações do usuário</param>
        /// <returns>Retorna o byte[]</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        byte[] GerarWordOrcamento(int identificadorOrcamento, string urlTemplate, UserCredential usuario);
        
        /// <summary>
        /// Responsável por obter a lista de filiais autorizadas a exibir a quantidade de estoque disponivel na grid de orçamento.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<string> ListarFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento();

        /// <summary>
        /// Retorna o código da filial do orçamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <returns>Retorna o código da filial do orçamento</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ObterCodigoFilialOrcamento(string identificadorOrcamento);

        /// <summary>
        /// Obter lista de filiais para troca de filial de pedido.
        /// </summary>
        /// <param name="CodigoFilialIgnorar">Utilizado para ignorar essa filial na hora de popular a lista.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<FilialContract> ObterListaFiliais(string CodigoFilialIgnorar, string filialPesquisa);

        /// <summary>
        /// Simula o preço do item do orcamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="identificador">Identificador do item</param>
        /// <returns>Retorna os valores da simulação</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        SimulacaoPrecoItemContract SimularPrecoItemOrcamento(string identificadorOrcamento, int identificador);


        /// <summary>
        /// Simula o preço do item do orcamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="identificador">Identificador do item</param>
        /// <param name="dadosSimulacao">Dados para calcular a simulação</param>
        /// <returns>Retorna os dados da simulação</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        SimulacaoPrecoItemContract CalcularSimularPrecoItemOrcamento(string identificadorOrcamento, int identificador, SimulacaoPrecoItemContract dadosSimulacao);


        /// <summary>
        /// Aplica o preço simulado no item do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="identificador">Identificador do item</param>
        /// <param name="dadosSimulacao">Dados da simulação</param>
        /// <returns>Retorna o novo preço</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItensTotaisOrcamentoContract AplicarSimularPrecoItemOrcamento(string identificadorOrcamento, int identificador, SimulacaoPrecoItemContract dadosSimulacao);

        /// <summary>
        /// Verificar um pedido para que seja apto para a sincronização do app.
        /// </summary>
        /// <param name="codigoVendedor">codigoVendedor</param>
        /// <param name="numeroPedido">numeroPedido</param>
        /// <returns>Retorna verdadeiro caso o orcamento esteja apto para checkout</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool VerificarOrcamentoAptoParaCheckoutMovel(string codigoVendedor, int numeroPedido);

        /// <summary>
        /// Buscar pedidos aptos para checkout na sincroninzação
        /// </summary>
        /// <param name="codigoVendedor">Vendedor</param>
        /// <param name="numeroPedido">pedido especifico</param>
        /// <param name="considerarSituacaoManutencaoBuscaPorNumeroPedido">Situação Manutenção Busca Por Numero Pedido</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<OrcamentoParaCheckoutContract> BuscarPedidosAptosParaCheckout(string codigoVendedor, int? numeroPedido = 0, bool considerarSituacaoManutencaoBuscaPorNumeroPedido = false);
        
        /// <summary>
        /// Confirmar recebimento do checkout 
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ConfirmarRecebimentoCheckoutMovel(ConfirmarRecebimentoCheckoutMovelContract dados);

        /// <summary>
        /// Obter lista de filiais para um item do orçamento.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<FilialContract> ObterListaFiliaisItem(string identificadorOrcamento, int identificador, string tipo, string filialPesquisa);

        /// <summary>
        /// Verifica se o vendedor do orçamento trabaha com comissão ou desconto
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ClienteTrabalhaComComissaoDesconto();

        /// <summary>
        /// Verifica se existe alguma pendencia do pedido que não foi aprovada, ou que teve o período de liberação expirado
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool VerificarSeEstaAptoLiberacaoPendencia(Entidades.Venda.Orcamento.Orcamento orcamento);


        /// <summary>
        /// Utilizado para definir o desconto de mercadoria
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador orçamento</param>
        /// <param name="valor">Valor</param>
        /// <param name="tipo">Tipo (percentual=p ou valor=v)</param>
        /// <returns>Retorna os totais do orçamento</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ParcelasItensTotaisOrcamentoContract DefinirDescontoSobreMercadorias(string identificadorOrcamento, double? valor, string tipo);



        /// <summary>
        /// Método para desativar o regime especial de um item
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="identificador">Identificador do item</param>
        /// <param name="desativaRegimeEspecial">Informa se irá ativar ou desativar o regime especial do item </param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItensTotaisOrcamentoContract DefinirDesativaRegimeEspecialItemOrcamento(string identificadorOrcamento, int identificador, bool desativaRegimeEspecial);


        /// <summary>
        /// Método para bloquear o regime especial do item.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="identificador">Identificador do item</param>
        /// <param name="bloquearRegimeEspecial">Informa se irá bloquear o regime especial</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItensTotaisOrcamentoContract DefinirBloquearRegimeEspecialItemOrcamento(string identificadorOrcamento, int identificador, bool bloquearRegimeEspecial);

        /// <summary>
        /// Updates a load and returns an int. Unlike GerarCargaIntegracao, this contract documents
        /// no meaning for the returned values. Callers should not assume the 1/0/-1/-2 codes of
        /// that method apply here.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        int AtualizarCarga(AtualizarCargaContract atualizarCargaContract);



        /// <summary>
        /// Updates load data coming from the routing side and reports the outcome only as a bool.
        /// Any further detail about a failure reaches the client only through the declared
        /// GenericFaultException fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool AtualizarDadosCargaRoteirizador(AtualizarDadosCargaRoteirizadorContract atualizarDadosCargaContract);


        /// <summary>
        /// Gravar dados de pedido
        /// </summary>
        /// <param name="contract">Objeto que contém infos do pedido</param>
        /// <returns>Retorna sucesso</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<bool> GravarPedidoEcommerce(PedidoEcommercePostContract contract);

        /// <summary>
        /// Atualizar dados pedido
        /// </summary>
        /// <param name="contract">Objeto que contém infos do pedido</param>
        /// <returns>Retorna sucesso</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<bool> AtualizarPedidoEcommerce(PedidoEcommercePutContract contract);

        /// <summary>
        /// Obter lista de pendentes.
        /// </summary>
        /// <param name="oidPlataforma">Identificador da plataforma.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<IList<PedidosNaoEncerradosContract>> ObterPedidosNaoEncerrados(int oidPlataforma);

        /// <summary>
        /// Obter lista de pendentes faturado não entregue
        /// </summary>
        /// <param name="oidPlataforma">Identificador da plataforma.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<IList<PedidoECommerceFaturadoNaoEntregueContract>> ObterPedidosECommerceFaturadoNaoEntregue(int oidPlataforma);

        /// <summary>
        /// Atualiza o número da remessa de um pedido.
        /// </summary>
        /// <param name="OrcamentoCarga">Parâmetro que contém os dados do número da remessa de um determinado pedido.</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        OrcamentoCargaIntegracaoContract GerarNumeroRemessa(OrcamentoCargaContract OrcamentoCarga);

        /// <summary>
        /// Responsável por verificar se a conta do cliente do orçamento está associada a um CContratos.Ficha_Credito_Tbl e este por sua vez
        /// está associado a um CContratos.Area_Venda_Tbl.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool VerificarClienteSemAreaVenda(string identificadorOrcamento, int codigoCliente);

        /// <summary>
        /// Checks by order number whether a quote may be duplicated. It takes the same kind of int
        /// number that DuplicarOrcamento receives, so a client can call it before attempting the
        /// duplication.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ValidarOrcamentoPodeSerDuplicado(int numeroPedido);


        /// <summary>
        /// Sends an order's items to checking and wraps the outcome in Result&lt;bool&gt;, like the
        /// online-store operations above. The parameter type is written fully qualified so that it
        /// binds to the contract in GalraRo.Venda.Contratos.Orcamento among the many imported
        /// contract namespaces.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<bool> EnviarItensConferencia(GalraRo.Venda.Contratos.Orcamento.EnviarItensConferenciaPedidoContract itenspedido);
     

        #endregion
    }
}
