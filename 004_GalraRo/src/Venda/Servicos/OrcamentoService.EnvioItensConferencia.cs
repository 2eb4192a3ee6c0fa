/*
 * Sends selected order items to conference and keeps the locks and checks used when orders are
 * imported. EnviarItensConferencia validates the request and the loaded order, works out a
 * conference status for each eligible item from its flags and branch parameters, and saves each
 * item. It then reloads the order, derives the order-level status from all its items, and writes a
 * history entry when that status rises. CriarControleExclusividade and
 * RemoverControleExclusividade create and delete a lock record keyed by origin and external order
 * id, and a lock older than five minutes by the database clock is removed before a new one is
 * inserted. ValidarSeGravouCorretamente compares the stored client of an imported order against
 * the expected document and name.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Data;

using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Data;
using GalraRo.Entidades;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Infrastructure.Data.Integracao.Fenix;
using GalraRo.Integracao.Contratos;
using GalraRo.Repositorios;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Produto;
using GalraRo.Spring;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Servicos;
using GalraRo.Web;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Transform;
using Spring.Transaction;
using Spring.Transaction.Interceptor;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Security;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        private Random _RandomNumero = new Random();

        /// <summary>
        /// The method is marked to run in a transaction with ReadUncommitted isolation, so its
        /// reads of the order can see rows other transactions have not committed yet.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public Result<bool> EnviarItensConferencia(EnviarItensConferenciaPedidoContract itenspedido)
        {
            
            try
            {
                // Stays null when the request is invalid, so the guards below then throw the
                // matching validation message.
                PedidoParaConferenciaContract pedido = null;
                // A null IdItem throws here, and the catch at the end turns that into an error
                // result instead of an exception.
                if (itenspedido.NumeroPedido > 0 && itenspedido.IdItem.Count() > 0)
                {
                    pedido = DomainBaseRepository<Pedido, IPedidoRepository>
                        .Repository.ObterDadosPedidoParaConferencia(itenspedido.NumeroPedido, itenspedido.IdItem);

                    // When ValidarFilialUsaWMs rejects the loaded order, the call reports success
                    // without touching any item or the order.
                    if (!ValidarFilialUsaWMs(pedido))
                    {
                        return new Result<bool>
                        {
                            HasError = false,
                            Data = true,
                            Error = null
                        };
                    }
                }

                // This is reached either with invalid input, where pedido is still null, or after
                // the order passed ValidarFilialUsaWMs.
                if (itenspedido.NumeroPedido <= 0 || itenspedido.IdItem.Count() == 0)
                    throw new DomainLayerException("É necessário informar o orçamento e o(s) iten(s) desejado(s).");

                if (pedido == null || pedido.NumeroPedido == 0)
                    throw new DomainLayerException(string.Format("O orçamento {0} não foi encontrado.", itenspedido.NumeroPedido));

                // An empty or whitespace SituacaoManutencao, or the value "1", is accepted, and
                // any other value blocks the conference.
                if (!string.IsNullOrWhiteSpace(pedido.SituacaoManutencao) && pedido.SituacaoManutencao != "1")
                    throw new DomainLayerException(string.Format("O orçamento {0} está em uso. Não é possível fazer conferência.", itenspedido.NumeroPedido));

                // Every requested id must come back. For example, three ids with only two rows
                // returned fail here, before any item is written.
                if (pedido.ItensConferencia.Count != itenspedido.IdItem.Length)
                    throw new DomainLayerException("Não foram encontrados todos os itens informados para conferência.");

                // The invoiced and cancelled checks cover all items before the loop, so a bad item
                // stops the whole request with nothing updated.
                if (pedido.ItensConferencia.Any(x => x.Faturado != null))
                    throw new DomainLayerException("Existem itens já faturados. Não é possível fazer conferência.");

                if (pedido.ItensConferencia.Any(x => x.Cancelado != null))
                    throw new DomainLayerException("Existem itens com cancelamento. Não é possível fazer conferência.");

                // Only items with both ProdutoUtilizaConferencia and PossuiConfereSemLote equal to
                // 1 are evaluated, and the rest keep their stored status.
                foreach (ItemPedidoParaConferenciaContract item in pedido.ItensConferencia)
                {
                    if (item.ProdutoUtilizaConferencia == 1 && item.PossuiConfereSemLote == 1)
                    {
                        SituacaoConferencia situacaoConferencia = SituacaoConferencia.NaoNecessitaDeConferencia;
                        // Parameters are read for the item's pickup branch when OidFilialRetirada
                        // is above 7, otherwise for the order's branch. For example, 12 reads
                        // branch 12, while 0 falls back to pedido.OidFilial.
                        int filialConsiderar = (item.OidFilialRetirada > 7)
                                                 ? item.OidFilialRetirada
                                                 : pedido.OidFilial
                                                 ;

                        // Simple shipment takes precedence over every parameter check below. When
                        // neither applies, for example when either branch parameter is not "S",
                        // the item stays at NaoNecessitaDeConferencia.
                        if (item.SimplesRemessa == 1)
                        {
                            situacaoConferencia = SituacaoConferencia.Separado;
                        }
                        else if (Parametro.Obter("CONFERENCIA_NA_SAIDA", filialConsiderar).ToUpper() == "S" &&
                            Parametro.Obter("ENVIAR_PEDIDO_CONFERENCIA_SEM_EMISSAO_ORDEM_SEPARACAO", filialConsiderar).ToUpper() == "S")
                        {
                            // Tipo Operação inicia com cod forma 9 ou CONFERENCIA_DIRETO_FILIAL_VENDA = S 
                            if (pedido.HierarquiaNumeroTpO.StartsWith("9"))
                                situacaoConferencia = SituacaoConferencia.AguardandoConferencia;
                            else if (Parametro.Obter("CONFERENCIA_DIRETO_FILIAL_VENDA").ToUpper() == "S")
                                situacaoConferencia = SituacaoConferencia.AguardandoConferencia;
                            else if (item.TipoEntrega == "E" || item.TipoEntrega == "F")
                            {
                                // Tipo Operação inicia com cod forma 8 e marcou Feira Park
                                if (pedido.HierarquiaNumeroTpO.StartsWith("8") && DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(pedido.OidTpO, (int)TipoIntegracao.FeiraPark).ToUpper() == "S")
                                    situacaoConferencia = SituacaoConferencia.AguardandoConferencia;
                                // Operação Navulsa ou Entregue - Entrega em Outra Filial
                                else if (!string.IsNullOrWhiteSpace(item.FilialRetirada))
                                    situacaoConferencia = SituacaoConferencia.AguardandoConferencia;
                            }
                            // Operação Pigmentação que já passou pelo sistema tintométrico
                            else if (item.IdTinta > 0 &&
                                    Parametro.Obter("UTILIZA_SISTEMA_TINTOMETRICO").ToUpper() == "S" &&
                                    Parametro.Obter("DISPENSA_CONFIRMACAO_PIGMENTACAO_SISTEMA_TINTOMETRICO").ToUpper() == "S")
                            {
                                // Reached only when TipoEntrega is neither "E" nor "F", IdTinta is
                                // positive and both global tint parameters are "S". An "E" or "F"
                                // item that fails its own checks never gets here.
                                situacaoConferencia = SituacaoConferencia.ValidacaoPelaPsPelasQuantidades;
                            }
                        }

                        // This relies on the enum order, so any status above
                        // NaoNecessitaDeConferencia is saved. Items left at that value are not
                        // written and keep whatever status they already had.
                        if (situacaoConferencia > SituacaoConferencia.NaoNecessitaDeConferencia)
                        {
                            ItemPedido itemPedido = DomainBaseRepository<ItemPedido, IItemPedidoRepository>
                                                    .Repository.ObterPorPedidoEIdItem(itenspedido.NumeroPedido, item.CodigoItem);
                            // Atualiza a situação de conferência do item
                            itemPedido.SituacaoConferencia = situacaoConferencia;
                            // Each item is saved and flushed in turn so its new status is in the
                            // database before the order is reloaded below and aggregated.
                            DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.SaveOrUpdate(itemPedido);
                            DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.Flush();
                        }
                    }
                }
    
                // The whole order is reloaded, so the aggregate below covers every item, not only
                // the ones sent in this request.
                Pedido p = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.Obter(itenspedido.NumeroPedido, false);

                // Priority is ProblemasConferencia, then AguardandoConferencia, then Separado, and
                // NaoNecessitaDeConferencia when none match. For example, items at Separado and
                // AguardandoConferencia yield AguardandoConferencia.
                SituacaoConferencia sitConferencia = SituacaoConferencia.NaoNecessitaDeConferencia;
                // Verifica se algum item está com divergências de conferência
                if (p.Itens.Where(x => x.SituacaoConferencia == SituacaoConferencia.ProblemasConferencia).Count() > 0)
                    sitConferencia = SituacaoConferencia.ProblemasConferencia;
                // Verifica se há algum item aguardando conferência
                else if (p.Itens.Where(x => x.SituacaoConferencia == SituacaoConferencia.AguardandoConferencia).Count() > 0)
                    sitConferencia = SituacaoConferencia.AguardandoConferencia;
                else if (p.Itens.Where(x => x.SituacaoConferencia == SituacaoConferencia.AguardandoConferencia).Count() > 0)
                    sitConferencia = SituacaoConferencia.AguardandoConferencia;
                // Verifica se há algum item com separação completada
                else if (p.Itens.Where(x => x.SituacaoConferencia == SituacaoConferencia.Separado).Count() > 0)
                    sitConferencia = SituacaoConferencia.Separado;

                // The order is saved only when the status changes, so calling again with the same
                // result writes no second history entry.
                if (p.SituacaoConferencia != (int)sitConferencia)
                {
                    p.SituacaoConferencia = (int)sitConferencia;
                    DomainBaseRepository<Pedido, IPedidoRepository>.Repository.SaveOrUpdate(p);
                    // History is recorded only when the new status is above
                    // NaoNecessitaDeConferencia, and not when it drops back to that value.
                    if (sitConferencia > SituacaoConferencia.NaoNecessitaDeConferencia)
                        DomainBaseRepository<HistoricoPedido, IHistoricoPedidoRepository>.Repository.Gerar(p, @"Pedido foi enviado para conferência sem impressão de ordem separação.");
                }

                return new Result<bool>
                {
                    HasError = false,
                    Data = true,
                    Error = null
                };
            }
            catch (Exception ex)
            {
                // Every exception, including the validation messages above, is returned as an
                // error result carrying its message, and nothing propagates to the caller.
                return new Result<bool>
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
        /// Marked to require a new transaction, separate from the caller's, for creating the lock
        /// record.
        /// </summary>
        [TransactionAttribute(TransactionPropagation.RequiresNew)]
        private bool CriarControleExclusividade(string IdPedidoOrigem, int OrigemPedido, int numeroProcessoParaLog)
        {
            try
            {
                // Without an external id, or with OrigemPedido below 7, no lock is taken and the
                // method returns true.
                if (!string.IsNullOrEmpty(IdPedidoOrigem) && OrigemPedido >= 7)
                {
                    // The key joins origin and id with a pipe. For example, origin 9 and id "A1"
                    // give "9|A1", always stored under type "PEDIDOECOMMERCE".
                    string registroASerControlado = OrigemPedido.ToString() + '|' + IdPedidoOrigem;
                    try
                    {
                        // validar se o controle existente está a mais de 5 minuots sem ser encerrado, isto possivelmente implica que houve um erro que nao liberou o controle, desta forma deleta o controle de exclusividade existente, somente se ambos os controles estiverem a mais de 5 minutos, caso contrario pode estar sendo importado o mesmo orcamento simultaneamente e neste caso nao poderia deletar o controle, nenhum dos 2
                        try
                        {
                            // Any failure in this lookup or removal is swallowed by the empty
                            // catch, so the insert below is still attempted.
                            LogHelper.Performance<OrcamentoService>($"processo={numeroProcessoParaLog} - Entrou CriarControleExclusividade - {IdPedidoOrigem} - {OrigemPedido}");

                            var controleDeExclusividadeExistente = DomainBaseRepository<ControleExclusividade, IControleExclusividadeRepository>.Repository.ConsultarControleDeExclusividade(registroASerControlado, "PEDIDOECOMMERCE");
                            // The age is measured against the database clock. A lock started at
                            // 10:00 counts as stale from 10:05 and is deleted before the insert.
                            if (controleDeExclusividadeExistente != null && DomainBaseRepository<Pedido, IPedidoRepository>.Repository.ObterDataHoraBancoDeDados() >= controleDeExclusividadeExistente.DtInicio.AddMinutes(5))
                            {
                                RemoverControleExclusividade(IdPedidoOrigem, OrigemPedido, numeroProcessoParaLog);
                            }
                        }
                        catch/*pode que no momento devido novo processo em paralelo nao exista registro porem pode validar que existe por conta da transacao anterior*/
                        {
                        }
                        // The record stores the session id, user oid and the "Estacao" credential
                        // value. An existing record for the same key makes this insert fail.
                        DomainBaseRepository<ControleExclusividade, IControleExclusividadeRepository>.Repository.InserirControleExclusividade(registroASerControlado, "PEDIDOECOMMERCE", IdPedidoOrigem, UsuarioLogado.Current.UserCredential.SessionId, UsuarioLogado.Current.UserCredential.OidUsuario, UsuarioLogado.Current.UserCredential.GetData<string>("Estacao"));

                    }
                    catch (Exception exc)
                    {
                        // Uses the innermost exception's message, falling back to the outer
                        // message when that one is empty.
                        var exceptionBase = exc.GetBaseException();
                        string erro = string.IsNullOrEmpty(exceptionBase.Message) ? exc.Message : exceptionBase.Message;
                        LogHelper.Error<OrcamentoService>($"processo={numeroProcessoParaLog} - OrcamentoService.Criar.InserirExclusividade() - {IdPedidoOrigem} - {OrigemPedido}" + erro, exc);

                        // A message containing "PRIMARY KEY", in any case, is read as another
                        // process already holding the lock. Any other failure is wrapped with its
                        // message.
                        if (erro.ToUpper().Contains("PRIMARY KEY"))
                            throw new DomainLayerException($"processo={numeroProcessoParaLog} - Pedido {IdPedidoOrigem} já está sendo importado em outro processo");
                        else
                            throw new DomainLayerException($"processo={numeroProcessoParaLog} - Não foi possível definir exclusividade para importar pedido. Erro: " + erro);

                    }
                }
                // Returns true both when the lock was inserted and when none applied, and failures
                // throw rather than return false.
                return true;
            }
            finally
            {
                // The exit entry is logged on every path, including when a DomainLayerException is
                // thrown.
                LogHelper.Performance<OrcamentoService>($"processo={numeroProcessoParaLog} - Saiu CriarControleExclusividade - {IdPedidoOrigem} - {OrigemPedido}");
            }
        }

        /// <summary>
        /// Marked to require a new transaction for deleting the lock record.
        /// </summary>
        [TransactionAttribute(TransactionPropagation.RequiresNew)]
        private static void RemoverControleExclusividade(string IdPedidoOrigem, int OrigemPedido, int numeroProcessoParaLog)
        {
            // Uses the same guard and key format as CriarControleExclusividade, so it deletes
            // exactly the record that method inserts.
            if (!string.IsNullOrEmpty(IdPedidoOrigem) && OrigemPedido >= 7)
            {
                try
                {
                    LogHelper.Performance<OrcamentoService>($"processo={numeroProcessoParaLog} - Entrou RemoverControleExclusividade - {IdPedidoOrigem} - {OrigemPedido}");
                    DomainBaseRepository<ControleExclusividade, IControleExclusividadeRepository>.Repository.ExcluirControleExclusividade(OrigemPedido.ToString() + '|' + IdPedidoOrigem, "PEDIDOECOMMERCE");
                }
                catch (Exception exc)
                {
                    // Failures are only logged and swallowed. When a stale lock cannot be removed,
                    // the following insert hits the existing key and reports the order as already
                    // being imported.
                    var exceptionBase = exc.GetBaseException();
                    string erro = string.IsNullOrEmpty(exceptionBase.Message) ? exc.Message : exceptionBase.Message;
                    LogHelper.Error<OrcamentoService>($"processo={numeroProcessoParaLog} - OrcamentoService.Criar.ExcluirExclusividade() - {IdPedidoOrigem} - {OrigemPedido} -- " + erro, exc);
                }
                finally
                {
                    LogHelper.Performance<OrcamentoService>($"processo={numeroProcessoParaLog} - Saiu RemoverControleExclusividade - {IdPedidoOrigem} - {OrigemPedido}");
                }
            }
        }

        /// <summary>
        /// Checks run only when an order is given and its client code is above 7. A null Cliente
        /// makes the comparison false and skips them.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        private void ValidarSeGravouCorretamente(Entidades.Venda.Orcamento.Orcamento orcamentoImportado, string identificadorClienteValidacao, string nomeClienteValidacao, string codigoRoteiroValidacao, int numeroProcesso)
        {
            if (orcamentoImportado != null)
            {
                if (orcamentoImportado.Cliente?.Codigo > 7)
                {
                    var clienteValidacao = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.Obter(orcamentoImportado.Cliente.Codigo, true);
                    // The else binds to the document check, so the name is compared only when the
                    // person was found and its CPF/CNPJ matches. A document mismatch throws, while
                    // a name mismatch, ignoring case and surrounding spaces, is only logged.
                    if (clienteValidacao != null)
                        if (clienteValidacao.CpfCnpj.RemoveFormatacaoCpfCNpj() != identificadorClienteValidacao.RemoveFormatacaoCpfCNpj())
                            throw new DomainLayerException($"processo={numeroProcesso} - Foi importado Cliente Errado - Orçamento= {orcamentoImportado.Numero} - OID Cliente={orcamentoImportado.Cliente.Oid} - Cpf/Cnpj Esperado={identificadorClienteValidacao} - Cpf/Cnpj Importado={clienteValidacao.CpfCnpj}");
                        else if (clienteValidacao.Nome.ToLower().Trim() != nomeClienteValidacao.ToLower().Trim())
                            LogHelper.Performance<OrcamentoService>($"processo={numeroProcesso} - Foi importado Cliente Errado - Orçamento= {orcamentoImportado.Numero} - OID Cliente={orcamentoImportado.Cliente.Oid} - Nome Esperado={nomeClienteValidacao} - Nome Importado={clienteValidacao.Nome}");
                }
            }
        }
    }
}
