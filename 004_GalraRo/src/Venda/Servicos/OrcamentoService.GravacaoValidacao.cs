/*
 * Saves and validates sales quotes that are looked up by a string identifier, and returns them as
 * contracts. Most methods follow the same path: load the quote with
 * _ObterOrcamentoPeloIdentificador, call a mutating method on the entity, then map the entity to a
 * contract with Transform. ValidarOrcamento is the complex part. It clears the load-capacity
 * pending permission, then checks route load capacity item by item through ICapacidadeCargaService
 * and gathers at most one warning. Finally it runs the entity's Validar and copies the branch,
 * route and dates it found onto the result. CalendarioCapacidadeCarga uses the same availability
 * call to colour each day of a month, and the pending/release methods at the end are also called
 * by ValidarOrcamento.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Contracts;
using GalraRo.Domain.Orcamento.Contracts.CapacidadeCarga;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda.Orcamento;
using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
using GalraRo.Integracao.Contratos;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Security;
using GalraRo.Spring.Data;
using GalraRo.Spring.Services;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Endereco;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        /// <summary>
        /// Salvar dados do cliente no orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do Orçamento</param>
        /// <param name="clienteContract">Cliente para salvar</param>
        /// <returns>Cliente Atualizado</returns>
        public ClienteContract SalvarCliente(string identificadorOrcamento, ClienteContract clienteContract)
        {
            // Locks are nested in a fixed order: service instance, identifier string, incoming
            // contract, then the chosen client entity. Any other code that locks the same objects
            // must use this order or the two can deadlock.
            lock (this)
            {
                lock (identificadorOrcamento)
                {
                    lock (clienteContract)
                    {
                        var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
                        try
                        {
                            // Picks the client to update. The quote's current client wins if its
                            // Codigo is non-zero. Otherwise the client is loaded by the contract's
                            // Codigo, and if that is also zero a new empty entity is used.
                            // Example: a quote with no client and a contract with Codigo 123 loads
                            // client 123 from the repository.
                            var clienteOrcamento = orcamento.Cliente != null && orcamento.Cliente.Codigo != 0
                                                    ? orcamento.Cliente
                                                    : clienteContract.Codigo != 0
                                                            ? ClienteOrcamento.Repository.ObterCliente(clienteContract.Codigo)
                                                            : new Entidades.Cliente.Cliente();

                            lock (clienteOrcamento)
                            {
                                bool clienteSalvoComSucesso = false;
                                // SalvarCliente reports success through the out flag, and that
                                // flag goes to AtualizarCliente as its last argument. The warning
                                // argument is the inverse of _SilenciarWarning.
                                clienteOrcamento.SalvarCliente(clienteContract, out clienteSalvoComSucesso);
                                orcamento.AtualizarCliente(clienteOrcamento.Codigo, false, null, null, !_SilenciarWarning, "", clienteSalvoComSucesso);
                                // Addresses are refreshed only after the quote has been pointed at
                                // the saved client's code.
                                orcamento.AtualizarEnderecos();

                                var cliente = clienteOrcamento.Transform<ClienteContract>();
                                return cliente;
                            }
                        }
                        catch (Exception ex1)
                        {
                            // Adds the session id and user name to the exception's Data. The inner
                            // catch discards any failure here, such as no logged-in user or a
                            // "UserMessage" key already present, which makes IDictionary.Add
                            // throw. The original exception is therefore still the one rethrown.
                            try
                            {
                                ex1.Data.Add("UserMessage", "oidSessaoAplivativo:" + UsuarioLogado.Current.IdSessao.ToString() +
                                           " - Usuario:" + UsuarioLogado.Current.NomeUsuario);
                            }
                            catch (Exception)
                            {
                            }
                            // ObterCliente is called on the quote before the rethrow. The bare
                            // throw keeps the original stack trace.
                            orcamento.ObterCliente();
                            throw;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Salvar dados do cliente no orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do Orçamento</param>
        /// <param name="clienteContract">Cliente para salvar</param>
        /// <returns>Cliente Atualizado</returns>
        public ClienteContract SalvarClienteNaoCadastrado(string identificadorOrcamento, ClienteContract clienteContract)
        {
            // Unlike SalvarCliente, this path takes no locks, and the rules object applies the
            // unregistered client to the quote.
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            Orcamento.Rules.AtualizarClienteNaoCadastrado(orcamento, clienteContract);

            orcamento.AtualizarEnderecos();


            // The result is built from the quote's client after the update, not from the incoming
            // contract.
            var cliente = orcamento.Cliente.Transform<ClienteContract>();
            return cliente;
        }



        public SalvarEnderecoOrcamentoContract SalvarEndereco(string identificadorOrcamento, IList<EnderecoContract> enderecos)
        {
            // Totals are recomputed right after the address change and before mapping, so the
            // returned contract reflects both.
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.AtualizarEnderecos(enderecos);
            orcamento.AtualizarTotais();

            return orcamento.Transform<SalvarEnderecoOrcamentoContract>();
        }

        public DadosFaturamentoOutrasSaidasContract SalvarDadosFaturamentoOutrasSaidas(string identificadorOrcamento, DadosFaturamentoOutrasSaidasContract dadosFaturamento)
        {
            // Thin delegate: the entity applies the billing data for other outbound movements, and
            // the updated quote is mapped back.
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.AtualizarDadosFaturamentoOutrasSaidas(dadosFaturamento);

            return orcamento.Transform<DadosFaturamentoOutrasSaidasContract>();
        }


        public DadosDestinoTransferenciaContract SalvarDadosFaturamentoTransferencia(string identificadorOrcamento, DadosDestinoTransferenciaContract dadosDestinoTransferencia)
        {
            // Same pattern as above, for the transfer destination data.
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.AtualizarDadosFaturamentoTransferencia(dadosDestinoTransferencia);

            return orcamento.Transform<DadosDestinoTransferenciaContract>();
        }





        /// <summary>
        /// Salva o orçamento que estava em edição no aplicativo.
        /// </summary>
        /// <param name="orcamentoContract">Orçamento para ser salvo.</param>
        public OrcamentoContract SalvarOrcamento(OrcamentoContract orcamentoContract)
        {
            // Loads the quote with Orcamento.Obter(..., true) instead of the shared lookup helper.
            var orcamento = Orcamento.Obter(orcamentoContract.IdentificadorOrcamento, true);

            // The client's answers to the inconsistency questions are applied before Salvar, so
            // the save sees them.
            orcamento.ResponderPerguntas(orcamentoContract.Inconsistencias);


            orcamento.Salvar();

            return orcamento.Transform<OrcamentoContract>();
        }

        public SalvarProfissionaisContract SalvarProfissionais(string identificadorOrcamento, IList<ProfissionalContract> profissionais)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.SalvarProfissionais(profissionais);

            return orcamento.Transform<SalvarProfissionaisContract>();
        }

        /// <summary>
        /// Realiza a aplicação do desconto, porém não persiste os dados no banco.
        /// </summary>
        /// <param name="simularDesconto">Simular desconto e os totalizadores.</param>
        /// <returns>Totalizadores atualizados.</returns>
        public SimularDescontoItemOrcamentoContract SimularDescontoItemOrcamento(SimularDescontoItemOrcamentoContract simularDesconto)
        {
            // If no item matches CodigoObjetoItem, the null-conditional call returns null to the
            // caller instead of a contract.
            var orcamento = Orcamento.Obter(simularDesconto.IdentificadorOrcamento, true);
            var item = orcamento.ObterItemOrcamentoPorCodigoObjetoItem(simularDesconto.CodigoObjetoItem);
            return item?.SimularDesconto(simularDesconto.Preco, simularDesconto.PercentualDesconto, simularDesconto.PercentualBonificacao, simularDesconto.PercentualDescontoGeralOrcamento);
        }

        public ValidarOrcamentoContract Validar(int numeroOrcamento, string senhaVendedor)
        {
            // Looks up inconsistencies by quote number and seller password, with an empty third
            // argument. If the list is null, null is passed to RetornarInconsistencias.
            var orcamento = Orcamento.Repository.ListarInconsistencias(numeroOrcamento, senhaVendedor, string.Empty);
            return RetornarInconsistencias(orcamento.Inconsistencias?.TransformList<TipoInconsistenciaContract>());
        }

        public ValidarOrcamentoContract ValidarOrcamento(string identificadorOrcamento)
        {
            // Each validation first removes this pending permission. Only the branch that finds an
            // unreleased fit date for the same date and branch adds it back.
            RemoverPendencia(identificadorOrcamento, "TIPO_LIBERACAO_LIBERA_CAPACIDADE_CARGA_INDISPONIVEL");
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // The list must not be null because the branches below call Any on it.
            if (orcamento.DataEncaixeCapacidadeCarga == null)
                orcamento.DataEncaixeCapacidadeCarga = new List<Domain.Orcamento.Contracts.Venda.Orcamento.CapacidadeCarga.DataEncaixeCapacidadeCarga>();

            // Reset on every call. Only the branches that want the calendar shown set it to true
            // again.
            orcamento.CalendarioCapacidadeCarga = false;
            ValidarOrcamentoContract validarOrcamento;
            // Only quotes in ApenasOrcandoNaoFazReservaEstoque (simulation) or CalculoIncompleto are validated. Any other state returns
            // an empty contract, which still receives the situation list below.
            if (orcamento.Situacao != SituacaoVenda.ApenasOrcandoNaoFazReservaEstoque && orcamento.Situacao != SituacaoVenda.CalculoIncompleto)
            {
                validarOrcamento = new ValidarOrcamentoContract();
            }
            else
            {
                // Pedidos com mesma data prevista de entrega, caso a capacidade de carga 
                // para a data exceder, será agrupado para mostrar a data de disponibilidade da rota.

                CapacidadeCargaContract resposta = null;
                // These values live outside the item loop and end up on the returned contract. If
                // no item is checked they stay empty, and the list holds at most one warning
                // because every branch that adds one also breaks out of the loop.
                List<string> avisosAtualizados = new List<string>();

                string FilialCapacidadeCarga = "";
                string Roteiro = "";
                string DataPrevista = "";
                string DataSugerida = "";
                // The carrier is reloaded on each validation. Its CodigoRoteiroEntrega decides
                // whether any item is checked at all.
                orcamento.Transportadora = Orcamento.Repository.ObterTransportadora(orcamento);
                // Capacity checks run only when all three gates hold: the item list is not null,
                // parameter UTILIZA_GERENCIAMENTO_CAPACIDADE_CARGA is "S", and the first character
                // of the operation type's HierarquiaNumero is '2'.
                if (orcamento.ItensOrcamento_(false) != null && Parametro.Obter("UTILIZA_GERENCIAMENTO_CAPACIDADE_CARGA") == "S" && ((TipoOperacao)orcamento.TPO).HierarquiaNumero[0] == '2')
                {
                    foreach (Entidades.Venda.Orcamento.ItemOrcamento itensOrcamento in orcamento.ItensOrcamento_(false))
                    {
                        // A new service context is created for each item. The using block disposes
                        // it on every exit, including continue and break.
                        using (var cargaService = new ServiceContext<GalraRo.Application.Orcamento.Interfaces.CapacidadeCarga.ICapacidadeCargaService>())
                        {
                            // Availability is asked only for items with delivery type "F" on a
                            // quote in ApenasOrcandoNaoFazReservaEstoque with a delivery route. For any other item,
                            // resposta and the branch and date strings keep the values from the
                            // last item that was checked, and the branches below act on those.
                            if (!string.IsNullOrEmpty(orcamento.Transportadora.CodigoRoteiroEntrega) && itensOrcamento.CodigoTipoEntrega == "F" && orcamento.Situacao == SituacaoVenda.ApenasOrcandoNaoFazReservaEstoque)
                            {
                                Roteiro = orcamento.Transportadora.CodigoRoteiroEntrega;
                                // Branch choice for the capacity lookup. With no pickup branch,
                                // the quote's branch is used. With a pickup branch and no transfer
                                // branch, billing type "1" uses the pickup branch and any other
                                // type uses the quote's branch. With both set, billing type "1"
                                // uses the transfer branch. Example: pickup X, transfer Y, type
                                // "1" gives Y.
                                if (string.IsNullOrEmpty(itensOrcamento.CodigoFilialRetirada))
                                {
                                    FilialCapacidadeCarga = itensOrcamento.Orcamento.Filial.Codigo;
                                }

                                if (!string.IsNullOrEmpty(itensOrcamento.CodigoFilialRetirada) && string.IsNullOrEmpty(itensOrcamento.CodigoFilialTransferencia))
                                {
                                    if (itensOrcamento.CodigoTipoFaturamento == "1")
                                        FilialCapacidadeCarga = itensOrcamento.CodigoFilialRetirada;
                                    else
                                        FilialCapacidadeCarga = itensOrcamento.Orcamento.Filial.Codigo;
                                }
                                if (!string.IsNullOrEmpty(itensOrcamento.CodigoFilialRetirada) && !string.IsNullOrEmpty(itensOrcamento.CodigoFilialTransferencia))
                                {
                                    if (itensOrcamento.CodigoTipoFaturamento == "1")
                                        FilialCapacidadeCarga = itensOrcamento.CodigoFilialTransferencia;
                                    else
                                        FilialCapacidadeCarga = itensOrcamento.Orcamento.Filial.Codigo;
                                }
                                // Date choice: the item's own dates are used first, with
                                // DataPrevisaoEntrega preferred over DataMarcadaEntrega. Only when
                                // the item has neither does the code fall back to the quote's
                                // dates, with the same preference. The result is kept as a short
                                // date string and parsed back with ToDateTime wherever it is used.
                                if (!itensOrcamento.DataPrevisaoEntrega.HasValue && !itensOrcamento.DataMarcadaEntrega.HasValue)
                                {
                                    DataPrevista = !itensOrcamento.Orcamento.DataPrevisaoEntrega.HasValue ? itensOrcamento.Orcamento.DataMarcadaEntrega.ToDateTime().ToShortDateString() : itensOrcamento.Orcamento.DataPrevisaoEntrega.ToDateTime().ToShortDateString();
                                }
                                else
                                {
                                    DataPrevista = !itensOrcamento.DataPrevisaoEntrega.HasValue ? itensOrcamento.DataMarcadaEntrega.ToDateTime().ToShortDateString() : itensOrcamento.DataPrevisaoEntrega.ToDateTime().ToShortDateString();
                                }

                                // The availability answer drives the branches below through
                                // Resposta, FilialDataComCadastroCapacidade,
                                // PedirSenhaLiberarDisponibilidade, BloquearDataPrevista and
                                // ExisteEncaixe.
                                resposta = cargaService.Service.VerificarDisponibilidadeCapacidadeDeCarga(new VerificarDisponibilidadeContract
                                {
                                    Filial = FilialCapacidadeCarga,
                                    DataPrevisao = DataPrevista.ToDateTime(),
                                    Rota = orcamento.Transportadora.CodigoRoteiroEntrega
                                });


                            }

                            // For a quote that already has a number, an item whose chosen date
                            // equals the date returned for that quote number and item code is
                            // skipped. The calendar flag is cleared and none of the outcome
                            // branches run for it.
                            if (orcamento.Numero != null && orcamento.Numero != 0)
                            {
                                if (DataPrevista != string.Empty && DataPrevista.ToDateTime() == ObterDataPrevistaOuDataMarcadaItemOrcamento(orcamento.Numero, itensOrcamento.CodigoItemOrcamento))
                                {
                                    orcamento.CalendarioCapacidadeCarga = false;
                                    continue;
                                }
                            }

                            // The outcomes are tested in order and only the first match applies.
                            // "Available but the branch and date have no capacity record" shows
                            // the calendar, adds a warning and stops the loop. "Available with a
                            // record" is the only outcome that lets the loop go on to the next
                            // item.
                            if (resposta != null && resposta.Resposta && !resposta.FilialDataComCadastroCapacidade)
                            {
                                // Atribuir data incial que capacidade de carga não possuí cadastro
                                orcamento.CalendarioCapacidadeCarga = true;
                                avisosAtualizados.Add("Não localizado cadastro de capacidade de carga para as datas: <b>Filial:</b> " + FilialCapacidadeCarga + " | <b>Data Prevista:</b> " + DataPrevista.ToDateTime().ToString("dd/MM/yyyy"));
                                Roteiro = orcamento.Transportadora.CodigoRoteiroEntrega;
                                DataPrevista = DataPrevista.ToDateTime().ToShortDateString();
                                // The suggested date is the next availability the service finds
                                // for the same branch and route, starting from the chosen date.
                                DataSugerida = cargaService.Service.ProximaDisponibilidadeCapacidadeDeCarga(new VerificarDisponibilidadeContract
                                {
                                    Filial = FilialCapacidadeCarga,
                                    DataPrevisao = DataPrevista.ToDateTime(),
                                    Rota = orcamento.Transportadora.CodigoRoteiroEntrega
                                });

                                break;
                            }
                            else if ((resposta != null && resposta.Resposta && resposta.FilialDataComCadastroCapacidade))
                            {
                                orcamento.CalendarioCapacidadeCarga = false;

                            }
                            else if (resposta != null && !resposta.Resposta && resposta.PedirSenhaLiberarDisponibilidade && !orcamento.DataEncaixeCapacidadeCarga.Any(dt => dt.Data == DataPrevista.ToDateTime().ToString("dd/MM/yyyy") && dt.Filial == FilialCapacidadeCarga))
                            {
                                // Se nao tiver capacidade de carga na rota e gerenciamento estiver ativo e
                                // Editar ou incluir mesma rota, filial e data no gerenciamento o aplicaivo irá salvar o orçamento.
                                // Não atribuir data de disponibilidade do último dia para mostrar calendário com capacidade indisponibilizado na rota.

                                orcamento.CalendarioCapacidadeCarga = true;
                                // Reached when the service asks for a password and
                                // DataEncaixeCapacidadeCarga has no entry for this date and
                                // branch. The date is compared as "dd/MM/yyyy" text against each
                                // entry's Data. The calendar is shown and the next available date
                                // is suggested.
                                avisosAtualizados.Add("Data de entrega " + DataPrevista.ToDateTime().ToString("dd/MM/yyyy") + " com capacidade de carga indisponível.");
                                Roteiro = orcamento.Transportadora.CodigoRoteiroEntrega;
                                DataSugerida = cargaService.Service.ProximaDisponibilidadeCapacidadeDeCarga(new VerificarDisponibilidadeContract
                                {
                                    Filial = FilialCapacidadeCarga,
                                    DataPrevisao = DataPrevista.ToDateTime(),
                                    Rota = orcamento.Transportadora.CodigoRoteiroEntrega
                                });

                                break;

                            }
                            else if (resposta != null && !resposta.Resposta && resposta.PedirSenhaLiberarDisponibilidade && orcamento.DataEncaixeCapacidadeCarga.Any(dt => dt.Data == DataPrevista.ToDateTime().ToString("dd/MM/yyyy") && dt.Filial == FilialCapacidadeCarga && dt.Liberado == false))
                            {

                                // Reached when a matching fit-date entry exists but is not yet
                                // released. No calendar is shown. Instead, any existing release is
                                // removed and the pending permission is added, which the removal
                                // at the start of the next ValidarOrcamento call undoes.
                                orcamento.CalendarioCapacidadeCarga = false;

                                RemoverLiberacao(orcamento.IdentificadorOrcamento, "TIPO_LIBERACAO_LIBERA_CAPACIDADE_CARGA_INDISPONIVEL");
                                AdicionarPendencia(orcamento.IdentificadorOrcamento, "TIPO_LIBERACAO_LIBERA_CAPACIDADE_CARGA_INDISPONIVEL", "", "CAPACIDADE CARGA", "Libera inclusão de pedidos em data com capacidade de carga indisponível", 2, false);
                                avisosAtualizados.Add("Data de entrega " + DataPrevista.ToDateTime().ToString("dd/MM/yyyy") + " com capacidade de carga indisponível.");

                                break;
                            }

                            else if (resposta != null && !resposta.Resposta && resposta.BloquearDataPrevista && resposta.ExisteEncaixe)
                            {
                                // The date is blocked and the number of fit-in orders for it is
                                // already used up, so the calendar is shown with a specific
                                // warning and a suggested date.
                                orcamento.CalendarioCapacidadeCarga = true;
                                avisosAtualizados.Add("Data indisponível. O número de pedidos como encaixe para esta data já foi atingido.");
                                Roteiro = orcamento.Transportadora.CodigoRoteiroEntrega;
                                DataPrevista = DataPrevista.ToDateTime().ToShortDateString();
                                DataSugerida = cargaService.Service.ProximaDisponibilidadeCapacidadeDeCarga(new VerificarDisponibilidadeContract
                                {
                                    Filial = FilialCapacidadeCarga,
                                    DataPrevisao = DataPrevista.ToDateTime(),
                                    Rota = orcamento.Transportadora.CodigoRoteiroEntrega
                                });
                                break;
                            }
                            else if (resposta != null && !resposta.Resposta && resposta.BloquearDataPrevista && !resposta.ExisteEncaixe)
                            {
                                // The date is blocked and no fit-in is possible. The same steps as
                                // the previous branch run, with the generic unavailable-capacity
                                // warning.
                                orcamento.CalendarioCapacidadeCarga = true;
                                avisosAtualizados.Add("Data de entrega " + DataPrevista.ToDateTime().ToString("dd/MM/yyyy") + " com capacidade de carga indisponível.");
                                Roteiro = orcamento.Transportadora.CodigoRoteiroEntrega;
                                DataPrevista = DataPrevista.ToDateTime().ToShortDateString();
                                DataSugerida = cargaService.Service.ProximaDisponibilidadeCapacidadeDeCarga(new VerificarDisponibilidadeContract
                                {
                                    Filial = FilialCapacidadeCarga,
                                    DataPrevisao = DataPrevista.ToDateTime(),
                                    Rota = orcamento.Transportadora.CodigoRoteiroEntrega
                                });
                                break;
                            }
                        }
                    }
                }


                // The gathered warnings go into the entity's validation. The four capacity fields
                // are then set on the mapped contract, overwriting whatever Transform put there.
                orcamento.Validar(false, avisosAtualizados);
                validarOrcamento = orcamento.Transform<ValidarOrcamentoContract>();
                validarOrcamento.FilialCapacidadeCarga = FilialCapacidadeCarga;
                validarOrcamento.Roteiro = Roteiro;
                validarOrcamento.DataPrevista = DataPrevista;
                validarOrcamento.NovaDataPrevisaoEntrega = DataSugerida;
            }

            if (validarOrcamento != null)
            {
                // The situation list is attached in both paths, including quotes in states that
                // skip validation and get an empty contract.
                validarOrcamento.Situacoes = ListarSituacoesOrcamento(identificadorOrcamento);
            }
            return validarOrcamento;
        }

        /// <summary>
        /// Returns one colour entry per day, from today to the end of the month that contains data.
        /// The identifier, filial and roteiro come from the caller.
        /// </summary>
        public List<CalendarioDataCoresContract> CalendarioCapacidadeCarga(string identificadorOrcamento, string data, string dataPrevista, string filial, string roteiro)
        {

            List<CalendarioDataCoresContract> calendarioDataCoresContracts = new List<CalendarioDataCoresContract>();
            CapacidadeCargaContract resposta = null;
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // Covers the whole month of the given date. Example: a data in mid-March gives 01/03
            // to 31/03.
            var start = new DateTime(data.ToDateTime().Year, data.ToDateTime().Month, 1);
            var end = start.AddMonths(1).AddDays(-1);
            data = start.ToShortDateString();
            while (data.ToDateTime() <= end)
            {
                // Only days later than this moment minus 24 hours get an entry, so today is
                // included and earlier days of the month are left out.
                if (data.ToDateTime() > DateTime.Now.AddDays(-1))
                {
                    using (var cargaService = new ServiceContext<GalraRo.Application.Orcamento.Interfaces.CapacidadeCarga.ICapacidadeCargaService>())
                    {
                        resposta = cargaService.Service.VerificarDisponibilidadeCapacidadeDeCarga(new VerificarDisponibilidadeContract
                        {
                            Filial = filial,
                            DataPrevisao = data.ToDateTime(),
                            Rota = roteiro
                        });
                    }
                    // Colour rule: blue when the date is available and has a capacity record, red
                    // when it is not available, and green when it is available but has no record.
                    if (resposta.Resposta && resposta.FilialDataComCadastroCapacidade)
                    {
                        calendarioDataCoresContracts.Add(new CalendarioDataCoresContract
                        {
                            data = data,
                            backgroundcolor = "blue",
                            color = "#FFF"
                        });

                    }
                    else if (!resposta.Resposta)
                    {
                        calendarioDataCoresContracts.Add(new CalendarioDataCoresContract
                        {
                            data = data,
                            backgroundcolor = "red",
                            color = "#FFF"
                        });
                    }
                    else
                    {
                        calendarioDataCoresContracts.Add(new CalendarioDataCoresContract
                        {
                            data = data,
                            backgroundcolor = "green",
                            color = "#FFF"
                        });
                    }
                }
                // Moves forward one day by converting the string to a date and back. The loop ends
                // once the value passes the month's last day.
                data = data.ToDateTime().AddDays(1).ToShortDateString();
            }
            return calendarioDataCoresContracts;

        }




        public ValidarOrcamentoContract ValidarSemPerguntas(OrcamentoContract orcamento)
        {
            // Works only from the inconsistencies in the incoming contract, without loading the
            // quote. The contract's SequencialAlteracao is copied onto the result.
            var retorno = RetornarInconsistencias(orcamento.Inconsistencias);
            retorno.SequencialAlteracao = orcamento.SequencialAlteracao;
            return retorno;
        }

        public bool VendedorPermitidoAlterarVendedorRelacionadoCliente(string codigoVendedor, string identificadorOrcamento)
        {
            // An empty identifier always allows the change and skips the quote lookup.
            if (string.IsNullOrEmpty(identificadorOrcamento))
            {
                return true;
            }
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            return orcamento.VendedorPermitidoAlterarVendedorRelacionadoCliente(codigoVendedor);
        }

        /// <summary>
        /// Retorna os itens pendentes no estoque de um orçamento relacionado a um pedido de venda.
        /// Metodo pertence a milestone 09-05-17.
        /// </summary>
        /// <param name="numeroOrcamento">Número do orçamento de onde vieram os itens do pedido de venda</param>
        /// <returns>Itens pendentes de um determinado orçamento</returns>
        public IList<ItemOrcamentoContract> ObterItensPendenteOrcamento(int numeroOrcamento)
        {
            // Returns null instead of an empty list when the repository returns null.
            var itensOrc = Entidades.Venda.ItemPedido.Repository.ListarItensPendenteEstoque(numeroOrcamento);

            return (itensOrc != null) ? itensOrc.TransformList<ItemOrcamentoContract>() : null;
        }

        public ClienteContract ValidarObterClienteNaoCadastrado(string identificadorOrcamento, string cpfCnpj)
        {
            //Faço esta validação novamente principalmente, para casos que o cliente retorna vindo do servidor como cliente não cadastrado.
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // Delegates the CPF/CNPJ check and lookup to the quote entity and returns its result
            // as is.
            return orcamento.ValidarObterClienteNaoCadastrado(cpfCnpj);
        }
        #region Clientes
        /// <summary>
        /// Salva cadastro simplificado do indicador
        /// </summary>
        /// <param name="indicadorContract">Indicador a ser salvo</param>
        /// <returns>Indicador retorna já com o código e dígito verificador</returns>
        [global::Spring.Transaction.Interceptor.Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public ClienteContract SalvarIndicador(ClienteContract indicadorContract)
        {
            try
            {

                // Uses the existing client for the contract's code, or a new entity when the
                // repository returns null. The three saves run in this order inside the
                // method-level transaction with ReadUncommitted isolation that the Spring
                // Transaction attribute declares.
                var indicador = Entidades.Cliente.Cliente.Repository.ObterCliente(indicadorContract.Codigo) ?? new Entidades.Cliente.Cliente();
                indicador.SalvarIndicador(indicadorContract);
                indicador.SalvarDadosAdicionaisIndicador(indicadorContract);
                indicador.SalvarAcompanhamentoIndicador();

                return indicador.Transform<ClienteContract>();
            }
            catch (Exception ex1)
            {
                try
                {
                    // Same session and user tagging as in SalvarCliente; any failure while tagging
                    // is discarded so the original exception is rethrown.
                    ex1.Data.Add("UserMessage", "oidSessaoAplivativo:" + UsuarioLogado.Current.IdSessao.ToString() +
                            " - Usuario:" + UsuarioLogado.Current.NomeUsuario);
                }
                catch (Exception)
                {
                }
                throw;
            }


        }

        #endregion
        #region Permissões
        /// <summary>
        /// Privilégio gravado na tabela OPERACOES do orçamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do Orçamento</param>
        /// <param name="tipoPermissao">Tipo Privilégio Advertência Código</param>
        /// <param name="mensagemPermissao">Mensagem ao criar privilégio, mensagem exibida no caso de advertência</param>
        /// <param name="modulo">Inconsistência Módulo</param>
        /// <param name="mensagem">Inconsistência Mensagem</param>
        /// <param name="cor">Inconsistência Cor</param>
        /// <param name="motivoObrigatorio">Inconsistência Motido Obrigatório</param>
        public bool AdicionarPendencia(string identificadorOrcamento, string tipoPermissao, string mensagemPermissao, string modulo, string mensagem, int cor, bool motivoObrigatorio)
        {
            // Thin delegate; the returned bool comes straight from the entity. ValidarOrcamento
            // calls it to register the load-capacity pending permission.
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            return orcamento.AdicionarPendencia(tipoPermissao, mensagemPermissao, modulo, mensagem, cor, motivoObrigatorio);
        }
        
        public bool RemoverPendencia(string identificadorOrcamento, string tipoPermissao)
        {
            // Thin delegate to the entity. ValidarOrcamento calls it first to clear the
            // load-capacity pending permission before checking capacity again.
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            return orcamento.RemoverPendencia(tipoPermissao);
        }

        public bool RemoverLiberacao(string identificadorOrcamento, string tipoPermissao)
        {
            // Thin delegate to the entity. ValidarOrcamento calls it to drop an earlier release
            // before adding the pending permission back.
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            return orcamento.RemoverLiberacao(tipoPermissao);
        }

        #endregion
    }
}
