/*
 * Stores routing events that arrive through a WCF service and gives them back to consumers. Gravar
 * first checks that the event's romaneio is known, either by an exact order, shipment and romaneio
 * match or by any order on that romaneio. If neither matches, it builds a bare error record.
 * Otherwise it loads the record with the same internal event id and updates it, or it creates a
 * new one whose processing flags depend on CodigoEvento. ListarEventosNaoProcessados and
 * ObterIdUltimoEventoRoteirizador pass straight through to the event repository.
 */
namespace GalraRo.Integracao.Servicos
{
    using Contratos;
    using Core;
    using Domain.Orcamento.Contracts.Integracao;
    using Domain.Orcamento.Entities.Integracao;
    using GalraRo.Repositorios.Integracao;
    using global::Spring.Transaction.Interceptor;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.ServiceModel;
    using Newtonsoft.Json;
    using NHibernate.Cfg;
    using System;
    using Core.Logging;
    using GalraRo.Entidades.Venda.Faturamento;
    using GalraRo.Repositorios.Venda.Orcamento;
    using Spring.Data;

    /// <summary>
    /// PerCall gives each WCF request its own instance, so nothing is shared between calls;
    /// AddressFilterMode.Any accepts messages whatever their To address.
    /// </summary>
    [ServiceBehavior(
        AddressFilterMode = AddressFilterMode.Any,
        InstanceContextMode = InstanceContextMode.PerCall
    )]
    public class EventoRoteirizadorService : IEventoRoteirizadorService
    {
        #region IEventoRoteirizadorService Members

        /// <summary>
        /// ReadUncommitted lets the lookups below read rows that other transactions have not yet
        /// committed; the save at the end runs in this same transaction.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool Gravar(EventoRoteirizadorContract eventoRoteirizador)
        {
            LogHelper.Performance<EventoRoteirizadorService>("Ficha 408795 - EventoRoteirizadorService.Gravar - parametro =" + JsonConvert.SerializeObject(eventoRoteirizador));

            ControleRoteirizadorPedido controleRoteirizadorPedido = null;
            IList<ControleRoteirizadorPedido> listaRomaneio = null;
            // A romaneio id of zero counts as an error without any lookup. Erro is only ever set
            // to true here and is never cleared, so a caller that sends Erro = true also takes the
            // error branch.
            if (eventoRoteirizador.IdRomaneio == 0)
            {
                eventoRoteirizador.Erro = true;
            }
            else
            {
                //Obtem o pedido através do NumeroPedido, Remessa e IdRomaneio
                controleRoteirizadorPedido = DomainBaseRepository<ControleRoteirizadorPedido, IControleRoteirizadorPedidoRepository>.Repository.ObterPorPedidoRemessaRomaneio(eventoRoteirizador.NumeroPedido, eventoRoteirizador.Remessa, eventoRoteirizador.IdRomaneio);
                LogHelper.Performance<EventoRoteirizadorService>($"MANUT-584 ==>Gravar - ObterPorPedidoRemessaRomaneio Id={eventoRoteirizador.Id}NumeroPedido={eventoRoteirizador.NumeroPedido}, Remessa={eventoRoteirizador.Remessa}, IdRomaneio={eventoRoteirizador.IdRomaneio}");
                // When there is no exact match, the whole romaneio is tried as a fallback. In that
                // case controleRoteirizadorPedido stays null, which later stops the billed-item
                // lookup for NumeroCarga.
                if (controleRoteirizadorPedido == null)
                {
                    //Obtem a lista de pedidos pelo IdRomaneio
                    listaRomaneio = DomainBaseRepository<ControleRoteirizadorPedido, IControleRoteirizadorPedidoRepository>.Repository.ObterListaPorIdRomaneioRoteirizador(eventoRoteirizador.IdRomaneio);
                    LogHelper.Performance<EventoRoteirizadorService>($"MANUT-584 ==>Gravar - ObterListaPorIdRomaneioRoteirizador - eventoRoteirizador.IdRomaneio={eventoRoteirizador.IdRomaneio} - quantRegistro={listaRomaneio?.Count}");
                    if (listaRomaneio == null || listaRomaneio.Count == 0)
                        eventoRoteirizador.Erro = true;
                }
            }

            EventoRoteirizador evento;

            // An error record carries only the internal id, the event date (the current time when
            // the caller sent DateTime.MinValue) and all five flags set to 1. No existing record
            // is looked up first.
            if (eventoRoteirizador.Erro)
            {
                evento = new EventoRoteirizador()
                {
                    IdInternoEventoRoteirizador = eventoRoteirizador.IdInternoEventoRoteirizador,
                    DataEvento = eventoRoteirizador.DataEvento != DateTime.MinValue ? eventoRoteirizador.DataEvento : DateTime.Now,
                    AdicionarHistoricoExpedicao = 1,
                    AtualizarCanhotoNotaFiscal = 1,
                    AdicionarOcorrenciaSAM = 1,
                    ConfirmarEntregaExpedicao = 1,
                    AdicionarControleRoteirizadorNotaFiscal = 1
                };
            }
            else
            {
                //Verifica se já existe algum registro com o mesmo IdEvento, se existir irá atualizar, senão insere novo
                evento = DomainBaseRepository<EventoRoteirizador, IEventoRoteirizadorRepository>.Repository.ObterPorIdEventoRoteirizador(eventoRoteirizador.IdInternoEventoRoteirizador);
                LogHelper.Performance<EventoRoteirizadorService>("MANUT-584 ==>Gravar - ObterPorIdEventoRoteirizador evento=" + JsonConvert.SerializeObject(evento));
                // With no stored record, the contract is copied into a new entity. All five flags
                // start at 1 and each CodigoEvento rule below may clear some of them.
                if (evento == null)
                {
                    evento = eventoRoteirizador?.Transform<EventoRoteirizador>();
                    evento.AdicionarHistoricoExpedicao = 1;
                    evento.AtualizarCanhotoNotaFiscal = 1;
                    evento.AdicionarOcorrenciaSAM = 1;
                    evento.ConfirmarEntregaExpedicao = 1;
                    evento.AdicionarControleRoteirizadorNotaFiscal = 1;

                    LogHelper.Performance<EventoRoteirizadorService>($"MANUT-584 ==>Gravar - evento.CodigoEvento={evento.CodigoEvento}" );
                    try
                    {
                        // This reduces to CodigoEvento being one of 1, 2, 5, 6, 8, 9, 10 or 12.
                        // Those codes get no expedition history entry and no invoice routing
                        // control.
                        if (!(evento.CodigoEvento != 1 && 
                            evento.CodigoEvento != 2 && 
                            evento.CodigoEvento != 5 && 
                            evento.CodigoEvento != 6 && 
                            evento.CodigoEvento != 8 && 
                            evento.CodigoEvento != 9 && 
                            evento.CodigoEvento != 10) || 
                            evento.CodigoEvento == 12)
                        {
                            evento.AdicionarHistoricoExpedicao = 0;
                            evento.AdicionarControleRoteirizadorNotaFiscal = 0;
                        }

                        // Codes 20 and 21 skip the invoice stub update and the invoice routing
                        // control.
                        if (evento.CodigoEvento == 20 || evento.CodigoEvento == 21)
                        {
                            evento.AtualizarCanhotoNotaFiscal = 0;
                            evento.AdicionarControleRoteirizadorNotaFiscal = 0;
                        }

                        try
                        {
                            // This reduces to CodigoEvento being one of 5, 8, 9, 10 or 12. Those
                            // codes skip the SAM occurrence and also get a load number filled in.
                            if (!(evento.CodigoEvento != 5 && evento.CodigoEvento != 8 && evento.CodigoEvento != 9 && evento.CodigoEvento != 10) || evento.CodigoEvento == 12)
                            {
                                try
                                {
                                    evento.AdicionarOcorrenciaSAM = 0;
                                    evento.AdicionarControleRoteirizadorNotaFiscal = 0;

                                    var numeroCarga = evento.NumeroCarga;
                                    // The load number copied from the contract is kept unless the
                                    // caller sent zero or less. In that case it is taken from the
                                    // billed item's NumeroLista, but only when an exact order
                                    // match with IdItemPedido > 0 was found. Example: code 5,
                                    // NumeroCarga 0, IdItemPedido 77 gives the NumeroLista of the
                                    // billed item for 77.
                                    if (eventoRoteirizador.NumeroCarga <= 0 && controleRoteirizadorPedido != null && controleRoteirizadorPedido.IdItemPedido > 0)
                                    {
                                        var itemFaturado = DomainBaseRepository<ItemFaturado, IItemFaturadoRepository>.Repository.ObterPorItemPedido(controleRoteirizadorPedido.IdItemPedido, false);
                                        if (itemFaturado != null) numeroCarga = itemFaturado.NumeroLista;
                                    }
                                    evento.NumeroCarga = numeroCarga;                                    
                                }
                                catch (Exception e)
                                {
                                    // Each catch logs and rethrows, so one exception from the
                                    // billed-item lookup is logged as error 1, then 2, then 3
                                    // before it leaves Gravar.
                                    LogHelper.Performance<EventoRoteirizadorService>("MANUT-584 ==>Gravar - ocorreu erro 1 =" + e.Message + " - " + JsonConvert.SerializeObject(e));
                                    throw;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            LogHelper.Performance<EventoRoteirizadorService>("MANUT-584 ==>Gravar - ocorreu erro 2 =" + e.Message + " - " + JsonConvert.SerializeObject(e));
                            throw;
                        }

                        // Code 7 skips the delivery confirmation. The rules add up: for example,
                        // code 5 ends with only AtualizarCanhotoNotaFiscal and
                        // ConfirmarEntregaExpedicao still at 1.
                        if (evento.CodigoEvento == 7)
                        {
                            evento.ConfirmarEntregaExpedicao = 0;
                            evento.AdicionarControleRoteirizadorNotaFiscal = 0;
                        }

                        if (evento.CodigoEvento == 998 || evento.CodigoEvento == 999)
                            evento.AdicionarControleRoteirizadorNotaFiscal = 0;

                        // A new event has no processing date. The update branch, by contrast,
                        // stamps one from the database clock.
                        evento.DataProcessamento = null;
                    }
                    catch (Exception e)
                    {
                        LogHelper.Performance<EventoRoteirizadorService>("MANUT-584 ==>Gravar - ocorreu erro 3 =" + e.Message + " - " + JsonConvert.SerializeObject(e));
                        throw;
                    }
                }
                else
                {
                    // For an existing record the caller's flags overwrite the stored ones exactly
                    // as sent. The CodigoEvento rules above are not applied again here.
                    evento.AdicionarHistoricoExpedicao = eventoRoteirizador.AdicionarHistoricoExpedicao;
                    evento.AtualizarCanhotoNotaFiscal = eventoRoteirizador.AtualizarCanhotoNotaFiscal;
                    evento.AdicionarOcorrenciaSAM = eventoRoteirizador.AdicionarOcorrenciaSAM;
                    evento.ConfirmarEntregaExpedicao = eventoRoteirizador.ConfirmarEntregaExpedicao;
                    evento.AdicionarControleRoteirizadorNotaFiscal = eventoRoteirizador.AdicionarControleRoteirizadorNotaFiscal;
                    evento.DataEvento = eventoRoteirizador.DataEvento;
                    evento.DataProcessamento = DomainBaseRepository<EventoRoteirizador, IEventoRoteirizadorRepository>.Repository.ObterDataHoraBancoDeDados();
                }
            }

            LogHelper.Performance<EventoRoteirizadorService>("MANUT-584 ==>Gravar - evento=" + JsonConvert.SerializeObject(evento));

            // All three branches end in this single save. Failures come out as exceptions, so the
            // method never returns false.
            DomainBaseRepository<EventoRoteirizador, IEventoRoteirizadorRepository>.Repository.SaveOrUpdate(evento);

            return true;
        }

        public IList<EventoRoteirizadorContract> ListarEventosNaoProcessados()
        {
            IList<EventoRoteirizador> listaEventos = DomainBaseRepository<EventoRoteirizador, IEventoRoteirizadorRepository>.Repository.ListarEventosNaoProcessados();
            // A null list from the repository is returned as null, not as an empty list.
            return listaEventos?.TransformList<EventoRoteirizadorContract>();
        }

        public int ObterIdUltimoEventoRoteirizador()
        {
            return DomainBaseRepository<EventoRoteirizador, IEventoRoteirizadorRepository>.Repository.ObterIdUltimoEventoRoteirizador();
        }
        #endregion
    }
}
