/*
 * Forwards quote operations to a back-office instance that orcamento.DynamicInstanceClass points
 * to. Each method opens an InvokeContext2 for the current user and calls methods or sets
 * properties on that instance by name, often with a dotted path that picks a child object. Every
 * call result is unwrapped with Match, either directly or with a fallback lambda that turns a
 * failure into a default value. Several methods then bring the local entity back in line, either
 * through repositories or by reading values back from the instance. SalvarOrcamento is the main
 * write path: it sets the average term, calls Gravar, and on success copies the situation, number,
 * sequence and DAV back before clearing the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Contexts;
using GalraRo.Core.Enums;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Vendedor.Contratos;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;

using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRulesFenixWrapper : IOrcamentoRules
    {
        /// <summary>
        /// Sets the down-payment flag on the payment-plan controller first. The entry document, the
        /// entry value and parcel generation only run when ComEntrada is true. Without an entry,
        /// only the flag changes and orcamento.Parcelamento is not reloaded.
        /// </summary>
        public void GerarParcelasPlanoPagamento(Entidades.Venda.Orcamento.Orcamento orcamento, GerarParcelasContract gerarParcelasContract)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // The last argument is a dotted path that picks the child object on the instance,
                // here the payment-plan controller under oParcelamento, whose lTemEntrada property
                // receives the flag.
                context
                    .SetProperty(orcamento.DynamicInstanceClass,
                        "lTemEntrada",
                        gerarParcelasContract.ComEntrada,
                        "oParcelamento.oControlePlanodePagamento")
                    .Match();

                if (gerarParcelasContract.ComEntrada)
                {
                    // DefinirValor is called on the entry document-type child with the document
                    // code as its only argument.
                    context
                        .CallInstanceMethod(orcamento.DynamicInstanceClass,
                            "DefinirValor",
                            new object[] { gerarParcelasContract.CodigoDocumentoEntrada },
                            "oParcelamento.oControlePlanodePagamento.oTipoDeDocumentoEntrada")
                        .Match();

                    context
                        .SetProperty(orcamento.DynamicInstanceClass,
                            "nValorParcelaEntrada",
                            gerarParcelasContract.ValorEntrada,
                            "oParcelamento.oControlePlanodePagamento")
                        .Match();
                
                    // GerarParcelas runs only after both entry fields are set, so the generation
                    // on the instance sees the chosen document and entry value.
                    context
                        .CallInstanceMethod(orcamento.DynamicInstanceClass,
                            "GerarParcelas",
                            null,
                            "oParcelamento.oControlePlanodePagamento")
                        .Match();

                    // Reloads the parcelling from the repository so the local entity reflects the
                    // parcels just generated on the instance.
                    orcamento.Parcelamento = DomainBase<Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ObterParcelamento(orcamento);
                }
            }
        }

        /// <summary>
        /// Sends the release password and the release reason to the back-office instance. Any
        /// failure of that call counts as false. Validation runs either way, while the average-term
        /// and freight releases are applied only on success.
        /// </summary>
        public bool LiberarPendencias(Entidades.Venda.Orcamento.Orcamento orcamento, string senhaLiberacaoPendencia, string motivoLiberacaoPendencia, string filtroIconsistencias = "")
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                var response = context
                               .CallInstanceMethod<bool>(orcamento.DynamicInstanceClass,
                                   "LiberarPendencias",
                                   new object[] { senhaLiberacaoPendencia, motivoLiberacaoPendencia })
                               .Match(x => x, ex => false);

                // Runs only when the release call succeeded and there are inconsistencies. Each
                // inconsistency whose module is "CAPACIDADE CARGA" marks every capacity-load fit
                // entry as released. With two such inconsistencies, every entry is written twice.
                if (response && (orcamento.Inconsistencias != null))
                {
                    if (response
                        && orcamento.Inconsistencias != null)
                    {
                        foreach (var tipoInconsistencia in orcamento.Inconsistencias)
                            foreach (var inconsistencia in tipoInconsistencia.Inconsistencias)
                                if (inconsistencia.Modulo == "CAPACIDADE CARGA")
                                    foreach (var encaixeCapacidadeCarga in orcamento.DataEncaixeCapacidadeCarga)
                                    {
                                        encaixeCapacidadeCarga.Liberado = true;
                                        // The release password is fetched from the instance again
                                        // on every pass of the loop and stored on each fit entry,
                                        // where SalvarOrcamento later reads it as CodSen.
                                        encaixeCapacidadeCarga.CodSen = context.CallInstanceMethod<string>(orcamento.DynamicInstanceClass,
                                                "ObterSenhaLiberacao").Match();
                                    }
                    }
                }

                // Validation runs whether or not the release succeeded, and the caller's
                // inconsistency filter is passed through unchanged.
                Validar(orcamento, filtroIconsistencias: filtroIconsistencias);

                if (response)
                {
                    orcamento.PreencheuPrazoMedioLiberado = true;
                    // The payment form allowed for the released average term comes from the
                    // FORMADEPAGAR_PRAZO_MEDIO parameter, keyed by the quote's payment form code.
                    orcamento.FormaDePagarPrazoMedioLiberado = Parametro.Obter("FORMADEPAGAR_PRAZO_MEDIO", orcamento.CodigoFormaPagamento);

                    // The released average term comes from the term table row for the quote total.
                    // When no row matches, PrazoMedioLiberado becomes 0.
                    var vendaPrazoMedio = DomainBaseRepository<VendaPrazoMedio, IVendaPrazoMedioRepository>.Repository.ObterVendaPrazoMedio(orcamento.ValorTotal);
                    var retVendaPrazoMedioTemValor = vendaPrazoMedio != null;
                    orcamento.PrazoMedioLiberado = retVendaPrazoMedioTemValor ? vendaPrazoMedio.PrazoMedio : 0;
                }

                if (response)
                {
                    orcamento.PreencheuFreteLiberado = true;
                    // The released freight is fixed at the freight value the quote has when the
                    // release happens.
                    orcamento.FreteLiberado = orcamento.ValorFrete;
                }
                
                return response;
            }
        }

        /// <summary>
        /// Returns the DAV number only when the instance reports that it uses DAV. Otherwise it
        /// returns an empty string without asking for a number.
        /// </summary>
        public string ObterDAV(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                var retornoUtilizaDav = context
                                        .CallInstanceMethod<bool>(orcamento.DynamicInstanceClass,
                                            "VerificarSeUtilizaDav")
                                        .Match();

                if (retornoUtilizaDav)
                {
                    var retornoDav = context
                                        .CallInstanceMethod<string>(orcamento.DynamicInstanceClass,
                                            "ObterNumeroDav")
                                        .Match();

                    return retornoDav;
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Works in two steps. The item is first looked up on the oItens child by its identifier,
        /// which yields a Guid handle, and ObterDescricao is then called on that handle's oProduto
        /// child.
        /// </summary>
        public string ObterDescricaoTemporaria(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                var produto = context.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens").Match();
                return context.CallInstanceMethod<string>(produto, "ObterDescricao", null, "oProduto").Match();
            }
        }

        /// <summary>
        /// A failed read of the customer purchase-order property yields an empty string instead of
        /// being passed on to the caller.
        /// </summary>
        public string ObterPedidoCompraCliente(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                var response = context
                               .GetProperty<string>(orcamento.DynamicInstanceClass,
                                   "cNumeroPedidoCompraDoCliente")
                               .Match(x => x, ex => string.Empty);

                return response;
            }
        }

        /// <summary>
        /// Clears only the properties of the authorized-client child. The client itself is left in
        /// place.
        /// </summary>
        public void RemoverAutorizado(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                context
                    .CallInstanceMethod(orcamento.DynamicInstanceClass,
                        "LimparPropriedades",
                        null,
                        "oClienteAutorizado")
                    .Match();
            }
        }

        /// <summary>
        /// After the instance drops the client, Atualizar is called so the local entity picks up
        /// the changed state.
        /// </summary>
        public void RemoverCliente(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                context
                    .CallInstanceMethod(orcamento.DynamicInstanceClass,
                        "RemoverCliente")
                    .Match();

                orcamento.Atualizar();
            }
        }

        /// <summary>
        /// Clears both the payment form and the document type under oParcelamento, as two separate
        /// calls on the same context.
        /// </summary>
        public void RemoverFormaPagamento(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                context
                    .CallInstanceMethod(orcamento.DynamicInstanceClass,
                        "LimparPropriedades",
                        null,
                        "oParcelamento.oFormaDePagamento")
                    .Match();

                context
                    .CallInstanceMethod(orcamento.DynamicInstanceClass,
                        "LimparPropriedades",
                        null,
                        "oParcelamento.oTipoDeDocumento")
                    .Match();
            }
        }

        /// <summary>
        /// Calls Remover on the oIndicador child with no arguments.
        /// </summary>
        public void RemoverIndicador(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                context
                    .CallInstanceMethod(orcamento.DynamicInstanceClass,
                        "Remover",
                        null,
                        "oIndicador")
                    .Match();
            }
        }

        /// <summary>
        /// Calls Limpar on the payment-plan controller, which is the same child that
        /// GerarParcelasPlanoPagamento fills.
        /// </summary>
        public void RemoverPlanoPagamento(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                context
                    .CallInstanceMethod(orcamento.DynamicInstanceClass,
                        "Limpar",
                        null,
                        "oParcelamento.oControlePlanodePagamento")
                    .Match();
            }
        }

        /// <summary>
        /// Returns before opening a context when the list is null or empty. Otherwise each
        /// professional is removed by code, one call per entry.
        /// </summary>
        public void RemoverProfissionais(Entidades.Venda.Orcamento.Orcamento orcamento, IList<ProfissionalContract> profissionais)
        {
            if (profissionais == null || !profissionais.Any()) 
                return;

            using (var context = InvokeContext2.GetForCurrentUser())
            {
                foreach (var profissional in profissionais)
                {
                    context
                        .CallInstanceMethod(orcamento.DynamicInstanceClass,
                            "Remover",
                            new object[] { profissional.Codigo },
                            "oProfissionalLista")
                        .Match();
                }
            }
        }

        /// <summary>
        /// Returns early on a null or empty list. The same seller password goes with every removal,
        /// so one password has to serve all the listed sellers.
        /// </summary>
        public void RemoverVendedores(Entidades.Venda.Orcamento.Orcamento orcamento, IList<VendedorContract> vendedores, string senhaVendedor)
        {
            if (vendedores == null || !vendedores.Any()) 
                return;

            using (var context = InvokeContext2.GetForCurrentUser())
            {
                foreach (var vendedor in vendedores)
                {
                    context
                        .CallInstanceMethod(orcamento.DynamicInstanceClass,
                            "Remover",
                            new object[] { vendedor.Codigo, senhaVendedor },
                            "oOutroVendedorLista")
                        .Match();
                }
            }
        }

        /// <summary>
        /// The reservation result is discarded, and a failure is mapped to null. Either way the lot
        /// is then read from the repository by item object code and lot code, so the returned value
        /// reflects whatever is stored.
        /// </summary>
        public LoteProduto ReservarLote(Entidades.Venda.Orcamento.Orcamento orcamento, LoteProdutoContract lote)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                context
                    .CallInstanceMethod(orcamento.DynamicInstanceClass,
                        "ReservarLote",
                        new object[] { lote.CodigoObjetoItemOrcamento, lote.Codigo, lote.QuantidadeReservar },
                        "oControleLote")
                    .Match(x => x, ex => null);

                var loteOrcamento = LoteProdutoOrcamento.Repository.ObterLoteProduto(orcamento, lote.CodigoObjetoItemOrcamento, lote.Codigo);
                return loteOrcamento;
            }
        }

        public void ResponderPerguntas(Entidades.Venda.Orcamento.Orcamento orcamento, IList<TipoInconsistenciaContract> inconsistencias)
        {
            // Only the first inconsistency group whose type is PERGUNTA is answered. For groups
            // [ALERTA, PERGUNTA, PERGUNTA], only the items of the second group are sent, and later
            // PERGUNTA groups are ignored.
            var inconsistenciasObtidas = inconsistencias == null || !inconsistencias.Any(i => i.Tipo == TipoInconsistenciaOrcamento.PERGUNTA.ToString())
                ? null
                : inconsistencias.First(i => i.Tipo == TipoInconsistenciaOrcamento.PERGUNTA.ToString()).Inconsistencias;

            // Nothing is sent when there is no question group or the group has no items.
            if (inconsistenciasObtidas == null || !inconsistenciasObtidas.Any()) 
                return;

            using (var context = InvokeContext2.GetForCurrentUser())
            {
                foreach (var inconsistencia in inconsistenciasObtidas)
                {
                    // Each answer goes to the instance as a pair made of the inconsistency code
                    // and the user's reply, one call per question.
                    context
                        .CallInstanceMethod(orcamento.DynamicInstanceClass, 
                            "ResponderPerguntaValidacacao", 
                            new object[] { inconsistencia.Codigo, inconsistencia.Resposta })
                        .Match();
                }
            }
        }

        /// <summary>
        /// The instance is removed from the current session under the quote identifier before its
        /// properties are cleared on the instance.
        /// </summary>
        public void Sair(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                FenixSession.GetCurrent().RemoverInstanciaSessao(orcamento.IdentificadorOrcamento);

                context
                    .CallInstanceMethod(orcamento.DynamicInstanceClass, 
                        "LimparPropriedades")
                    .Match();
            }
        }

        /// <summary>
        /// Always returns true, on success and on failure. A failed save shows up only through the
        /// thread's error messages, so callers have to check those instead of the return value.
        /// </summary>
        public bool SalvarOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, int sequencialAlteracao = 0)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // Clears the error log on the instance first, so messages left over from an
                // earlier attempt do not mix with this save.
                context
                    .CallInstanceMethod(orcamento.DynamicInstanceClass,
                        "LImparLogErro")
                    .Match();

                // Looks up the average term for the quote total. When no row matches, nPrazoMedio
                // is set to 0, so Gravar always sees a value.
                var vendaPrazoMedio = DomainBaseRepository<VendaPrazoMedio, IVendaPrazoMedioRepository>.Repository.ObterVendaPrazoMedio(orcamento.ValorTotal);
                var retVendaPrazoMedioTemValor = vendaPrazoMedio != null;
                if (retVendaPrazoMedioTemValor)
                {
                    context
                        .SetProperty(orcamento.DynamicInstanceClass,
                            "nPrazoMedio",
                            vendaPrazoMedio.PrazoMedio)
                        .Match();
                }
                else
                {
                    context
                        .SetProperty(orcamento.DynamicInstanceClass,
                            "nPrazoMedio",
                            0)
                        .Match();
                }

                // Gravar returns a nullable bool and receives the change sequence. Both null and
                // false count as failure and lead to the else branch.
                bool? response = context
                                 .CallInstanceMethod<bool?>(orcamento.DynamicInstanceClass,
                                     "Gravar",
                                     new object[] { sequencialAlteracao })
                                 .Match();

                if (response.HasValue 
                    && response.Value)
                {
                    // The situation code string is mapped to its SituacaoVenda item through
                    // EnumHelper and then cast.
                    orcamento.Situacao = context.GetProperty<string>(orcamento.DynamicInstanceClass, "cSituacaoOrcamento")
                                                .Match()
                                                .Pipe(situacao => EnumHelper.GetItemByValue(typeof(SituacaoVenda), situacao))
                                                .Pipe(situacao => (SituacaoVenda)situacao);

                    orcamento.DescricaoSituacao = context.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterDescricaoSituacao")
                                                         .Match();

                    // Number, description and change sequence are all read back from the instance
                    // after Gravar, so the local entity holds what the instance stored.
                    orcamento.Numero = context.CallInstanceMethod<int>(orcamento.DynamicInstanceClass, "ObterNumeroPedido")
                                              .Match();

                    orcamento.SequencialAlteracao = context.CallInstanceMethod<double>(orcamento.DynamicInstanceClass, "ObterSequencialAlteracao")
                                                           .Match();

                    var retornoUtilizaDav = context.CallInstanceMethod<bool>(orcamento.DynamicInstanceClass, "VerificarSeUtilizaDav")
                                                   .Match();

                    // The DAV number is copied only when the instance uses DAV. Otherwise
                    // CodigoDAV keeps its previous value.
                    if (retornoUtilizaDav)
                    {
                        var retornoDav = context.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterNumeroDav")
                                                .Match();

                        orcamento.CodigoDAV = retornoDav;
                    }

                    // The capacity-release record is written only when the configured system is
                    // not "REST".
                    if (FenixConfig.Sistema.Equals("REST") == false)
                    {
                        if (orcamento.DataEncaixeCapacidadeCarga != null
                            && orcamento.DataEncaixeCapacidadeCarga.Any())
                        {
                            // At most one ControleLiberacao is written per save. The loop stops at
                            // the first item whose delivery date, as a short date string, matches
                            // a fit date, and it takes the release code from the matching fit
                            // entry.
                            foreach (var item in orcamento.ItensOrcamento_())
                            {
                                // Fit dates are compared as strings with the item's expected
                                // delivery date formatted as a short date. An item with no
                                // delivery date yields null and matches only a fit entry whose
                                // Data is null.
                                if (orcamento.DataEncaixeCapacidadeCarga.Any(x => x.Data == item.DataPrevisaoEntrega?.ToShortDateString()))
                                {
                                    // Uses orcamento.Numero.Value, which was just read from
                                    // ObterNumeroPedido, together with fixed item and release-type
                                    // values and the current time.
                                    var controleLiberacao = new ControleLiberacao
                                    {
                                        rNumPed = orcamento.Numero.Value,
                                        rItem = 7,
                                        rTipoLiberacao = 39421,
                                        codsen = orcamento.DataEncaixeCapacidadeCarga.First(x => x.Data == item.DataPrevisaoEntrega?.ToShortDateString()).CodSen,
                                        atualizadoem = DateTime.Now
                                    };

                                    // Saves or updates the record through the repository. The
                                    // break that follows ends the loop after the first matching
                                    // item.
                                    DomainBaseRepository<ControleLiberacao, IControleLiberacaoRepository>.Repository.SaveOrUpdate(controleLiberacao);
                                    break;
                                }
                            }
                        }
                    }

                    // After a successful save the instance properties are cleared, just as Sair
                    // does.
                    context
                        .CallInstanceMethod(orcamento.DynamicInstanceClass, 
                            "LimparPropriedades")
                        .Match();
                }
                else
                {
                    // The generic message is added only when the error list exists and is empty,
                    // so a specific message from Gravar is not followed by it. When Current or its
                    // list is null, nothing is added.
                    if (ThreadContext.Current?.ErrorMessages?.Any() == false)
                    {
                        ThreadContext.Current?.ErrorMessages?.Add("O orçamento não pode ser salvo.\r\n Verifique se existem pendências no cadastro antes de prosseguir.");
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Reads the capacity-load release password straight from the instance. This is the same
        /// call LiberarPendencias uses for each fit entry.
        /// </summary>
        public string ObterSenhaLiberacaoCapacidadeCarga(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                return
                    context
                        .CallInstanceMethod<string>(orcamento.DynamicInstanceClass,
                            "ObterSenhaLiberacao")
                        .Match();
            }
        }

        public void SalvarProfissionais(Entidades.Venda.Orcamento.Orcamento orcamento, IList<ProfissionalContract> profissionais)
        {
            if (profissionais == null || !profissionais.Any()) 
                return;

            using (var context = InvokeContext2.GetForCurrentUser())
            {
                foreach (var profissional in profissionais)
                {
                    // Looks up the professional by identifier on the oProfissionalLista child and
                    // gets back a Guid handle to the matching object on the instance.
                    var profissionalObtido = context
                                             .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass,
                                                 "ObterPorID",
                                                 new object[] { profissional.Identificador },
                                                 "oProfissionalLista")
                                             .Match();

                    // lExterno is set only when IsNull reports false for the looked-up handle.
                    if (!context.IsNull(profissionalObtido).Match())
                    {
                        context
                            .SetProperty(profissionalObtido, 
                                "lExterno", 
                                profissional.Externo)
                            .Match();
                    }
                }
            }
        }

        /// <summary>
        /// Passes the summed parcel total to the instance, which adjusts the cent difference
        /// between the parcels and the order total.
        /// </summary>
        public void AjustarDiferencaCentavosParcelasTotalPedido(Entidades.Venda.Orcamento.Orcamento orcamento, double totalParcelas)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                context
                    .CallInstanceMethod(orcamento.DynamicInstanceClass, 
                        "AjustarDiferencaCentavosParcelasTotalPedido", 
                        new object[] { totalParcelas })
                    .Match();
            }
        }
    }
}
