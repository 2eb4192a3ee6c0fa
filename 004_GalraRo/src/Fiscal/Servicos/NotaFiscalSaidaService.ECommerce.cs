/*
 * Marks e-commerce sales notes as delivered and keeps the per-note delivery control records that
 * integration platforms read. RegistrarEntregaMercadoriaEletroVtex checks the configured system
 * version. It then writes one delivery date across the shipment, its history, a new freight row,
 * the sale, the order, the note and its items, and lowers the future undelivered stock. When
 * asked, it ends by calling AtualizarControleEntregaNotaFiscalPedidoECommerce, which moves the
 * control record created by GravarNotaFiscalPedidoECommerce from status 1 to 2. The API methods
 * turn any failure into a Result carrying HasError and the message, while the transactional
 * methods let exceptions escape.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Fiscal.Contratos;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Fiscal.Servicos;
using GalraRo.Integracao;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Repositorios.Transporte;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Security;
using GalraRo.Spring.Data;
using GalraRo.Transporte;
using GalraRo.Web;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal;
using GalraRo.Dominio.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Entidades.Transporte;

namespace GalraRo.Fiscal.Servicos
{
    public partial class NotaFiscalSaidaService : INotaFiscalSaidaService
    {
        #region Vtex
        /// <summary>
        /// Runs in a Spring transaction at read-uncommitted isolation; each entity is flushed right
        /// after saving, so later queries in the same method see what was written.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
        public bool RegistrarEntregaMercadoriaEletroVtex(RegistrarEntregaMercadoriaEletroVtexContract parametros, bool versaoEletro = true)
        {
            // versaoEletro chooses the required version: true demands Eletro and false demands
            // HCU. Any other value of VERSAO_SISTEMA_UTILIZADA throws before anything else is
            // read.
            var versao = Parametro.Obter("VERSAO_SISTEMA_UTILIZADA");
            if (versaoEletro)
            {
                if (versao.ToInt32() != (int)GalraRo.Comum.VersaoSistema.Eletro) throw new DomainLayerException("Registro de Entrega Mercadoria não está preparado para essa versão - somente versão eletro");
            }
            else
            {
                if (versao.ToInt32() != (int)GalraRo.Comum.VersaoSistema.HCU) throw new DomainLayerException("A confirmação de entrega expedicao está disponível somente para a versão HCU.");
            }

            // The note is looked up by its NumOrd. It must exist, be linked to an order number
            // other than 0 or 7, and have the carrier code the caller passes, or a
            // DomainLayerException stops the run before any write.
            var notaFiscalSaida = NotaFiscalSaida.Repository.Get(parametros.NumOrdNotaSaida);
            if (notaFiscalSaida == null) throw new DomainLayerException("Não foi possível obter Nota Fiscal Saída [NumOrd=" + parametros.NumOrdNotaSaida + "]");
            if (notaFiscalSaida.NumeroPedido == 0 || notaFiscalSaida.NumeroPedido == 7) throw new DomainLayerException("Nota Fiscal Saída não tem orçamento associado [NumOrd=" + parametros.NumOrdNotaSaida + "]");
            if (notaFiscalSaida.Transportadora.Codigo != parametros.CodigoTransportadora) throw new DomainLayerException("Nota Fiscal Saída possui transportadora difente do esperado [NumOrd=" + parametros.NumOrdNotaSaida + "]");

            // The shipment is read with the note's NumOrd as its key.
            Expedicao expedicao = Expedicao.Repository.Get(parametros.NumOrdNotaSaida);
            // Only a shipment still in the EmPoderDaTransportadora state can be marked delivered. Running this
            // again on a delivered shipment therefore throws instead of adding a second history,
            // freight row and stock decrement.
            if (expedicao == null || expedicao.TipoHistorico != SituacaoHistoricoExpedicao.EmPoderDaTransportadora)
            {
                throw new DomainLayerException(string.Format("Expedição não está no tipo esperado [NumOrd = {0}]", parametros.NumOrdNotaSaida));
            }                        

            // The date written everywhere below is the forecast already stored in the shipment
            // history. The caller's DataEntrega is used only when the repository returns
            // DateTime.MinValue. For example, a stored forecast of day 10 wins over a DataEntrega
            // of day 12.
            DateTime dataPrevisaoEntrega = HistoricoExpedicao.Repository.ObterDataPrevisaoEntrega(parametros.NumOrdNotaSaida);
            if (dataPrevisaoEntrega == DateTime.MinValue)
            {
                dataPrevisaoEntrega = parametros.DataEntrega;
            }

            if (expedicao != null)
            {
                // The shipment's DataEntrega takes the forecast date, not the moment of the call.
                expedicao.TipoHistorico = SituacaoHistoricoExpedicao.JaEntregue;
                expedicao.DataEntrega = dataPrevisaoEntrega;
                expedicao.SaveOrUpdate();
                expedicao.Flush();
            }

            // A new history row records the delivered state. Responsavel tells the two callers
            // apart by versaoEletro, and Usuario is read from UsuarioLogado.Current, so a
            // logged-in user must be set.
            var HistoricoExpedicaoo = new Entidades.Transporte.HistoricoExpedicao
            {
                Data = DateTime.Now,
                DataPrevisaoEntrega = dataPrevisaoEntrega,
                Responsavel = (versaoEletro ? "Vtex" : "MonitorIntegracao"),
                Situacao = SituacaoHistoricoExpedicao.JaEntregue,
                CodigoTransportadora = parametros.CodigoTransportadora,
                Usuario = UsuarioLogado.Current.NomeUsuario,
                NumeroNotaFiscal = notaFiscalSaida.Numero,
                SerieNotaFiscal = notaFiscalSaida.Serie,
                CodigoFilial = notaFiscalSaida.Filial.Codigo,
                NumeroOrdemMontagem = 0,
                NumeroOrdemNotaFiscal = parametros.NumOrdNotaSaida,
                Texto = string.Empty
            };

            HistoricoExpedicaoo.SaveOrUpdate();
            HistoricoExpedicaoo.Flush();

            // The freight row copies the value and freight number from the shipment and starts
            // with IntPag "N". It is built as a new object, so each successful call adds one.
            var freteVendaa = new FreteVenda
            {
                CodigoFilial = expedicao.CodigoFilial,
                CodigoTransportadora = parametros.CodigoTransportadora,
                NumeroOrdemNota = parametros.NumOrdNotaSaida,
                ValorFrete = expedicao.ValorFrete,
                NumeroFrete = expedicao.NumeroFrete,
                DataEntrega = dataPrevisaoEntrega,
                NumeroOrdemVenda = notaFiscalSaida.Venda.Codigo,
                IntPag = "N"
            };

            freteVendaa.SaveOrUpdate();
            freteVendaa.Flush();

            // The sale is fetched with the note's NumOrd as its key and is updated only when it
            // exists.
            var venda = Entidades.Venda.Venda.Repository.Get(parametros.NumOrdNotaSaida);
            if (venda != null)
            {
                venda.CodigoTransportadora = parametros.CodigoTransportadora;
                venda.DataEntrega = dataPrevisaoEntrega;
                venda.SaveOrUpdate();
                venda.Flush();
            }

            // The order's forecast changes only when its number is positive, not 7, and equal to
            // the order the note references.
            var pedido = Entidades.Venda.Pedido.Repository.Get(notaFiscalSaida.NumeroPedido);
            if (pedido.Numero > 0 && pedido.Numero != 7 && pedido.Numero == notaFiscalSaida.Pedido.Numero)
            {
                pedido.PrevisaoEntrega = dataPrevisaoEntrega;
                pedido.SaveOrUpdate();
                pedido.Flush();
            }

            // The note takes the caller's carrier code, which was already checked equal above, and
            // stores the delivery date as DataSaida.
            notaFiscalSaida.Transportadora.Codigo = parametros.CodigoTransportadora;
            notaFiscalSaida.DataSaida = dataPrevisaoEntrega;
            notaFiscalSaida.SaveOrUpdate();
            notaFiscalSaida.Flush();

            // For each item, the item's quantity is taken off the branch's future undelivered
            // stock; a product with no stock row for that branch is skipped. For example, 5
            // undelivered and an item of 2 leave 3. Items linked to an order item code above 0 and
            // not 7 also get the forecast date.
            foreach (ItemNotaFiscalSaida item in notaFiscalSaida.Itens)
            {
                var estoqueProdutoFilial = EstoqueProdutoFilial.Repository.Obter(item.CodProduto, item.Filial.Codigo);
                if (estoqueProdutoFilial != null)
                {
                    estoqueProdutoFilial.QuantidadeNaoEntregueFutura = estoqueProdutoFilial.QuantidadeNaoEntregueFutura - (double)item.Quantidade;
                    estoqueProdutoFilial.SaveOrUpdate();
                    estoqueProdutoFilial.Flush();
                }

                if (item.ItemPedido.Codigo > 0 && item.ItemPedido.Codigo != 7)
                {
                    var itemPedidoo = Entidades.Venda.ItemPedido.Repository.Get(item.ItemPedido.Codigo);
                    itemPedidoo.DataPrevisaoEntrega = dataPrevisaoEntrega;
                    itemPedidoo.SaveOrUpdate();
                    itemPedidoo.Flush();
                }
            }

            // The repository decides whether the shipment row is deleted once delivery is
            // registered. The history and freight rows written above stay either way.
            if (Expedicao.Repository.VerificarParaExclusaoRegistroEntregaVtexCook(parametros.NumOrdNotaSaida))
            {
                expedicao.Delete();
                expedicao.Flush();
            }

            // The control record is advanced only on request, inside this same method. A
            // DomainLayerException from it, such as no control record or every note already
            // delivered, escapes after all the writes above.
            if (parametros.AtualizarControleEntregaNotaFiscalECommerce == true)
            {
                var dadosNotaFiscal = new NotaFiscalECommerceContract
                {
                    NumeroPedidoErp = notaFiscalSaida.NumeroPedido,
                    NumOrd = expedicao.NumeroOrdemNota,
                    DataEntrega = dataPrevisaoEntrega
                };

                this.AtualizarControleEntregaNotaFiscalPedidoECommerce(dadosNotaFiscal);
            }

            return true;
        }
        #endregion

        #region Consultas
        /// <summary>
        /// Read-only query passed straight to the item repository, which does all the filtering.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<UltimaCompraContract> UltimasComprasProduto(FiltrosUltimaCompraContract filtros)
        {
            return Spring.Data.DomainBaseRepository<ItemNotaFiscalSaida, Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Saida.IItemNotaFiscalSaidaRepository>
                .Repository.UltimasComprasProduto(filtros);
        }
        #endregion

        #region API
        public Result<IList<NotasPedidoECommerceContract>> ObterNotasVendaPedidoECommerce(Int32 numeroPedidoErp, Int32 oidPlataforma)
        {
            try
            {
                // Order numbers up to 7 are rejected. An oidPlataforma of 0 or less skips the
                // platform check and goes to the repository unchanged; a positive value must be a
                // defined PlataformaIntegradorECommerce member.
                if (numeroPedidoErp <= 7)
                    throw new Exception($"Valor do numeroPedidoErp [{numeroPedidoErp} inválido.] ");

                if (oidPlataforma > 0)
                    if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), oidPlataforma))
                        throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{oidPlataforma}] informado.");

                var retornoValido = NotaFiscalSaida.Repository.ObterNotasPedidoECommerce(numeroPedidoErp, oidPlataforma);

                return new Result<IList<NotasPedidoECommerceContract>>
                {
                    HasError = false,
                    Data = retornoValido,
                    Error = null
                };
            }
            catch (Exception e)
            {
                // Any exception, whether from validation or from the repository, becomes a Result
                // with HasError set and only its message kept, so callers must check HasError
                // rather than catch.
                return new Result<IList<NotasPedidoECommerceContract>>
                {
                    HasError = true,
                    Data = null,
                    Error = new Error
                    {
                        UserMessage = e.Message
                    }
                };
            }
        }

        /// <summary>
        /// Creates the control record for one note of an e-commerce order. The pair NumeroPedidoErp
        /// and NumOrd must not have one yet, so a second call for the same pair returns an error
        /// Result.
        /// </summary>
        public Result<bool> GravarNotaFiscalPedidoECommerce(NotaFiscalECommerceContract dados)
        {
            try
            {
                if (dados.NumeroPedidoErp <= 0)
                    throw new Exception("Número pedido ERP inválido.");

                if (dados.NumOrd <= 0)
                    throw new Exception("Número Ordem inválido.");

                if (dados.OidPlataforma > 0)
                    if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), dados.OidPlataforma))
                        throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{dados.OidPlataforma}] informado.");


                var validaInformacoes = Spring.Data.DomainBaseRepository<NotaFiscalECommerce, Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.INotaFiscalECommerceRepository>.Repository
                    .ObterPorNumeroPedidoENumeroOrdem(dados.NumeroPedidoErp, dados.NumOrd);

                if (validaInformacoes != null)
                {
                    throw new Exception(
                        $"Controle Integração da Nota Fiscal do Pedido já cadastrado para Número Pedido [{dados.NumeroPedidoErp}] e Número Ordem [{dados.NumOrd}]");
                }

                PlataformaECommerceService plataformaService = new PlataformaECommerceService();

                var filtroConfiguracao = new FiltroConfiguracaoPlataformaECommerceContract
                {
                    OidPlataforma = dados.OidPlataforma
                };

                // The platform configuration decides which delivery statuses start at 1. First
                // throws on an empty list, and the catch turns that into an error Result.
                var configuracaoDaPlataforma = plataformaService.ObterConfiguracaoPlataformaECommerce(filtroConfiguracao);

                if (configuracaoDaPlataforma.HasError)
                    throw new Exception(configuracaoDaPlataforma.Error.UserMessage);

                var selectedConfig = configuracaoDaPlataforma.Data.First();

                var dadosNotaECommerce = new NotaFiscalECommerce
                {
                    NumeroPedido = dados.NumeroPedidoErp,
                    NumeroOrdem = dados.NumOrd,
                    Cancelado = 0,
                    DataEntrega = null,
                };

                // A RegraConfirmacaoEntrega of 2 sets only StatusEntrega to 1, 3 sets only
                // StatusEntregaSite, and 4 sets both. Any other value leaves both unset, so the
                // later update has nothing to move to 2.
                if (selectedConfig.RegraConfirmacaoEntrega == 2 || selectedConfig.RegraConfirmacaoEntrega == 4)
                    dadosNotaECommerce.StatusEntrega = 1;

                if (selectedConfig.RegraConfirmacaoEntrega == 3 || selectedConfig.RegraConfirmacaoEntrega == 4)
                    dadosNotaECommerce.StatusEntregaSite = 1;

                // The new record starts with Cancelado 0 and no delivery date; both are filled in
                // elsewhere.
                dadosNotaECommerce.SaveOrUpdate();

                return new Result<bool>
                {
                    Data = true,
                    HasError = false,
                    Error = null
                };
            }
            catch (Exception e)
            {
                return new Result<bool>
                {
                    HasError = true,
                    Error = new Error
                    {
                        UserMessage = e.Message
                    }
                };
            }
        }

        public Result<IList<NotasEntreguesPedidoECommerceContract>> ObterNotasEntreguesPedidosECommerce(Int32 oidPlataforma)
        {
            try
            {
                // Zero is rejected. A negative id skips the enum check and reaches the repository,
                // and a positive one must be a defined member.
                if (oidPlataforma == 0)
                    throw new ServiceLayerException("É necessário informar o OidPlataforma.");

                if (oidPlataforma > 0)
                    if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), oidPlataforma))
                        throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{oidPlataforma}] informado.");

                var notas = NotaFiscalSaida.Repository
                    .ObterNotasEntreguesPedidosECommerce(oidPlataforma);

                return new Result<IList<NotasEntreguesPedidoECommerceContract>>
                {
                    HasError = false,
                    Data = notas,
                    Error = null
                };
            }
            catch (Exception e)
            {
                return new Result<IList<NotasEntreguesPedidoECommerceContract>>
                {
                    HasError = true,
                    Data = null,
                    Error = new Error
                    {
                        UserMessage = e.Message
                    }
                };
            }
        }

        /// <summary>
        /// Advances the control record of one note and copies the delivery date onto the e-commerce
        /// order. It throws on bad input rather than returning a Result.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
        public bool AtualizarControleEntregaNotaFiscalPedidoECommerce(NotaFiscalECommerceContract dados)
        {
            if (dados.NumeroPedidoErp <= 0)
                throw new Exception("Número pedido ERP inválido.");

            if (dados.NumOrd <= 0)
                throw new DomainLayerException("Número Ordem inválido.");

            var pedidoECommerce = Spring.Data.DomainBaseRepository<NotaFiscalECommerce, Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.INotaFiscalECommerceRepository>
                .Repository.ObterPorNumeroPedidoENumeroOrdem(dados.NumeroPedidoErp, dados.NumOrd);

            if (pedidoECommerce == null)
                throw new DomainLayerException($"Não foi encontrado registro de controle integração Nota Fiscal para número pedido ERP [{dados.NumeroPedidoErp}] e número Ordem [{dados.NumOrd}]");

            // All control records of the order are loaded, so the check below is made on the whole
            // order, not on the note passed in.
            var controleIntegracoesPedido = Spring.Data.DomainBaseRepository<NotaFiscalECommerce, Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.INotaFiscalECommerceRepository>
                .Repository.ListarNotasPorNumeroPedido(dados.NumeroPedidoErp);

            var pedido = Entidades.Venda.Orcamento.PedidoECommerce.Repository.Get(dados.NumeroPedidoErp);
            // The e-commerce order must exist before any control record or order field is changed.
            if (pedido == null) throw new DomainLayerException($"Pedido numero {dados.NumeroPedidoErp} não encontrado.");

            // A note counts as delivered once either status has moved to 2; the update goes ahead
            // while some note of the order is not delivered yet.
            if (controleIntegracoesPedido.Where(x => (x.StatusEntrega ?? 0) != 2 && (x.StatusEntregaSite ?? 0) != 2).Count() > 0)
            {
                pedidoECommerce.NumeroPedido = dados.NumeroPedidoErp;
                pedidoECommerce.NumeroOrdem = dados.NumOrd;

                // Without DataEntrega only the statuses change; with it, the same date goes into
                // the control record and into both delivery fields of the order.
                if (dados.DataEntrega.HasValue)
                {
                    pedidoECommerce.DataEntrega = dados.DataEntrega;
                    pedido.DataEntrega = dados.DataEntrega;
                    pedido.DataConfirmacaoEntrega = dados.DataEntrega;
                }

                // Only status 1 moves to 2; null or any other value is kept, so a status never set
                // by the platform rule stays as it is.
                pedidoECommerce.StatusEntrega = pedidoECommerce.StatusEntrega == 1 ? 2 : pedidoECommerce.StatusEntrega;
                pedidoECommerce.StatusEntregaSite = pedidoECommerce.StatusEntregaSite == 1 ? 2 : pedidoECommerce.StatusEntregaSite;

                // The control record and the order are saved together, with no explicit Flush
                // here.
                pedidoECommerce.SaveOrUpdate();
                pedido.SaveOrUpdate();
                
                return true;
            }
            else
            {
                // Reached when every note of the order already has a status of 2, so a repeat call
                // for a fully delivered order throws.
                throw new DomainLayerException($"Todas as notas fiscais vinculadas ao pedido ERP [{dados.NumeroPedidoErp}] já foram entregues");
            }
        }
        #endregion
    }
}
