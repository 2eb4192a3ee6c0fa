/*
 * Forwards edits on an open quote (orcamento) to its dynamic instance, so that values are set,
 * cleared or recalculated there rather than in the entity. Each method opens an InvokeContext2 for
 * the current user inside a using block. It reaches sub-objects of the instance through path
 * strings such as "oItens", "oDesconto", "oFrete" or "oParcelamento.oControlePlanodePagamento".
 * Item methods first turn the item's Identificador into a handle with ObterPorId on "oItens", then
 * read and write that handle. Most writes are followed by reading the stored values back into the
 * entity, and many are followed by AtualizarTotaisOrcamento. Duplicar registers a new instance in
 * FenixSession under IdentificadorOrcamento, and FinalizaOrcamento removes it by that same key.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using Spring.Data.NHibernate;
using System;

namespace GalraRo.Venda.Regras.Orcamento
{
    /// <summary>
    /// Transaction: Especifica as políticas de negócio (regras de negócio), algumas implementadas na camada de dados.
    /// </summary>
    public partial class OrcamentoRulesFenixWrapper : IOrcamentoRules
    {
        /// <summary>
        /// Sets the main carrier, the redelivery carrier and the freight type, then the optional
        /// delivery route and freight cost, and finally reloads orcamento.Transportadora from the
        /// repository.
        /// </summary>
        public void DefinirTransportadora(Entidades.Venda.Orcamento.Orcamento orcamento, TransportadoraOrcamentoContract transportadora, bool importacaoMarketPlace = false)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor", new object[] { transportadora.CodigoTransportadora }, "oTransportadora").@_();
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor", new object[] { transportadora.CodigoTransportadoraRedespacho }, "oTransportadoraRedespacho").@_();
                // A null or empty TipoFrete is sent as "0". For example, TipoFrete "" writes "0"
                // to oFrete.
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirTipo", new object[] { !string.IsNullOrEmpty(transportadora.TipoFrete) ? transportadora.TipoFrete : "0" }, "oFrete").@_();

                // The route is sent only when a code is present. Otherwise the route kept under
                // oEndereco is left untouched.
                if (!string.IsNullOrEmpty(transportadora.CodigoRoteiroEntrega))
                {
                    ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirRoteiroEntrega", new object[] { transportadora.CodigoRoteiroEntrega }, "oEndereco").@_();
                }

                // The comparison uses orcamento.Transportadora as loaded before this call, because
                // the reload happens only at the end. Freight cost is therefore applied only when
                // editing is enabled and the carrier code matches the previously loaded one.
                // Because && short-circuits, the nested Transportadora is not dereferenced when
                // editing is disabled.
                if (transportadora.HabilitaEdicaoCustoFrete && orcamento.Transportadora.Transportadora.Codigo == transportadora.CodigoTransportadora)
                {
                    ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirRatearCustoFrete", new object[] { transportadora.ValorCustoFrete }).@_();
                }

                // The reload must stay after all the writes so that the entity mirrors the carrier
                // data the instance now holds.
                orcamento.Transportadora = DomainBase<Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ObterTransportadora(orcamento);
            }
        }

        /// <summary>
        /// Maps the delivery turn to "M" (Manha), "T" (Tarde) or an empty string, writes it to the
        /// item, then reads the turn and both delivery dates back into itemOrcamento.
        /// </summary>
        public void DefinirTurnoEntregaItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, TurnosEntrega? turnoEntrega)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                var oItem = ctx.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens").@_();

                // A null turn, or any enum value other than Manha or Tarde, is written as an empty
                // string.
                ctx.SetProperty(oItem, "cTurnoEntrega", turnoEntrega.HasValue ? (turnoEntrega == TurnosEntrega.Manha ? "M" : (turnoEntrega == TurnosEntrega.Tarde ? "T" : string.Empty)) : string.Empty).@_(true, false);
                // The entity takes the value read back, not the argument. Any stored code other
                // than "M" or "T" becomes null.
                itemOrcamento.TurnoEntrega = ctx.GetProperty<string>(oItem, "cTurnoEntrega").@_() == "M" ? TurnosEntrega.Manha : (ctx.GetProperty<string>(oItem, "cTurnoEntrega").@_() == "T" ? TurnosEntrega.Tarde : (TurnosEntrega?)null);
                itemOrcamento.DataMarcadaEntrega = ctx.GetProperty<DateTime?>(oItem, "dEntregaMarcada").@_(true, false);
                itemOrcamento.DataPrevisaoEntrega = ctx.GetProperty<DateTime?>(oItem, "dPrevisaoEntrega").@_(true, false);
            }
        }

        public void DefinirValorAcrescimoFinanceiro(Entidades.Venda.Orcamento.Orcamento orcamento, double valorAcrescimoFinanceiro)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // Compares with the stored value so that an unchanged amount skips both the write
                // and the totals step.
                double acrescimoAtual = ctx.GetProperty<double>(orcamento.DynamicInstanceClass, "nValorAcrescimoFinanceiro").@_();

                // This is exact double equality. For example, 10.0 and 10.000001 count as
                // different and go on to the write.
                if (acrescimoAtual == valorAcrescimoFinanceiro)
                {
                    return;
                }

                ctx.SetProperty(orcamento.DynamicInstanceClass, "nValorAcrescimoFinanceiro", valorAcrescimoFinanceiro).@_();
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Stores a header discount under "oDesconto", clearing the discount first when it drops
        /// from positive to nothing. It then copies the discount figures from the instance totals
        /// into the entity.
        /// </summary>
        public void DefinirValorDesconto(Entidades.Venda.Orcamento.Orcamento orcamento, double? valorDesconto)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                var valorDescontoAnterior = ctx.GetProperty<double>(orcamento.DynamicInstanceClass, "nValorDesconto", "oDesconto").@_();

                // With a previous 50 and a new null, LimparPropriedades runs and 0 is then stored.
                // With a previous 0 and a new 0, nothing is cleared and 0 is simply written.
                if (valorDescontoAnterior > 0 && (!valorDesconto.HasValue || valorDesconto.Value == 0))
                {
                    ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparPropriedades", null, "oDesconto").@_();
                }

                // A null discount is written as 0 through GetValueOrDefault.
                ctx.SetProperty(orcamento.DynamicInstanceClass, "nValorDesconto", valorDesconto.GetValueOrDefault(), "oDesconto").@_(true, false);

                // ObterTotais returns JSON that is deserialized into TotaisOrcamentoContract. Only
                // the nine discount-related fields below are copied onto the entity.
                var totais = ctx.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterTotais").@_().Pipe(DeserializeJson.@_<TotaisOrcamentoContract>);
                orcamento.PercentualDesconto = totais.PercentualDesconto;
                orcamento.ValorDesconto = totais.ValorDesconto;
                orcamento.DescontoAcumulado = totais.DescontoAcumulado;
                orcamento.PercentualDescontoAcumulado = totais.PercentualDescontoAcumulado;
                orcamento.ValorDescontoSobreMercadoriasNacionais = totais.ValorDescontoSobreMercadoriasNacionais;
                orcamento.ValorDescontoSobreMercadoriasImportadas = totais.ValorDescontoSobreMercadoriasImportadas;
                orcamento.PercentualDescontoSobreMercadoriasNacionais = totais.PercentualDescontoSobreMercadoriasNacionais;
                orcamento.PercentualDescontoSobreMercadoriasImportadas = totais.PercentualDescontoSobreMercadoriasImportadas;
                orcamento.TipoTratamentoDesconto = totais.TipoTratamentoDesconto;
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Unlike DefinirValorDesconto, the value is written first and the clear runs afterwards.
        /// The clear happens whenever the new value is null or zero, whatever was stored before.
        /// For example, null writes 0 and then calls LimparPropriedades.
        /// </summary>
        public void DefinirValorDescontoAcumulado(Entidades.Venda.Orcamento.Orcamento orcamento, double? valorDescontoAcumulado)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                ctx.SetProperty(orcamento.DynamicInstanceClass, "nValorDescontoAcumulado", valorDescontoAcumulado.HasValue ? valorDescontoAcumulado.Value : 0, "oDesconto").@_(true, false);

                if (!valorDescontoAcumulado.HasValue || valorDescontoAcumulado.Value == 0)
                {
                    ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparPropriedades", null, "oDesconto").@_();
                }

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// A null down payment is written as 0. Afterwards only Parcelamento is reloaded from the
        /// repository, and AtualizarTotaisOrcamento is not called here.
        /// </summary>
        public void DefinirValorEntradaPlanoPagamento(Entidades.Venda.Orcamento.Orcamento orcamento, double? valorEntrada)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                ctx.SetProperty(orcamento.DynamicInstanceClass, "nValorParcelaEntrada", valorEntrada.GetValueOrDefault(), "oParcelamento.oControlePlanodePagamento").@_();

                orcamento.Parcelamento = DomainBase<Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ObterParcelamento(orcamento);
            }
        }

        public void DefinirValorFrete(Entidades.Venda.Orcamento.Orcamento orcamento, double valorFrete)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // The freight amount goes through DefinirValor on "oFrete", the same method name
                // used for the carriers on their own sub-objects.
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor", new object[] { valorFrete }, "oFrete").@_(true, false);
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirValorIPIItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, double valor)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                var oItem = ctx.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens").@_();

                // After the IPI value is written, both the rate and the value are read back, so
                // the entity holds whatever the item keeps after the write.
                ctx.SetProperty(oItem, "nValorIPI", valor).@_(true, false);

                itemOrcamento.AliquotaIPI = ctx.GetProperty<double>(oItem, "nAliquotaIPI").@_();
                itemOrcamento.ValorIPI = ctx.GetProperty<double>(oItem, "nValorIPI").@_();
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirValorSeguroEntrega(Entidades.Venda.Orcamento.Orcamento orcamento, double? valorSeguroEntrega)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // A null insurance value is written as 0.
                ctx.SetProperty(orcamento.DynamicInstanceClass, "nValorSeguro", valorSeguroEntrega.HasValue ? valorSeguroEntrega.Value : 0).@_();
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirVendaSobEncomendaItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, bool vendaSobEncomenda)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                var oItem = ctx.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens").@_();

                // The bool is sent as 1 or 0 and read back through ObterEncomenda. Only a returned
                // 1 maps to true.
                ctx.CallInstanceMethod(oItem, "DefinirEncomenda", new object[] { vendaSobEncomenda ? 1 : 0 }).@_(true, false);
                itemOrcamento.VendaSobEncomenda = ctx.CallInstanceMethod<int>(oItem, "ObterEncomenda").@_() == 1 ? true : false;
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Returns false when the item handle is null according to ctx.IsNull. Otherwise it asks
        /// the item whether the given price and bonus leave a discount pending.
        /// </summary>
        public bool DescontoPendenteItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, double preco, double bonificacao)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                var oItem = ctx.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens").@_();

                var nItensPendentes = ctx.IsNull(oItem).@_();

                return !ctx.IsNull(oItem).@_() ? ctx.CallInstanceMethod<bool>(oItem, "ObterDescontoPendente", new object[] { preco, bonificacao }).@_() : false;
            }
        }

        public bool BonificacaoPendenteItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, double percentualBonificacao)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                var oItem = ctx.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens").@_();

                // Uses the same null-handle guard as DescontoPendenteItemOrcamento, applied to the
                // bonus percentage check.
                return !ctx.IsNull(oItem).@_() ? ctx.CallInstanceMethod<bool>(oItem, "ObterBonificacaoPendente", new object[] { percentualBonificacao }).@_() : false;
            }
        }

        public bool VerificarPendenciaDescontoSobreOferta(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                bool validacaoPendenteParaOferta = false;

                var oItem = ctx.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens").@_();

                // Because && short-circuits, ObterDescontoItemOfertaPendente is never called on a
                // null handle.
                validacaoPendenteParaOferta = (!ctx.IsNull(oItem).@_() && ctx.CallInstanceMethod<bool>(oItem, "ObterDescontoItemOfertaPendente").@_());

                return validacaoPendenteParaOferta;
            }
        }

        /// <summary>
        /// Creates a new stateful instance named by the quote type's class name and sets the seller
        /// on it. It then imports quote numero, loads an entity from the instance and registers
        /// that entity in the session.
        /// </summary>
        public string Duplicar(int numero, string codigoVendedor)
        {
            // The type is looked up before the context opens. Its class name is the instance key
            // for the create, seller and import calls.
            var tipo = DomainBase<Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ObterTipoOrcamento(numero);
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                ctx.CreateStatefulInstance(tipo.ObterNomeClasseNaDLLFenix()).@_();
                // The seller is set on "oVendedor" before ImportarOrcamento runs on the same
                // instance.
                ctx.CallInstanceMethod(tipo.ObterNomeClasseNaDLLFenix(), "DefinirValor", new object[] { codigoVendedor }, "oVendedor").@_();
                ctx.CallInstanceMethod(tipo.ObterNomeClasseNaDLLFenix(), "ImportarOrcamento", new object[] { numero }).@_(false, true);
                // The entity is bound to the instance class name, and CarregarOrcamento then fills
                // it from the repository.
                var orcamento = new Entidades.Venda.Orcamento.Orcamento(tipo.ObterNomeClasseNaDLLFenix());
                DomainBase<Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.CarregarOrcamento(orcamento);
                // The returned IdentificadorOrcamento is the session key. FinalizaOrcamento
                // removes the instance with this same key.
                FenixSession.GetCurrent(true).AdicionarInstanciaSessao(orcamento.IdentificadorOrcamento, orcamento);
                return orcamento.IdentificadorOrcamento;
            }
        }

        /// <summary>
        /// Pushes the edited item fields to the instance, recalculates, then returns the item
        /// updated with the values and any user log the instance reports.
        /// </summary>
        public ItemOrcamento EditarItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento item)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                var oItem = ctx.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { item.Identificador }, "oItens").@_();

                // Clears both the instance error log and IdentificadorErro first, so an earlier
                // error does not carry over when this edit succeeds.
                ctx.CallInstanceMethod(oItem, "LimparLogErro").@_();
                item.IdentificadorErro = string.Empty;

                ctx.SetProperty(oItem, "nQuantidade", item.Quantidade).@_();

                ctx.SetProperty(oItem, "lRatearOutrasDespesas", item.DespesasInclusas).@_();

                // Each optional field is written only when set. Clearing it on the entity
                // therefore leaves the instance value in place, and that value is read back below.
                if (item.TipoEntrega != null)
                {
                    ctx.SetProperty(oItem, "cTipoEntrega", item.TipoEntrega.Codigo).@_();
                }

                if (item.DataPrevisaoEntrega.HasValue)
                {
                    ctx.SetProperty(oItem, "dPrevisaoEntrega", item.DataPrevisaoEntrega.Value).@_();
                }

                if (item.DataMarcadaEntrega.HasValue)
                {
                    ctx.SetProperty(oItem, "dEntregaMarcada", item.DataMarcadaEntrega.Value).@_();
                }

                if (item.TurnoEntrega.HasValue)
                {
                    // Enum values other than Manha or Tarde are written as an empty string.
                    ctx.SetProperty(oItem, "cTurnoEntrega", item.TurnoEntrega == TurnosEntrega.Manha ? "M" : item.TurnoEntrega == TurnosEntrega.Tarde ? "T" : string.Empty).@_();
                }

                ctx.CallInstanceMethod(oItem, "DefinirEntregaPosterior", new object[] { item.EntregaPosterior ? 1 : 0 }).@_();
                // ValorTotal is read before AtualizarTotaisOrcamento runs.
                item.ValorTotal = ctx.CallInstanceMethod<double>(oItem, "ObterValorTotal").@_();

                AtualizarTotaisOrcamento(orcamento);

                // Quantity is read again after the totals step, so the returned item shows the
                // stored quantity, which can differ from the one requested.
                item.Quantidade = ctx.GetProperty<double>(oItem, "nQuantidade").@_();

                var logUsuario = ctx.GetProperty<string>(oItem, "LogUsuario").@_();
                // A non-empty LogUsuario becomes IdentificadorErro. An empty one leaves the
                // string.Empty set at the start.
                if (!string.IsNullOrEmpty(logUsuario))
                {
                    item.Quantidade = ctx.GetProperty<double>(oItem, "nQuantidade").@_();
                    item.IdentificadorErro = logUsuario;
                }

                item.DataPrevisaoEntrega = ctx.GetProperty<DateTime?>(oItem, "dPrevisaoEntrega").@_();
                item.DataMarcadaEntrega = ctx.GetProperty<DateTime?>(oItem, "dEntregaMarcada").@_();
                // Uses the same "M"/"T" mapping as DefinirTurnoEntregaItemOrcamento, so any other
                // stored code yields null.
                item.TurnoEntrega = ctx.GetProperty<string>(oItem, "cTurnoEntrega").@_() == "M" ? TurnosEntrega.Manha : ctx.GetProperty<string>(oItem, "cTurnoEntrega").@_() == "T" ? TurnosEntrega.Tarde : (TurnosEntrega?)null;

                return item;
            }
        }

        public void ExcluirItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento item)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // A single id is sent with a trailing comma, in the list form RemoverPorListaID
                // receives. For example, identifier 42 is sent as "42,".
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "RemoverPorListaID", new object[] { item.Identificador.ToString() + "," }, "oItens").@_();
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void AlterarTipoEntregaItens(Entidades.Venda.Orcamento.Orcamento orcamento, string itensAlterarIdentificador, string tipoEntrega)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // The identifier list and delivery type are forwarded unchanged, followed by a
                // totals update.
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "AlterarTipoEntregaPorListaID", new object[] { itensAlterarIdentificador, tipoEntrega }, "oItens").@_(true, false);
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void ExcluirItensOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, string listaIdentificadoresExcluir)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // The list string is forwarded as is. Unlike ExcluirItemOrcamento, no
                // AtualizarTotaisOrcamento call follows.
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "RemoverPorListaID", new object[] { listaIdentificadoresExcluir }, "oItens").@_();
            }
        }

        public void ReordenarItensOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, string listaTuplasIdentificadorEOredemItem)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // The identifier and order string is passed through unchanged, with no totals
                // update afterwards.
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "ReordenarItensOrcamento", new object[] { listaTuplasIdentificadorEOredemItem }, "oItens").@_();
            }
        }

        public void IgualarParcelasPrazo(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // Runs on "oParcelamento" with no arguments. The entity's Parcelamento is not
                // reloaded here.
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "IgualarParcelasPrazo", null, "oParcelamento").@_();
            }
        }

        public void ExcluirParcela(Entidades.Venda.Orcamento.Orcamento orcamento, int codigo)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // Removes the installment whose code is given, under "oParcelamento", without
                // recalculating totals.
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "RemoverPorID", new object[] { codigo }, "oParcelamento").@_();
            }
        }

        /// <summary>
        /// Opens no InvokeContext2. It clears the user message and removes the session instance
        /// stored under IdentificadorOrcamento by Duplicar.
        /// </summary>
        public void FinalizaOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            orcamento.CleanUserMessage();
            var ctx = FenixSession.GetCurrent(true);
            ctx.RemoverInstanciaSessao(orcamento.IdentificadorOrcamento);
        }

        public void GerarParcelas(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            // A payment method code of 0 returns before any context is opened, so no installments
            // are generated and the totals are not touched.
            if (orcamento.CodigoFormaPagamento == 0)
                return;

            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "GerarParcelas", null, "oParcelamento").@_();
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void SubstituirDataMarcadaDataPrevisaoEntregaItens(Entidades.Venda.Orcamento.Orcamento orcamento, DateTime? dataMarcadaEntrega)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // Reads the "oItens" handle as a property and calls the method on it directly. A
                // null date is passed through inside the argument array.
                var oItens = ctx.GetProperty<Guid>(orcamento.DynamicInstanceClass, "oItens").@_();
                ctx.CallInstanceMethod(oItens, "SubstituirDataMarcadaDataPrevisaoEntregaItens", new object[] { dataMarcadaEntrega }).@_();
            }
        }

        public bool ValidarExpedicaoExpressa(Entidades.Venda.Orcamento.Orcamento orcamento, int somenteValidar)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                double indicadorEntregaExpressa = 0;

                // somenteValidar is forwarded as is. The method returns true only when the
                // instance answers exactly 1.
                indicadorEntregaExpressa = ctx.CallInstanceMethod<double>(orcamento.DynamicInstanceClass, "ValidarExpedicaoExpressa", new object[] { somenteValidar }).@_();

                return indicadorEntregaExpressa == 1;
            }
        }

        public bool ObterExpedicaoExpressa(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            // Only Venda quotes are queried. Any other type returns false without opening a
            // context.
            if (orcamento.TipoOrcamento != TiposOrcamento.Venda)
                return false;

            using (var ctx = InvokeContext2.GetForCurrentUser())
            {

                double indicadorEntregaExpressa = 0;

                // Reads the stored flag rather than calling ValidarExpedicaoExpressa, so no
                // validation runs here. Only the value 1 gives true.
                indicadorEntregaExpressa = ctx.GetProperty<double>(orcamento.DynamicInstanceClass, "nExpedicaoExpressa").@_();
                return indicadorEntregaExpressa == 1;
            }
        }
    }
}
