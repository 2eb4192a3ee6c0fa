/*
 * Handles the delivery side of outbound invoices: it queries undelivered or routed notes, stores a
 * receipt image link, appends delivery history entries and applies pending item quantities to a
 * deposit's stock. Each method checks its input and then reads or writes through the static
 * DomainBaseRepository or DomainBaseNoRules repository accessors. None of them uses instance
 * fields. Two methods turn every failure into a Result with HasError and the exception message,
 * while the other three let ServiceLayerException or ArgumentException reach the caller. The three
 * writing methods carry Spring.NET Transaction attributes with ReadUncommitted isolation, so each
 * call's reads and saves run in one transaction.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Fiscal;
using GalraRo.Domain.Orcamento.Contracts.Fiscal.NotaFiscal;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Transporte;
using GalraRo.Fiscal.Contratos.NotaFiscal.Saida;
using GalraRo.Integracao;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;
using GalraRo.Web;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalraRo.Fiscal.Servicos
{
    public partial class NotaFiscalSaidaService : INotaFiscalSaidaService
    {
        /// <summary>
        /// Obtém as notas fiscais não entregues do pedido ecommerce (NumPedErp) da plataforma informada,
        /// filtrando opcionalmente pela ChaveAcessoNFe.
        /// </summary>
        public Result<IList<NotasNaoEntreguesPedidoECommerceContract>> ObterNotasNaoEntreguesPedidosECommerce(int oidPlataforma, int NumPedErp, string ChaveAcessoNFe)
        {
            // Every exception, including the validation errors thrown just below, is caught and
            // turned into a Result whose UserMessage holds ex.Message, so callers must check
            // HasError rather than catch.
            try
            {
                if (oidPlataforma == 0)
                    throw new ServiceLayerException("É necessário informar o OidPlataforma.");

                // Zero is rejected above; a positive id must also be a defined
                // PlataformaIntegradorECommerce value, while a negative id skips this enum check
                // and goes on to the repository.
                if (oidPlataforma > 0)
                    if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), oidPlataforma))
                        throw new ServiceLayerException(string.Format("Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{0}] informado.", oidPlataforma));

                // Zero is the only NumPedErp value rejected; ChaveAcessoNFe is passed through
                // unchecked, null included, and left to the repository as an optional filter.
                if (NumPedErp == 0)
                    throw new ServiceLayerException("É necessário informar o número pedido no ERP.");

                var resultado = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.ObterNotasNaoEntreguesPedidosECommerce(oidPlataforma, NumPedErp, ChaveAcessoNFe);
                
                return new Result<IList<NotasNaoEntreguesPedidoECommerceContract>>()
                {
                    HasError = false,
                    Data = resultado,
                    Error = null
                };
            }
            catch (System.Exception ex)
            {
                return new Result<IList<NotasNaoEntreguesPedidoECommerceContract>>()
                {
                    HasError = true,
                    Data = null,
                    Error = new Error
                    {
                        UserMessage = ex.Message
                    }
                };
            }
        }

        /// <summary>
        /// 06/03/2024 - Obter notas roteirizadas que estão autorizadas na Sefaz, estão na expedição e não tiveram finalização de
        /// entrega. Usado com integração Bluesoft.
        /// </summary>
        public PageMessage<NotaFiscalSaidaIntegracaoRoteirizacaoContract> ObterNotasRoteirizadasAutorizadasPelaSefaz(FiltrosNotaFiscalSaidaIntegracaoRoteirizacaoContract filtros)
        {
            // Only zero is replaced by a default, so filtros with TamanhoPagina 0 and NumeroPagina
            // 3 asks for page 3 with 10 rows, while negative values pass through untouched.
            if (filtros.TamanhoPagina == 0) filtros.TamanhoPagina = 10;
            if (filtros.NumeroPagina == 0) filtros.NumeroPagina = 1;

            // A null OidIntegracao skips this check; any other value must equal the integer of the
            // TipoIntegracaoSistema member it is compared with, or the call fails before any query
            // runs.
            if (filtros.OidIntegracao != null && Convert.ToInt32((int)TipoIntegracaoSistema.Bluesoft) != Convert.ToInt32(filtros.OidIntegracao))
                throw new ServiceLayerException(string.Format("OidIntegracao informado [{0}] inválido.", filtros.OidIntegracao));

            // The range is checked only when both dates are set, and equal dates pass because only
            // a positive Compare result fails; this failure is an ArgumentException, not a
            // ServiceLayerException.
            if (filtros.DataEmissaoInicial != null && filtros.DataEmissaoFinal != null)
                if (DateTime.Compare((DateTime)filtros.DataEmissaoInicial, (DateTime)filtros.DataEmissaoFinal) > 0)
                    throw new ArgumentException($"Filtros de data inválido! DataInicial[{filtros.DataEmissaoInicial}] posterior a DataFinal[{filtros.DataEmissaoFinal}].");

            // Paging and filtering happen in the repository, and its PageMessage is returned
            // unchanged.
            return DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.ObterNotasRoteirizadasAutorizadasPelaSefaz(filtros);
        }
       
        /// <summary>
        ///  28/03/204 - Atualizar o campo de link do canhoto na nota fiscal via numero de ordem (NumOrd)
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public Result<bool> AtualizarCanhotoNotaFiscal(AtualizarCanhotoNotaFiscalContract entrada)
        {
            // The note is looked up with NumeroOrdem as its key, and with no try/catch here the
            // not-found exception below reaches the caller instead of becoming a Result with
            // HasError.
            NotaFiscalSaida obj = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.Get(entrada.NumeroOrdem);
            
            if (obj == null)
                throw new ServiceLayerException($"Não foi encontrada nota fiscal para numero ordem (NumOrd): {entrada.NumeroOrdem}");

            // Only the image link changes, overwriting any earlier one; a null or empty link is
            // stored as given because it is not validated.
            obj.LinkImagemCanhoto = entrada.LinkImagemCanhoto;
            obj.SaveOrUpdate();
            
            // Data is always true here, since every failure path throws before this point.
            return new Result<bool>()
            {
                HasError = false,
                Error = null,
                Data = true,
            };
        }

        /// <summary>
        /// 05/04/2024 - Incluir histórico de entrega de NF na expedição, registrar entrega para NF através do NumeroOrdem
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public Result<bool> AdicionarHistoricoControleEntregaNotaFiscal(AdicionarHistoricoControleEntregaContract entrada)
        {
            // All exceptions, including the validation errors and a failing Last() on an empty
            // history, come back as a Result with HasError true and Data false.
            try
            {
                NotaFiscalSaida obj = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.Get(entrada.NumeroOrdem);

                if (obj == null)
                {
                    throw new ServiceLayerException("Nota Fiscal não encontrada.");
                }
                // IsNullOrEmpty rejects only null and empty text, so whitespace-only Historico or
                // NomeUsuario values are accepted.
                if (String.IsNullOrEmpty(entrada.Historico))
                {
                    throw new ServiceLayerException("Histórico não infornado.");
                }
                if (String.IsNullOrEmpty(entrada.NomeUsuario))
                {
                    throw new ServiceLayerException("Nome do usuário não infornado.");
                }
                // The expedition record is fetched by the note's Codigo, not by NumeroOrdem; if
                // none exists, the note never entered expedition and no history may be added.
                Expedicao objExpedicao = DomainBaseRepository<Expedicao, IExpedicaoRepository>.Repository.Get(obj.Codigo);
                if (objExpedicao == null)
                {
                    throw new ServiceLayerException($"Não é possível adicionar histórico de entrega para NF que não está na expedição.");
                }
                // The new entry takes its situation and all reference fields from the latest
                // existing entry, so at least one entry must exist; Last() throws on an empty
                // collection and the catch turns that into an error Result.
                HistoricoExpedicao ultimoHistorico = obj.HistoricoExpedicoes.Last();

                // Only Data, Usuario and Texto come from the input; when DataHistorico is null,
                // Data falls back to the database server's clock instead of the application
                // host's.
                var JsonModeloHistorico = new
                {
                    Data = entrada.DataHistorico != null ? Convert.ToDateTime(entrada.DataHistorico) : DomainBaseRepository<HistoricoExpedicao, IHistoricoExpedicaoRepository>.Repository.ObterDataHoraBancoDeDados(),
                    Usuario = entrada.NomeUsuario,
                    Texto = entrada.Historico,
                    Situacao = ultimoHistorico.Situacao,
                    NumeroNotaFiscal = ultimoHistorico.NumeroNotaFiscal,
                    SerieNotaFiscal = ultimoHistorico.SerieNotaFiscal,
                    CodigoFilial = ultimoHistorico.CodigoFilial,
                    DataPrevisaoEntrega = ultimoHistorico.DataPrevisaoEntrega,
                    CodigoTransportadora = ultimoHistorico.CodigoTransportadora,
                    Responsavel = ultimoHistorico.Responsavel,
                    NumeroOrdemNotaFiscal = ultimoHistorico.NumeroOrdemNotaFiscal,
                    NumeroOrdemMontagem = ultimoHistorico.NumeroOrdemMontagem,
                    CodSen = ultimoHistorico.CodSen,
                    Observacao = ultimoHistorico.Observacao,
                    ItemCliente = ultimoHistorico.ItemCliente,
                    CodigoProduto = ultimoHistorico.CodigoProduto,
                    ItemNotaFiscal = ultimoHistorico.ItemNotaFiscal
                };

                // The values are copied field by field into a new entity, so the previous entry
                // stays unchanged; because Situacao is carried over, this call records text
                // without changing the delivery status.
                HistoricoExpedicao objHist = new HistoricoExpedicao();
                objHist.Data = JsonModeloHistorico.Data;
                objHist.Usuario = JsonModeloHistorico.Usuario;
                objHist.Texto = JsonModeloHistorico.Texto;
                objHist.Situacao = JsonModeloHistorico.Situacao;
                objHist.NumeroNotaFiscal = JsonModeloHistorico.NumeroNotaFiscal;
                objHist.SerieNotaFiscal = JsonModeloHistorico.SerieNotaFiscal;
                objHist.CodigoFilial = JsonModeloHistorico.CodigoFilial;
                objHist.DataPrevisaoEntrega = JsonModeloHistorico.DataPrevisaoEntrega;
                objHist.CodigoTransportadora = JsonModeloHistorico.CodigoTransportadora;
                objHist.Responsavel = JsonModeloHistorico.Responsavel;
                objHist.NumeroOrdemNotaFiscal = JsonModeloHistorico.NumeroOrdemNotaFiscal;
                objHist.NumeroOrdemMontagem = JsonModeloHistorico.NumeroOrdemMontagem;
                objHist.CodSen = JsonModeloHistorico.CodSen;
                objHist.Observacao = JsonModeloHistorico.Observacao;
                objHist.ItemCliente = JsonModeloHistorico.ItemCliente;
                objHist.CodigoProduto = JsonModeloHistorico.CodigoProduto;
                objHist.ItemNotaFiscal = JsonModeloHistorico.ItemNotaFiscal;

                // The entry is saved directly through the history repository and is not added to
                // obj.HistoricoExpedicoes in memory.
                DomainBaseRepository<HistoricoExpedicao, IHistoricoExpedicaoRepository>.Repository.SaveOrUpdate(objHist);

                return new Result<bool>()
                {
                    HasError = false,
                    Data = true,
                    Error = null,
                };

            }
            catch (System.Exception ex)
            {
                return new Result<bool>()
                {
                    HasError = true,
                    Data = false,
                    Error = new Error
                    {
                        UserMessage = ex.Message
                    }
                };
            }
        }

        /// <summary>
        /// Desconta do estoque depósito os itens de uma NF dada que ainda não descontaram do estoque
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool AtualizarEstoqueDeposito(int numeroOrdem)
        {
            // Performance log calls trace each step under one tag and have no effect on the
            // result.
            Core.Logging.LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - AtualizarEstoqueDeposito INICIO-   numeroOrdem- {numeroOrdem}", true);
            //Obter informações da nota Fiscal
            NotaFiscalSaida notaFiscalSaida = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.Get(numeroOrdem);
            Core.Logging.LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - AtualizarEstoqueDeposito  achou NF {(notaFiscalSaida != null)}", true);
            if (notaFiscalSaida == null)
                throw new ServiceLayerException("Nota Fiscal não encontrada.");

            // CodigoFilTransf names the target deposit; it is trimmed, and a null value stays null
            // through the ?. operator.
            string codigoDeposito = notaFiscalSaida.CodigoFilTransf?.Trim();
            Core.Logging.LogHelper.Performance<NotaFiscalSaidaService>("Ficha 404951 - AtualizarEstoqueDeposito  codigoDeposito = " + codigoDeposito, true);

            // Stock moves to a deposit only when a deposit code is present and no
            // FilialTransferencia entity is linked, so a note that has a code and also a linked
            // transfer branch is rejected.
            if (string.IsNullOrWhiteSpace(codigoDeposito) || notaFiscalSaida.FilialTransferencia != null)
                throw new ServiceLayerException("Nota Fiscal não movimenta estoque para um depósito.");

            Core.Logging.LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - AtualizarEstoqueDeposito  IntegracaoComEstoque = {notaFiscalSaida.IntegracaoComEstoque}", true);

            // Notes marked NaoAtualizaEstoque never touch stock. This check comes before the item query,
            // so such notes fail with this message rather than with the "no pending items" one.
            if (notaFiscalSaida.IntegracaoComEstoque == EstoqueNotaLogOperacaoEntradaSaida.NaoAtualizaEstoque)
                throw new ServiceLayerException("Nota Fiscal não integra com estoque.");

            //obter itens da nota fiscal que ainda não atualizaram estoque
            var itensNotaFiscal = notaFiscalSaida.Itens.Where(x => x.AtualizaEstoque == false).ToList();
            // Only items whose AtualizaEstoque flag is false are selected, and the loop below
            // flips that flag on each item it processes.
            Core.Logging.LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - AtualizarEstoqueDeposito  Quant Itens = {itensNotaFiscal.Count()}", true);
            // Once every item has been processed, a repeated call for the same note stops here
            // with an exception, so the same quantities are not applied twice.
            if (itensNotaFiscal.Count() == 0)
                throw new ServiceLayerException("Nota Fiscal não possui mais itens pendentes de atualizar estoque.");

            //Verificar se o depósito faz reserva
            bool depositoFazReserva = DomainBaseNoRules<Deposito, IDepositoRepository>.Repository.VerificarDepositoFazReserva(codigoDeposito);
            Core.Logging.LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - AtualizarEstoqueDeposito  depositoFazReserva= {depositoFazReserva}", true);
            // depositoFazReserva is read once before the loop and applies to every item of the
            // note.
            foreach (var item in itensNotaFiscal)
            {
                // Codes come from the loaded Produto and Filial entities when present and fall
                // back to the raw code columns when those references are null.
                string codProduto = item.Produto?.Codigo ?? item.CodProduto;
                string codFilial = item.Filial?.Codigo ?? item.CodigoFilial;
                Core.Logging.LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - AtualizarEstoqueDeposito  item.Id= {item.Id} - codProduto={codProduto} - codFilial={codFilial}", true);
                //descontar do estoque depósito
                DomainBaseRepository<EstoqueProdutoDeposito, IEstoqueProdutoDepositoRepository>.Repository.AtualizarQuantidade(codProduto, codigoDeposito, codFilial, (double)item.QuantidadeNaPrimeiraUnidade);
                Core.Logging.LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - AtualizarEstoqueDeposito  item.Id= {item.Id} - codProduto={codProduto} - codFilial={codFilial}", true);
                //se depósito faz reserva, atualiza quantReservada
                if (depositoFazReserva)
                {
                    // The reserved quantity is changed at branch level, keyed only by product and
                    // branch, using the same first-unit quantity that was applied to the deposit.
                    DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.AtualizarQuantidadeReservada(codProduto, codFilial, (double)item.QuantidadeNaPrimeiraUnidade);
                    Core.Logging.LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - AtualizarEstoqueDeposito  Apos AtualizarQuantidadeReservada", true);
                }

                //alterar AtualizaEstoque de item  = 1, assim o mesmo item não entra na próxima contabilização
                item.AtualizaEstoque = true;
                // The flag is set on the loaded item and also written to its row by a direct
                // column update with 1, so the row is marked even though this method never
                // explicitly saves the note.
                DomainBaseRepository<ItemNotaFiscalSaida, IItemNotaFiscalSaidaRepository>.Repository.AtualizarCampoAtualizaEstoque(item.Id, 1);

            }
            Core.Logging.LogHelper.Performance<NotaFiscalSaidaService>($"Ficha 404951 - AtualizarEstoqueDeposito FIM -   numeroOrdem- {numeroOrdem}", true);
            // True is the only value returned; every failure before or during the loop surfaces as
            // an exception instead.
            return true;
        }
    }
}
