/*
 * Builds a sales order (Pedido) from a CriarOrcamentoContract. CriarPedidoVenda checks the filial,
 * seller, operation type, optional payment plan and freight document. It then registers the client
 * through a new orcamento and fills the order header. Finally it calls CriarItemPedido,
 * CalcularDescontoRateadoPrecoNF and CriarParcelaPedidoVenda, in that order. The header's carência
 * and document ids are set before the items are built, because CriarItemPedido copies them onto
 * each item. The plan and carência resolved at the start are handed on to build the instalments.
 * The VERSAO_SISTEMA_UTILIZADA and RATEAR_VALOR_FRETE_PARCELAS_PEDIDO parameters switch plan
 * handling and freight splitting.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Venda.Contratos.Orcamento;
using Spring.Transaction.Interceptor;
using GalraRo.Comum;
using GalraRo.Financeiro;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Vendedor;
using GalraRo.Entidades.Produto;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;
using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
using TipoEntrega = GalraRo.Comum.TipoEntrega;
using GalraRo.Financeiro.Contratos.Parcelamento;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
       /// <summary>
       /// Returns null when Orcamento.Criar yields nothing. Any lookup or validation failure throws
       /// ServiceLayerException before the order object is created.
       /// </summary>
       public Pedido CriarPedidoVenda(CriarOrcamentoContract orc)
       {
           //Vamos inicialmente verificar a configuração do sistema utilizado
           int versaoSistema = Parametro.Obter("VERSAO_SISTEMA_UTILIZADA").ToInt32();
           // Each lookup is checked for null and for an id that differs from the requested one, so
           // a repository returning a different record still fails.
           var filial = FilialOrcamento.Repository.ObterFilial(orc.OidFilial);
           if (filial == null || filial.Oid != orc.OidFilial)
               throw new ServiceLayerException("Não foi possível obter a filial [" + orc.OidFilial + "]");

           var vendedor = Entidades.Vendedor.Vendedor.Repository.Get(orc.CodigoVendedor);
           if (vendedor == null || vendedor.Codigo != orc.CodigoVendedor)
               throw new ServiceLayerException("Não foi possível obter o vendedor [" + orc.CodigoVendedor + "]");


           // Reading OidTpo.Value throws if the contract has no operation type, so the TpO is
           // required.
           var tipoOperacao = TipoOperacao.Repository.Get(orc.OidTpo.Value);
           if (tipoOperacao == null || tipoOperacao.Oid != orc.OidTpo)
               throw new ServiceLayerException("Não foi possível obter a TpO [" + orc.OidTpo + "]");


           // Only operation types for which GrupoVenda() is true may produce a sales order.
           if (!tipoOperacao.GrupoVenda())
               throw new ServiceLayerException("Tpo não é do grupo de venda [" + tipoOperacao.HierarquiaMascara + "]");


           /********* Plano de pagamento e Parcelamento  import início *****************/

           PlanoDePagamento planoDePagamento = null;
           // Plan and carência stay null unless the version is 38477 and a plan id above 7 is
           // given. In that case the header gets code 7 defaults and no instalments are built.
           CarenciaParcelaPlanoPagamento carencia = null;
           if (versaoSistema == 38477)
               if (orc.OidPlanoDePagamento > 7 && versaoSistema == 38477)
               {
                    // The plan is loaded with the second argument true, and its absence stops the
                    // order.
                    planoDePagamento = PlanoDePagamento.Repository.Obter(orc.OidPlanoDePagamento.Value, true);
                    if (planoDePagamento == null )
                        throw new ServiceLayerException("Não foi possível obter a plano de pagamento [" + orc.OidPlanoDePagamento + "]");

                   // The instalment option is matched by comparing its trimmed Nome with the
                   // requested count as text. For example, a count of 3 matches a Nome of "3 ".
                   ParcelaPlanoPagamento parcela = planoDePagamento.Parcelas.Where(x => x.Nome?.TrimEnd() == orc.QuantidadeParcelasPlano.ToString().TrimEnd()).FirstOrDefault();
                   if (parcela == null)
                       throw new ServiceLayerException("Não foi possível obter a parcela [" + orc.QuantidadeParcelasPlano + "] para o plano [" + planoDePagamento.Nome + "]");
                   

                   // The carência is chosen by exact number of days. DiasCarencia.Value throws if
                   // days were not sent.
                   carencia = parcela.Carencias.Where(x => x.Dias == orc.DiasCarencia.Value).FirstOrDefault();
                   if (carencia == null)
                       throw new ServiceLayerException("Não foi possível obter os dias de carência [" + orc.DiasCarencia + "] para o plano [" + planoDePagamento.Nome + "]");
               
               }
           /********* Plano de pagamento e Parcelamento  import fim *****************/



            if (Parametro.Obter("RATEAR_VALOR_FRETE_PARCELAS_PEDIDO", orc.OidFilial) != "S" && orc.ValorFrete.HasValue && orc.ValorFrete.Value > 0 && orc.OidTipoDocumentoFrete.HasValue && orc.OidTipoDocumentoFrete > 7)
            {
                // The freight document id is validated only when freight is not spread over
                // instalments, freight is positive and the id is above 7. It is first looked up as
                // a TipoDeDocumento.
                var tipoDocumento = TipoDeDocumento.Repository.Get((int)orc.OidTipoDocumentoFrete.Value);
                if (tipoDocumento == null)
                {
                    // If no document type exists, the same id is looked up as a Pessoa. An error
                    // is raised only when a record is found with a different code, so an id found
                    // in neither table passes.
                    var pessoa = Pessoa.Repository.Obter((int)orc.OidTipoDocumentoFrete.Value, false);
                    if (pessoa != null && pessoa.Codigo != (int)orc.OidTipoDocumentoFrete.Value)
                        throw new ServiceLayerException("Tipo de documento frete não informado ou inválido");
                }
                else if (tipoDocumento != null && tipoDocumento.Codigo != (int)orc.OidTipoDocumentoFrete.Value)
                    throw new ServiceLayerException("Tipo de documento frete não informado ou inválido");
            }

            // The flag is raised only for the span of orcamento creation and client registration,
            // and lowered right after.
            _SilenciarWarning = true;

            // The orcamento is created with a zero final argument and is used here to register the
            // client and supply its address code.
            var orcamento = Orcamento.Criar(orc.OidFilial, orc.CodigoVendedor, TiposOrcamento.Venda, 0);

            if (orcamento == null)
                return null;

            // The second call for codes up to 7 re-registers the client so the data read back
            // reflects what the first call stored, as the comment below explains.
            CadastrarAtualizarCliente(orc.Cliente, orcamento);
            

            // Caso o cliente ainda não esteja cadastrado, a procedure de alteração não consegue atualizar no NH, portanto ela cadastra no updateortb e relacionamento clientes, mas não atualiza aqui.
            // Para melhorar a perfomance, vamos verificar se o codigo informado altera alguma nessas tabelas, caso positivo, recadastramos pegando do NH.
            if (orc.Cliente.Codigo <= 7)
                CadastrarAtualizarCliente(orc.Cliente, orcamento);

            _SilenciarWarning = false;

            // Confirms the client now exists under the contract's code. The value itself is only
            // used for this check.
            var cliente = Entidades.Cliente.Cliente.Repository.Get(orc.Cliente.Codigo);
            if (cliente == null || cliente.Codigo != orc.Cliente.Codigo)
                throw new ServiceLayerException("Não foi possível obter o cliente [" + orc?.Cliente?.Codigo + "-" + orc?.Cliente?.CpfCnpj + "-" + orc?.Cliente?.Nome + "]");
           

            Pedido obj = new Pedido();

            // Situation defaults to AguardandoFaturamento. DataCriacao.Value throws if no creation
            // date was sent.
            obj.Situacao = orc.Situacao.HasValue ? orc.Situacao.Value : SituacaoVenda.AguardandoFaturamento;
            obj.DataCriacao = orc.DataCriacao.Value;
            // Filial, seller and TpO are the instances validated above, not fresh lookups.
            obj.Filial = filial;
            obj.Vendedor = vendedor;
            obj.TipoOperacao = tipoOperacao;
            obj.Referencia = orc.IdPedidoOrigem;
            obj.OidReferencia = orc.OrigemPedido;


            // Fills the client name, tax and address fields, either from the registry or as final
            // consumer.
            DefinirClienteOrcamento(obj, orc);

/********* Plano de pagamento e Parcelamento  import início *****************/
            obj.OidCarenciaParcela = carencia != null ? carencia.Oid : 7;
            // Without a plan, the payment form and plan document fall back to 7. The entry
            // document is always 7 and the payment condition always 0.
            obj.OidFormaDePagar = planoDePagamento != null ? planoDePagamento.OidFormaDePagar : 7;
            obj.OidDocumentoEntrada = 7;
            obj.OidCondicaoPagamento = 0;
            obj.OidDocumentoPlano = planoDePagamento != null ? planoDePagamento.OidTipoDeDocumento : 7;
            /********* Plano de pagamento e Parcelamento  import fim *****************/
            obj.ValorDesconto = orc.ValorDesconto.GetValueOrDefault();
            // Missing discount values become 0.
            obj.PercentualDesconto = orc.PercentualDesconto.GetValueOrDefault();

            // Tratar transportadora caso tenha sido informado
            obj.CodigoTransportadora = orc.Transportadora?.CodigoTransportadora ?? string.Empty;
            // Without a carrier block, carrier codes become empty strings and TipoFrete becomes
            // "0".
            obj.CodigoTransportadoraRedespacho = orc.Transportadora?.CodigoTransportadoraRedespacho ?? string.Empty;
            obj.TipoFrete = orc.Transportadora?.TipoFrete ?? "0";
            // Freight is stored as decimal, 0 when absent.
            obj.ValorFrete = orc.ValorFrete.HasValue ? (decimal)orc.ValorFrete.Value : 0;


            // A missing order total becomes 0. PrevisaoEntrega.Value throws when no delivery
            // forecast was sent, and the items copy this date.
            obj.Valor = orc.TotalPedido.GetValueOrDefault();
            obj.PrevisaoEntrega = orc.PrevisaoEntrega.Value;
            // Billing and delivery both use the address code of the client attached to the
            // orcamento. Invoicing address is left null.
            obj.OidEnderecoCobranca = orcamento.Cliente.CodigoEndereco;
            obj.OidEnderecoEntrega = orcamento.Cliente.CodigoEndereco;
            obj.OidEnderecoFaturamento = null;
            // The application id comes from the WEBSERVICE_OIDAPLICATIVO parameter converted to
            // int.
            obj.OidAplicativo = GalraRo.Core.StringExtensions.ToInt32(Parametro.Obter("WEBSERVICE_OIDAPLICATIVO"));


            // No marketplace gives 0.
            obj.OidMarketPlace = orc.MarketPlace.HasValue ? orc.MarketPlace.Value : 0;

            obj.IndicadorPresenca = orc.IndicadorPresenca;
            obj.CodigoDepositoOrigem = orc.CodigoDepositoOrigem;


            // Items must come after the header payment fields, since items copy
            // OidCarenciaParcela, OidDocumentoEntrada and OidDocumentoPlano from the order. The
            // discount spread runs once every item exists.
            CriarItemPedido(obj, orc.Produtos);
            CalcularDescontoRateadoPrecoNF(obj);

           /********* Plano de pagamento e Parcelamento  import início *****************/
            CriarParcelaPedidoVenda(obj, planoDePagamento, carencia, orc);

/********* Plano de pagamento e Parcelamento  import fim *****************/

            return obj;
        }
        

        /// <summary>
        /// Runs under a Spring-managed transaction at ReadUncommitted isolation.
        /// </summary>
        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        public void CriarItemPedido(Pedido pedido, IList<GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento.CriarItemOrcamentoContract> produtos)
        {
            // An empty product list is rejected with the same message as a missing order.
            if (pedido == null || !produtos.Any())
                throw new ServiceLayerException("Não foi informado o pedido para criação dos itens do pedido");

            // Caches the last loaded carência so consecutive items with the same carência id
            // trigger one repository read.
            int versaoSistema = Parametro.Obter("VERSAO_SISTEMA_UTILIZADA").ToInt32();
            CarenciaParcelaPlanoPagamento carencia = null;

            // Appends to an existing item list instead of replacing it.
            if (pedido.Itens == null)
                pedido.Itens = new List<ItemPedido>();

            foreach (var produto in produtos)
            {
                // Quantity and price must both be strictly positive, and the first invalid product
                // stops the whole loop.
                if (produto.Quantidade <= 0)
                    throw new ServiceLayerException("Quantidade não informada para o produto [" + produto.Codigo + "]");

                if (produto.Preco <= 0)
                    throw new ServiceLayerException("Preço não informada para o produto [" + produto.Codigo + "]");
                // Each item starts with fixed values: no reservation, load "A", awaiting
                // conference, the order's filial and forecast date.
                var itemPedido = new ItemPedido()
                {
                    Pedido = pedido,
                    Reserva = "N",
                    Filial = pedido.Filial,
                    NumeroCarga = "A",
                    SituacaoConferencia = SituacaoConferencia.AguardandoConferencia,
                    DataPrevisaoEntrega = pedido.PrevisaoEntrega,
                    Produto = Entidades.Produto.Produto.Repository.Obter(produto.Codigo, true)
                };
                // Product codes are compared after trimming trailing spaces, so "ABC  " matches
                // "ABC".
                if (itemPedido.Produto == null || itemPedido.Produto?.Codigo?.TrimEnd() != produto.Codigo?.TrimEnd())
                    throw new ServiceLayerException("Não foi possível obter o produto [" + produto.Codigo + "]");
                itemPedido.Quantidade = produto.Quantidade;
                itemPedido.Preco = produto.Preco;
                // A product without a conversion factor gets 1.
                itemPedido.FatorConversaoUnidade = itemPedido.Produto.FatorConversao == null ? 1 : (decimal)itemPedido.Produto.FatorConversao.Value;

                // The delivery code is upper-cased first, so "c", "f" and "e" are accepted. Null
                // or any other letter throws.
                if (produto.TipoEntregaPedido?.ToUpper() == "C")
                    itemPedido.TipoEntrega = TipoEntrega.Caixa;
                else if (produto.TipoEntregaPedido?.ToUpper() == "F")
                    itemPedido.TipoEntrega = TipoEntrega.Futura;
                else if (produto.TipoEntregaPedido?.ToUpper() == "E")
                    itemPedido.TipoEntrega = TipoEntrega.Expedicao;
                else
                    throw new ServiceLayerException("Tipo de entrega [" + produto.TipoEntregaPedido?.ToUpper() + "] desconhecido para Produto [" + produto.Codigo + "]");

                // Commission price, price without financial rate and original unit price all start
                // equal to the sale price.
                itemPedido.PrecoComissao = itemPedido.Preco;
                itemPedido.PrecoSemTaxaFinanceira = itemPedido.Preco;
                itemPedido.PrecoUnitarioOriginal = itemPedido.Preco;


                // The item's ids only take the order's values when they are null or 7 or below. On
                // a new item they are null, so the order values are always copied.
                if (versaoSistema == 38477)
                {
                    if (itemPedido.OidCarenciaParcela == null || itemPedido.OidCarenciaParcela <= 7)
                        itemPedido.OidCarenciaParcela = itemPedido.Pedido.OidCarenciaParcela;
                    if (itemPedido.OidDocumentoEntrada == null || itemPedido.OidDocumentoEntrada <= 7)
                        itemPedido.OidDocumentoEntrada = itemPedido.Pedido.OidDocumentoEntrada;
                    if (itemPedido.OidDocumentoPlano == null || itemPedido.OidDocumentoPlano <= 7)
                        itemPedido.OidDocumentoPlano = itemPedido.Pedido.OidDocumentoPlano;

                    // Financial and company factors come from the carência only when its id is
                    // above 7, so the code 7 default leaves them unset.
                    if (itemPedido.OidCarenciaParcela != null && itemPedido.OidCarenciaParcela > 7)
                    {
                        if (carencia == null || carencia.Oid != itemPedido.OidCarenciaParcela.Value)
                        {
                            // The repository is hit only when the cached carência is missing or
                            // has another id.
                            carencia = CarenciaParcelaPlanoPagamento.Repository.Get(itemPedido.OidCarenciaParcela.Value);
                            if (carencia == null)
                                throw new ServiceLayerException("Não foi possível obter a carencia parcela [" + itemPedido.OidCarenciaParcela.Value + "]");
                        }
                        // FatorFinanceira and FatorEmpresa must be set on the carência, or .Value
                        // throws.
                        itemPedido.FatorFinanceira = carencia.FatorFinanceira.Value;
                        itemPedido.FatorEmpresa = carencia.FatorEmpresa.Value;
                    }
                }
                pedido.Itens.Add(itemPedido);
                

            }


        }
        

        /// <summary>
        /// Appends freight and payment instalments to pedido.Parcelas. Instalments come either from
        /// the contract list or, when one value covers a multi-instalment plan, by evenly splitting
        /// it.
        /// </summary>
        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        public void CriarParcelaPedidoVenda(Pedido pedido, PlanoDePagamento plano, CarenciaParcelaPlanoPagamento carencia, CriarOrcamentoContract orc)
        {
            // With the filial's parameter set to "S", freight is not turned into separate
            // instalments here.
            bool parcelarFrete = Parametro.Obter("RATEAR_VALOR_FRETE_PARCELAS_PEDIDO", orc.OidFilial) == "S" ? true : false;

            // aux is a double so that 1 divided by the count is a fraction, e.g. 0.3333 for 3,
            // rather than integer 0.
            double aux = 1;
            // Leaves without creating any instalment when 1 / QuantidadeParcelasPlano, rounded to
            // 4 places, differs from the carência FatorEmpresa; e.g. 4 instalments give 0.25, so a
            // factor of 0.2500 passes and 0.2400 returns silently. Without a carência it also
            // returns without instalments, and the order keeps its code 7 defaults.
            if (carencia == null || Math.Round(aux / (int)orc.QuantidadeParcelasPlano, 4) != Math.Round((double)(carencia.FatorEmpresa.Value), 4))
                return;

            // Every supplied instalment is checked for a positive value before anything is added
            // to the order.
            if (orc.Parcelas.Count > 0)
            {
                foreach (var parcela in orc.Parcelas)
                {
                    if (parcela.Valor <= 0)
                        throw new DomainLayerException("Valor da parcela não informado ou inválido.");
                }
            }
            // valorEntrada is true only when a plan is present and its payment form is recognised
            // as à vista. It makes instalments Entrada and due on the creation date.
            bool valorEntrada = plano != null && ParcelaFormaDePagar.Repository.VerificarFormaPagamentoAVista(plano.OidFormaDePagar);
            // Null freight fields are normalised to 0 or false so the checks below can read
            // .Value.
            orc.OidTipoDocumentoFrete = orc?.OidTipoDocumentoFrete ?? 0;
            orc.ParcelarFrete = orc?.ParcelarFrete ?? false;
            orc.ValorFrete = orc?.ValorFrete ?? 0;
            // Freight is split manually across instalments only when freight is positive, the
            // document id is above 7, ParcelarFrete is true and payment is not à vista.
            bool parcelarFreteManual = (orc.ValorFrete.HasValue && orc.ValorFrete.Value > 0) && (int)orc.OidTipoDocumentoFrete.Value > 7 && orc.ParcelarFrete.Value && !valorEntrada ? true : false;

            double valorOrigemFrete = 0;
            double valorCalculadoFrete = 0;
            var count = orc.Parcelas.Count;
            bool parcelasParametros = true;
            // Without freight spreading and not à vista, the full freight is taken off the first
            // supplied instalment. This reads orc.Parcelas[0], and the freight then reappears as
            // separate freight instalments.
            if (!parcelarFrete)
            {
                // Quando rateado o valor nas parcelas não precisa se subtrair o valor do primeiro parcelamento
                if (!valorEntrada)
                    orc.Parcelas[0].Valor -= (double)orc.ValorFrete.Value;
            }

            //Quanto se tem uma entrada a vista e mais que uma parcela, vai rateando em vez de pegar a primeira parcela como a total da carencia/plano
            if (orc.Parcelas.Count == 1 && orc.QuantidadeParcelasPlano > 1)
            {
                // A single supplied value with a plan of more instalments switches to generating
                // QuantidadeParcelasPlano instalments from that value.
                count = orc.QuantidadeParcelasPlano.Value;
                parcelasParametros = false;
            }

            for (int i = 1; i <= count; i++)
            {
                ParcelaContract parcela = null;
                if (parcelasParametros)
                {
                    parcela = orc.Parcelas[i - 1];
                    if (parcela.Valor <= 0)
                        throw new DomainLayerException("Valor da parcela não informado ou inválido.");
                }
                else
                {
                    // Generated values use a running remainder so rounding does not lose cents.
                    // 100 over 3 gives 33.33, then 66.67 − 33.33 = 33.34, then 100 − 66.67 =
                    // 33.33.
                    parcela = new ParcelaContract()
                    {
                        QuantidadeParcelasCartao = 0,
                        ValorParcelasCartao = 0,
                        Valor = Math.Round(orc.Parcelas[0].Valor / count * i, 2) - valorOrigemFrete,
                        Vencimento = null
                    };
                }

                if (pedido.Parcelas == null)
                    pedido.Parcelas = new List<ParcelaPedidoVenda>();

                // Para separar a logica do parcelar frete do processo normal.
                if (!parcelarFrete)
                {
                    // A freight instalment is added before the first payment instalment in the
                    // normal case, or before every instalment when freight is split manually.
                    bool incluirParcelaFrete = (i == 1 && !parcelarFreteManual && !valorEntrada && orc.ValorFrete.HasValue && orc.ValorFrete.Value > 0) || parcelarFreteManual;
                    if (incluirParcelaFrete)
                    {
                        ParcelaPedidoVenda parcelaFrete = new ParcelaPedidoVenda();
                        pedido.Parcelas.Add(parcelaFrete);

                        // Normal case: the whole freight sits in the freight instalment paired
                        // with instalment 1.
                        if (!parcelarFreteManual && i == 1)
                            parcelaFrete.Valor = (double)orc.ValorFrete.Value;

                        if (parcelarFreteManual)
                        {
                            // Manual split uses the same running-remainder rounding. Freight 10
                            // over 3 gives 3.33, 3.34, 3.33.
                            parcelaFrete.Valor = Math.Round((double)orc.ValorFrete.Value / count * i, 2) - valorCalculadoFrete;
                            valorCalculadoFrete += parcelaFrete.Valor;
                        }

                        parcelaFrete.Tipo = valorEntrada ? TipoParcela.Entrada : TipoParcela.Prazo;
                        parcelaFrete.Vencimento = parcela.Vencimento;
                        parcelaFrete.OidTipoDeDocumento = (int)orc.OidTipoDocumentoFrete.Value;

                        // A missing due date becomes the creation date when à vista, otherwise i
                        // months after creation.
                        if (parcelaFrete.Vencimento == null)
                            parcelaFrete.Vencimento = valorEntrada ? pedido.DataCriacao : (DateTime?)pedido.DataCriacao.AddMonths((int)i);
                    }
                }


                // Each payment instalment takes financial entity and document type from the plan,
                // defaulting to 7.
                ParcelaPedidoVenda parcelaPedido = new ParcelaPedidoVenda();
                pedido.Parcelas.Add(parcelaPedido);

                parcelaPedido.OidCliente = (int?)plano?.OidFinanceira ?? 7;
                parcelaPedido.OidCarenciaParcela = (int?)pedido.OidCarenciaParcela;
                parcelaPedido.OidTipoDeDocumento = (int?)plano?.OidTipoDeDocumento ?? 7;
                // carencia is non-null here because the method returned earlier when it was null.
                parcelaPedido.FatorFinanceira = (double)carencia?.FatorFinanceira.Value;
                parcelaPedido.FatorEmpresa = (double)carencia?.FatorEmpresa.Value;
                parcelaPedido.Valor = parcela.Valor;
                // Generated instalments have 0 card instalments and 0 card value, so only supplied
                // ones can carry card splitting.
                parcelaPedido.NumeroParcelas = (double)parcela.QuantidadeParcelasCartao;
                parcelaPedido.ValorParcela = parcela.ValorParcelasCartao;


                // A missing card instalment value is derived from the total, e.g. 100 over 3 card
                // instalments gives 33.33.
                if (parcela.ValorParcelasCartao == 0 && parcela.QuantidadeParcelasCartao > 0)
                    parcelaPedido.ValorParcela = Math.Round(parcelaPedido.Valor / parcela.QuantidadeParcelasCartao, 2);

                parcelaPedido.Vencimento = parcela.Vencimento;
                parcelaPedido.Tipo = valorEntrada ? TipoParcela.Entrada : TipoParcela.Prazo;
                parcelaPedido.TipoItem = "P";

                if (parcelaPedido.Vencimento == null)
                    parcelaPedido.Vencimento = valorEntrada ? pedido.DataCriacao : pedido.DataCriacao.AddMonths((int)i);

                // Accumulates issued values for the running-remainder split, which only affects
                // generated instalments.
                valorOrigemFrete += parcelaPedido.Valor;
            }
        }
        

     /// <summary>
     /// Client codes up to 7 are treated as final consumer: a fixed name plus city and state only,
     /// with no client entity attached.
     /// </summary>
     private void DefinirClienteOrcamento(Pedido pedido, CriarOrcamentoContract orc)
        {
            // Consumidor final
           if (orc.Cliente.Codigo <= 7)
            {
                pedido.NomeCliente = "CONSUMIDOR FINAL";
                pedido.CidadeCliente = orc?.Cliente?.NomeCidade?.TrimEnd();
                pedido.EstadoCliente = orc?.Cliente?.SiglaUf?.TrimEnd().ToUpper();
            }
            else
            {
                // Registered clients take name and CPF/CNPJ from the Pessoa record. The other
                // fields come from the contract, trimmed.
                pedido.Cliente = Pessoa.Repository.Get(orc.Cliente.Codigo);
                pedido.NomeCliente = pedido.Cliente.RazaoSocial?.TrimEnd();
                pedido.CnpjCliente = pedido.Cliente.CpfCnpj?.TrimEnd();
                pedido.InscricaoEstadualCliente = orc?.Cliente?.InscricaoEstadual?.TrimEnd();
                pedido.TelefoneCliente = orc?.Cliente?.Telefone?.TrimEnd();
                // Falls back to the cell phone when the landline is null or empty.
                if (string.IsNullOrEmpty(pedido.TelefoneCliente))
                    pedido.TelefoneCliente = orc?.Cliente?.Celular?.TrimEnd();
                pedido.InscricaoSuframaCliente = orc?.Cliente?.InscricaoSuframa?.TrimEnd();
                pedido.EnderecoCliente = orc?.Cliente?.Endereco?.TrimEnd();
                pedido.NumeroEnderecoCliente = orc?.Cliente?.NumeroEndereco?.TrimEnd();
                pedido.ComplementoEnderecoCliente = orc?.Cliente?.ComplementoEndereco?.TrimEnd();
                pedido.BairroCliente = orc?.Cliente?.Bairro?.TrimEnd();
                pedido.CidadeCliente = orc?.Cliente?.NomeCidade?.TrimEnd();
                pedido.EstadoCliente = orc?.Cliente?.SiglaUf?.TrimEnd().ToUpper();
                pedido.CepCliente = orc?.Cliente?.Cep?.TrimEnd();
                pedido.ReferenciaEndereco = orc?.Cliente?.Referencia?.TrimEnd();
                pedido.InscricaoEstadualCliente = orc?.Cliente?.InscricaoEstadual?.TrimEnd();
            }
        }
    }
}
