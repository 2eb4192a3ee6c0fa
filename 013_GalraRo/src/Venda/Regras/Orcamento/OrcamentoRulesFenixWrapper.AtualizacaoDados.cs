/*
 * Pushes budget changes from the application into a dynamic remote budget instance and, for
 * several operations, reads the resulting state back into the local Orcamento entity. Each public
 * method that reaches its remote calls opens its own InvokeContext2 for the current user and
 * disposes it on exit. Inside it, the method makes calls, property writes or property reads
 * against orcamento.DynamicInstanceClass or a sub-object path such as oItens, oEndereco or oTpo.
 * Results mostly pass through ManageUserMessages before use. Several methods end with
 * orcamento.Atualizar(). The delivery and general-data updates reload the TPO fields through the
 * shared helper _CarregarTPOOrcamento, which reuses the caller's open context.
 */
namespace GalraRo.Venda.Regras.Orcamento
{
    using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using GalraRo.Comum;
    using GalraRo.Comum.Contratos;
    using GalraRo.Core;
    using GalraRo.Core.Exceptions;
    using GalraRo.Core.Enums;
    using GalraRo.Infrastructure.CC.Core;
    using GalraRo.Entidades.Comum;
    using GalraRo.Entidades.Venda.Orcamento;
    using GalraRo.Integracao.Fenix;
    using GalraRo.Venda.Contratos.Orcamento;
    using GalraRo.Cliente.Contratos;
    using GalraRo.Regras.Venda.Orcamento;
    
    using static GalraRo.Infrastructure.CC.Core.FunctionalUtils.FunctionalExtensions;

    public partial class OrcamentoRulesFenixWrapper : IOrcamentoRules
    {
        /// <summary>
        /// Looks up the item's remote instance by its Identificador in the oItens collection, then
        /// hands that instance the JSON and tipo. The string it returns is deserialized into a
        /// SimulacaoPrecoItemContract. Because of the null-conditional Pipe, a null string yields
        /// null rather than a deserialization attempt.
        /// </summary>
        public SimulacaoPrecoItemContract DefinirDadosSimulacaoPreco(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, string dadosSimulacaoJson, string tipo)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // The Guid returned here is the target instance for the next call, not the budget
                // itself.
                var itemInstance = ivk.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .ManageUserMessages();
                return ivk.CallInstanceMethod<string>(itemInstance, "DefinirDadosSimulacaoPreco", new object[] { dadosSimulacaoJson, tipo })
                    .ManageUserMessages()?.Pipe(DeserializeJson.Deserialize<SimulacaoPrecoItemContract>);
            }
        }

        /// <summary>
        /// Sets the customer on the remote budget, then calls Atualizar on the entity. userMessages
        /// is forwarded to ManageUserMessages so the caller controls how returned messages are
        /// handled. atualizarClienteMais is accepted but never read.
        /// </summary>
        public void AtualizaClienteOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, int codigoCliente, string senha = null, string senhaVendedorRelacionado = null, bool userMessages = true, bool atualizarClienteMais = false)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // MIGRAÇÃO - Nao`usar mais o atualizarClienteMais
                var retCliente = ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirCliente",
                    new object[] { codigoCliente, senha, senhaVendedorRelacionado });

                retCliente.ManageUserMessages(userMessages);

                // Atualizar runs only after the DefinirCliente result has gone through message
                // handling.
                orcamento.Atualizar();
            }
        }

        /// <summary>
        /// Copies the four billing fields for outgoing operations onto the remote budget one
        /// property at a time. Each write's messages are handled before the next write, and
        /// Atualizar is called on the entity at the end.
        /// </summary>
        public void AtualizarDadosFaturamentoOutrasSaidas(Entidades.Venda.Orcamento.Orcamento orcamento, DadosFaturamentoOutrasSaidasContract dadosFaturamento)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                ivk.SetProperty(orcamento.DynamicInstanceClass, "lMercadoriaComRetorno", dadosFaturamento.MercadoriaComRetorno).ManageUserMessages();
                ivk.SetProperty(orcamento.DynamicInstanceClass, "lOperacaoTributada", dadosFaturamento.OperacaoTributada).ManageUserMessages();
                ivk.SetProperty(orcamento.DynamicInstanceClass, "cCodigoMensagemTributaria", dadosFaturamento.CodigoMensagemTributaria).ManageUserMessages();
                ivk.SetProperty(orcamento.DynamicInstanceClass, "cCodigoDepositoDestino", dadosFaturamento.CodigoDepositoDestino).ManageUserMessages();
                orcamento.Atualizar();
            }
        }

        /// <summary>
        /// Follows the same pattern as the outgoing-operations variant but writes only the
        /// destination branch code.
        /// </summary>
        public void AtualizarDadosFaturamentoTransferencia(Entidades.Venda.Orcamento.Orcamento orcamento, DadosDestinoTransferenciaContract dadosDestinoTransferencia)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                ivk.SetProperty(orcamento.DynamicInstanceClass, "cCodigoFilialDestino", dadosDestinoTransferencia.FilialDestinoCodigo).ManageUserMessages();
                orcamento.Atualizar();
            }
        }

        /// <summary>
        /// Replaces the unregistered customer's data and address list while keeping the current
        /// delivery, billing and invoicing address selections. Before any remote call, it rejects a
        /// contract with more than one address classified Comercial; addresses whose Classificacoes
        /// is null are not counted. Example: three addresses, two of them Comercial, throws
        /// DomainLayerException, while zero or one Comercial address passes.
        /// </summary>
        public void AtualizarClienteNaoCadastrado(Entidades.Venda.Orcamento.Orcamento orcamento, ClienteContract clienteContract)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                if (clienteContract.Enderecos.Count(e => e.Classificacoes != null && e.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Comercial)) > 1)
                    throw new DomainLayerException("Somente é permitido 1(um) endereço do tipo Comercial.");

                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirClienteNaoCadastrado",
                    new object[] { clienteContract.CpfCnpj, clienteContract.Nome, clienteContract.InscricaoEstadual, clienteContract.Contribuinte, clienteContract.InscricaoSuframa, clienteContract.Apelido, clienteContract.Contato })
                    .ManageUserMessages();

                // The three selected address codes are captured before the address list is
                // cleared, so they can be re-applied once the contract's addresses have been added
                // again.
                int codigoEnderecoEntrega = ivk.CallInstanceMethod<int>(orcamento.DynamicInstanceClass, "ObterEnderecoEntrega", new object[0], "oEndereco")
                    .ManageUserMessages();
                int codigoEnderecoCobranca = ivk.CallInstanceMethod<int>(orcamento.DynamicInstanceClass, "ObterEnderecoCobranca", new object[0], "oEndereco")
                    .ManageUserMessages();
                int codigoEnderecoFaturamento = ivk.CallInstanceMethod<int>(orcamento.DynamicInstanceClass, "ObterEnderecoFaturamento", new object[0], "oEndereco")
                    .ManageUserMessages();

                //Apaga os enderecos atuais do cliente não cadastrado.
                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparLista", null, "oCliente.oEndereco")
                    .ManageUserMessages();
                // After LimparLista, LimparPropriedades runs on the same oCliente.oEndereco path,
                // so both the list and the current address fields start empty before the
                // contract's addresses go in.
                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparPropriedades", null, "oCliente.oEndereco")
                    .ManageUserMessages();

                // Each contract address is added or updated in contract order through
                // AdicionarOuAtualizarEndereco, which shares this invocation context.
                foreach (var endereco in clienteContract.Enderecos)
                    AdicionarOuAtualizarEndereco(ivk, endereco, orcamento);

                // Re-applies the codes captured before clearing, in the order delivery, billing,
                // invoicing.
                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirEnderecoEntrega", new object[] { codigoEnderecoEntrega }, "oEndereco")
                    .ManageUserMessages();
                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirEnderecoCobranca", new object[] { codigoEnderecoCobranca }, "oEndereco")
                    .ManageUserMessages();
                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirEnderecoFaturamento", new object[] { codigoEnderecoFaturamento }, "oEndereco")
                    .ManageUserMessages();

                orcamento.Atualizar();
            }
        }

        /// <summary>
        /// Writes the item's cAmbiente on its remote instance, found by Identificador in oItens.
        /// The local IdentificadorErro is reset before the write. Unlike the budget-level updates,
        /// no Atualizar call follows.
        /// </summary>
        public void AtualizarAmbiente(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, string ambiente)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                var itemInstance = ivk.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .ManageUserMessages();

                // Limpa o erro do item
                itemOrcamento.IdentificadorErro = string.Empty;

                // ManageUserMessages is called here with (true, false) rather than its defaults,
                // the same arguments used for the customer's purchase order number further down.
                ivk.SetProperty(itemInstance, "cAmbiente", ambiente).ManageUserMessages(true, false);
            }
        }

        public void AtualizarTpo(Entidades.Venda.Orcamento.Orcamento orcamento, int oidTpo)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Only oidTpo values greater than 7 are sent. Example: 5 leaves the remote TPO
                // untouched and the method returns silently, while 12 calls DefinirValor(12) on
                // oTpo.
                if (oidTpo > 7)
                {
                    ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor", new object[] { oidTpo }, "oTpo")
                        .ManageUserMessages();
                }
            }
        }

        /// <summary>
        /// Writes the editable general data to the remote budget, then reads back the fields the
        /// remote side may derive. Situacao, FinalidadeVenda, DataValidade and TipoOperacao are
        /// written only when present. Both observations and the free-text flag are always written,
        /// so a null observation is sent as null.
        /// </summary>
        public void AtualizarDadosOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, OrcamentoContract orcamentoContract)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                if (orcamentoContract.Situacao != null)
                {
                    // The enum is converted to its stored item value by EnumHelper before being
                    // written; the read-back further down reverses this conversion.
                    ivk.SetProperty(
                        orcamento.DynamicInstanceClass,
                        "cSituacaoOrcamento",
                        EnumHelper.GetItemValue(orcamentoContract.Situacao.Value))
                        .ManageUserMessages();
                }

                if (!string.IsNullOrEmpty(orcamentoContract.FinalidadeVenda))
                {
                    ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirFinalidade", new object[] { orcamentoContract.FinalidadeVenda })
                       .ManageUserMessages();
                }

                if (orcamentoContract.DataValidade != null)
                {
                    ivk.SetProperty(orcamento.DynamicInstanceClass, "dValidade", orcamentoContract.DataValidade.Value)
                        .ManageUserMessages();
                }

                // The customer's purchase order number is skipped for Transferencias budgets. For
                // every other type it is written even when null or empty.
                if (orcamentoContract.TipoOrcamento != TiposOrcamento.Transferencias)
                {
                    ivk.SetProperty(orcamento.DynamicInstanceClass, "cNumeroPedidoCompraDoCliente", orcamentoContract.PedidoCompraCliente)
                        .ManageUserMessages(true, false);
                }

                if (orcamentoContract.TipoOperacao != null)
                {
                    ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor", new object[] { orcamentoContract.TipoOperacao.Value }, "oTpo")
                        .ManageUserMessages();
                }

                ivk.SetProperty(orcamento.DynamicInstanceClass, "cObservacaoOrcamento", orcamentoContract.ObservacaoOrcamento)
                    .ManageUserMessages();

                ivk.SetProperty(orcamento.DynamicInstanceClass, "cObservacaoNF", orcamentoContract.ObservacaoNF)
                    .ManageUserMessages();

                ivk.SetProperty(orcamento.DynamicInstanceClass, "lUsaObservacaoTextoLivreNF", orcamentoContract.UsarObservacaoTextoLivreNF)
                    .ManageUserMessages();

                // Reads the situation string back and converts it to SituacaoVenda through
                // EnumHelper.GetItemByValue, so the entity holds the remote value rather than the
                // contract's.
                orcamento.Situacao = ivk.GetProperty<string>(orcamento.DynamicInstanceClass, "cSituacaoOrcamento")
                    .ManageUserMessages()
                    .Pipe(s => EnumHelper.GetItemByValue(typeof(SituacaoVenda), s))
                    .Pipe(s => (SituacaoVenda?)s);
                orcamento.FinalidadeVenda = ivk.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterFinalidade")
                    .ManageUserMessages();
                orcamento.CodigoDepositoOrigem = ivk.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterDepositoOrigem")
                    .ManageUserMessages();
                orcamento.DataValidade = ivk.GetProperty<DateTime?>(orcamento.DynamicInstanceClass, "dValidade")
                    .ManageUserMessages();

                // VendaComAutorizado is refreshed only for Venda budgets; for other types the
                // entity keeps whatever value it already had.
                if (orcamento.TipoOrcamento == TiposOrcamento.Venda)
                {
                    orcamento.VendaComAutorizado = ivk.CallInstanceMethod<bool>(orcamento.DynamicInstanceClass, "VerificarVendaComAutorizado")
                        .ManageUserMessages();
                }

                // These four fields are copied from the contract instead of read back, since they
                // were written verbatim above.
                orcamento.PedidoCompraCliente = orcamentoContract.PedidoCompraCliente;
                orcamento.ObservacaoNF = orcamentoContract.ObservacaoNF;
                orcamento.ObservacaoOrcamento = orcamentoContract.ObservacaoOrcamento;
                orcamento.UsarObservacaoTextoLivreNF = orcamentoContract.UsarObservacaoTextoLivreNF;
                // The TPO is reloaded after any DefinirValor change and before
                // AtualizarTotaisOrcamento runs, both using this same context.
                _CarregarTPOOrcamento(orcamento, ivk);
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Makes a single Atualizar call on oEndereco. Unlike the overload that takes a list, it
        /// does not refresh orcamento.Enderecos.
        /// </summary>
        public void AtualizarEnderecos(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            // Para associar os endereços do cliente no orçamento, a propriedade oEndereco é passado 
            // como parâmetro e o método atualizar é executado.
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "Atualizar", null, "oEndereco")
                    .ManageUserMessages();
            }
        }

        /// <summary>
        /// Sets the delivery, billing and invoicing addresses by taking the first address flagged
        /// for each role. A null or empty list returns before any context is opened. A role with no
        /// flagged address sends code 0. Example: A flagged Entrega and Cobranca, then B flagged
        /// Faturamento, sends A, A, B.
        /// </summary>
        public void AtualizarEnderecos(Entidades.Venda.Orcamento.Orcamento orcamento, IList<EnderecoContract> enderecos)
        {
            if ((enderecos == null) || !enderecos.Any())
                return;

            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                var enderecoEntregaContract = enderecos.FirstOrDefault(e => e.Entrega);
                var enderecoCobrancaContract = enderecos.FirstOrDefault(e => e.Cobranca);
                var enderecoFaturamentoContract = enderecos.FirstOrDefault(e => e.Faturamento);

                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirEnderecoEntrega", new object[] { enderecoEntregaContract?.Codigo ?? 0 }, "oEndereco")
                    .ManageUserMessages();
                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirEnderecoCobranca", new object[] { enderecoCobrancaContract?.Codigo ?? 0 }, "oEndereco")
                    .ManageUserMessages();
                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirEnderecoFaturamento", new object[] { enderecoFaturamentoContract?.Codigo ?? 0 }, "oEndereco")
                    .ManageUserMessages();

                // Reloaded through the repository rather than built from the contracts, so the
                // entity holds the stored result.
                orcamento.Enderecos = Entidades.Venda.Orcamento.Orcamento.Repository.ListarEnderecosOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Applies one date to the items through oItens, either as the expected delivery date or as
        /// the scheduled delivery date, never both. The second argument is always false.
        /// </summary>
        public void ReplicarDatas(Entidades.Venda.Orcamento.Orcamento orcamento, DateTime dataAlterar, bool alterarDataPrevista)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                if (alterarDataPrevista)
                {
                    ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "AlterarDataPrevisaoEntrega", new object[] { dataAlterar, false }, "oItens")
                        .ManageUserMessages();
                    return;
                }

                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "AlterarDataEntregaMarcada", new object[] { dataAlterar, false }, "oItens")
                        .ManageUserMessages();
            }
        }

        /// <summary>
        /// Updates delivery data while writing only values that differ from the remote ones. The
        /// current dates and shift are read first. A null requested date clears the remote date,
        /// and a non-null date is written only when it differs. Afterwards every delivery field is
        /// read back into the entity and the TPO is reloaded.
        /// </summary>
        public void AtualizarEntrega(Entidades.Venda.Orcamento.Orcamento orcamento, DateTime? dataPrevistaEntrega, DateTime? dataMarcadaEntrega, TurnosEntrega? turnoEntrega, bool entregaPosterior, bool expedicaoExpressa)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Maps the one-letter cTurnoEntrega code to TurnosEntrega: "M" is Manha, "T" is
                // Tarde, and any other value, including empty, gives null. It is used both before
                // and after the writes.
                Func<TurnosEntrega?> MontarTurnoEntrega = () =>
                {
                    var turno = ivk.GetProperty<string>(orcamento.DynamicInstanceClass, "cTurnoEntrega")
                                   .ManageUserMessages();
                    return turno == "M" ? TurnosEntrega.Manha
                         : turno == "T" ? TurnosEntrega.Tarde
                         : (TurnosEntrega?)null;
                };

                DateTime? fenixDataPrevistaEntrega = ivk.GetProperty<DateTime?>(orcamento.DynamicInstanceClass, "dPrevisaoEntrega")
                                                              .ManageUserMessages();
                DateTime? fenixDataMarcadaEntrega = ivk.GetProperty<DateTime?>(orcamento.DynamicInstanceClass, "dEntregaMarcada")
                                                              .ManageUserMessages();
                TurnosEntrega? fenixTurnoEntrega = MontarTurnoEntrega();

                orcamento.EntregaPosterior = ivk.CallInstanceMethod<int>(orcamento.DynamicInstanceClass, "ObterEntregaPosterior")
                                                  .ManageUserMessages() == 1;

                // Example: a null dataMarcadaEntrega calls LimparEntregaMarcada, while a value
                // equal to the remote date causes neither a clear nor a write.
                if (dataMarcadaEntrega == null)
                    ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparEntregaMarcada")
                       .ManageUserMessages();

                if (dataPrevistaEntrega == null)
                    ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparPrevisaoEntrega")
                       .ManageUserMessages();

                if (dataMarcadaEntrega != null && dataMarcadaEntrega != fenixDataMarcadaEntrega)
                {
                    ivk.SetProperty(orcamento.DynamicInstanceClass, "dEntregaMarcada", dataMarcadaEntrega.Value)
                        .ManageUserMessages();
                }

                if (dataPrevistaEntrega != null && dataPrevistaEntrega != fenixDataPrevistaEntrega)
                {
                    ivk.SetProperty(orcamento.DynamicInstanceClass, "dPrevisaoEntrega", dataPrevistaEntrega.Value)
                        .ManageUserMessages();
                }

                // A requested shift other than Manha or Tarde is written as an empty string. A
                // null shift leaves the remote value unchanged.
                if (turnoEntrega != null && turnoEntrega != fenixTurnoEntrega)
                {
                    ivk.SetProperty(orcamento.DynamicInstanceClass, "cTurnoEntrega",
                        turnoEntrega.Value == TurnosEntrega.Manha ? "M" :
                        (turnoEntrega.Value == TurnosEntrega.Tarde ? "T" : string.Empty))
                        .ManageUserMessages();
                }

                // DefinirEntregaPosterior is always called, with 1 or 0 plus an empty string,
                // whether or not the flag changed.
                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirEntregaPosterior", new object[] { entregaPosterior ? 1 : 0, string.Empty })
                   .ManageUserMessages();

                // For Venda budgets, the express flag is written as 1 or 0, and
                // nControleExpedicaoExpressa is always set to 1.
                if (orcamento.TipoOrcamento == TiposOrcamento.Venda)
                {
                    ivk.SetProperty(orcamento.DynamicInstanceClass, "nExpedicaoExpressa", expedicaoExpressa ? 1 : 0)
                       .ManageUserMessages();

                    ivk.SetProperty(orcamento.DynamicInstanceClass, "nControleExpedicaoExpressa", 1)
                       .ManageUserMessages();
                }

                // Reads back dates, shift and the deferred-delivery flag after the writes, so the
                // entity reflects the remote state, including any clears.
                orcamento.DataPrevisaoEntrega = ivk.GetProperty<DateTime?>(orcamento.DynamicInstanceClass, "dPrevisaoEntrega")
                                                      .ManageUserMessages();
                orcamento.DataMarcadaEntrega = ivk.GetProperty<DateTime?>(orcamento.DynamicInstanceClass, "dEntregaMarcada")
                                                      .ManageUserMessages();
                orcamento.TurnoEntrega = MontarTurnoEntrega();
                orcamento.EntregaPosterior = ivk.CallInstanceMethod<int>(orcamento.DynamicInstanceClass, "ObterEntregaPosterior")
                                                       .ManageUserMessages() == 1;

                // ExpedicaoExpressa is read only for Venda budgets and is true only when the
                // stored value is exactly 1.
                if (orcamento.TipoOrcamento == TiposOrcamento.Venda)
                    orcamento.ExpedicaoExpressa = ivk.GetProperty<int>(orcamento.DynamicInstanceClass, "nExpedicaoExpressa")
                                                          .ValidatePropertyMessages() == 1;

                _CarregarTPOOrcamento(orcamento, ivk);
            }
        }

        /// <summary>
        /// Copies the OID, code, name and both hierarchy fields of the remote oTpo into
        /// orcamento.TPO, using the caller's open context. Because it assigns into TPO's fields,
        /// orcamento.TPO must already be non-null.
        /// </summary>
        private static void _CarregarTPOOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, InvokeContext2 ivk)
        {
            orcamento.TPO.Oid = ivk.CallInstanceMethod<int>(orcamento.DynamicInstanceClass, "ObterOID", null, "oTpo")
                .ManageUserMessages();
            orcamento.TPO.Codigo = ivk.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterCodigo", null, "oTpo")
                .ManageUserMessages();
            orcamento.TPO.Nome = ivk.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterNome", null, "oTpo")
                .ManageUserMessages();
            orcamento.TPO.HierarquiaMascara = ivk.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterHierarquiaMascara", null, "oTpo")
                .ManageUserMessages();
            orcamento.TPO.HierarquiaNumero = ivk.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterHierarquiaNumero", null, "oTpo")
                .ManageUserMessages();
        }

        /// <summary>
        /// Sends the sale purpose, then reads it back with ObterFinalidade, so
        /// orcamento.FinalidadeVenda holds the remote result rather than the argument passed in.
        /// </summary>
        public void AtualizarFinalidade(Entidades.Venda.Orcamento.Orcamento orcamento, string finalidadeVenda)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                ivk.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirFinalidade", new object[] { finalidadeVenda })
                   .ManageUserMessages();

                orcamento.FinalidadeVenda = ivk.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterFinalidade")
                   .ManageUserMessages();
            }
        }
    }
}
