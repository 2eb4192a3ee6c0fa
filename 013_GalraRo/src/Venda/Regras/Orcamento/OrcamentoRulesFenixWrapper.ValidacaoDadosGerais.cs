/*
 * Connects the orcamento entity to a host object reached through InvokeContext2, which it calls
 * and sets properties on by name. Most methods open a context for the current user and address
 * either orcamento.DynamicInstanceClass or an item handle that ObterPorId finds by Identificador
 * in the oItens collection. Results are mostly passed through OkayOrThrowDomain, so a failed host
 * call becomes an exception and the rest of that method does not run. Some methods copy host
 * results back onto the entity, such as inconsistencies, additional discounts and item bonus
 * percentage. Several finish with AtualizarTotaisOrcamento so totals follow the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Infrastructure.Data.Integracao.Fenix;
using GalraRo.Infrastructure.Data.NH.Orcamento.Repositories;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Produto;

using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRulesFenixWrapper :IOrcamentoRules
    {
        /// <summary>
        /// Runs host validation and returns the host's boolean result. Separately, it rebuilds
        /// orcamento.Inconsistencias from the repository, and it throws only when the caller asks
        /// for that.
        /// </summary>
        public bool Validar(Entidades.Venda.Orcamento.Orcamento orcamento, bool jogarExcecaoSeInvalido = false, string filtroIconsistencias = "", List<string> inconsistenciaCapacidadeCargaMsg = null)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Messages and the host error log are cleared before validating, so the validation
                // result and the listed inconsistencies reflect only this run.
                orcamento.CleanUserMessage();
                ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass, "LimparLogErro").OkayOrThrowDomain();
                var ret = ivk.CallInstanceMethod<bool>(orcamento.DynamicInstanceClass, "Validar").OkayOrThrowDomain(false);

                // Extra capacity messages are added as alert inconsistencies after host validation
                // and before the repository listing, so they appear in the grouped list built
                // below.
                if (inconsistenciaCapacidadeCargaMsg != null && inconsistenciaCapacidadeCargaMsg.Count > 0)
                    foreach (var str in inconsistenciaCapacidadeCargaMsg)
                        ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass, "AdicionarInconsistenciaAlerta", new object[] { str }).OkayOrThrowDomain();

                // Reads inconsistencies through the repository, narrowed by filtroIconsistencias.
                // The default empty filter is passed as given.
                var tempInconsistencias = DomainBase<Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ListarInconsistencias(orcamento, filtroIconsistencias);
                // Groups by Tipo in ascending integer order, and each group's Cor comes from its
                // first element. For example, inconsistencies of Tipo 2, 1, 2 give two groups, [1]
                // then [2, 2]. A null or empty result sets Inconsistencias to null.
                orcamento.Inconsistencias = tempInconsistencias != null && tempInconsistencias.Any() ? tempInconsistencias.OrderBy(i => i.Tipo.ToInt32()).GroupBy(i => i.Tipo).Select(i => new GalraRo.Entidades.Venda.Orcamento.TipoInconsistencia()
                {
                    Tipo = i.Key,
                    Cor = i.First().Cor,
                    Inconsistencias = i.ToList()
                })
                .ToList() : null;

                // Messages and the error log are cleared again after the inconsistencies were
                // read, so they don't stay on the host object.
                orcamento.CleanUserMessage();
                ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass, "LimparLogErro").OkayOrThrowDomain();
                // The exception path needs all three conditions: the flag, Pendente situation and
                // a non-null list. Otherwise ret is returned, even when it is false.
                if (jogarExcecaoSeInvalido && orcamento.Situacao == SituacaoVenda.Pendente && orcamento.Inconsistencias != null)
                {
                    // Errors or questions trigger the exception, with the grouped inconsistencies
                    // converted to contracts and attached.
                    if (orcamento.PossuiErros || orcamento.PossuiPerguntas)
                        throw new DomainLayerException("Orçamento possui erros ou pendências ou peguntas", orcamento.Inconsistencias?.TransformList<GalraRo.Venda.Contratos.Orcamento.TipoInconsistenciaContract>());
                }
                return ret;
            }

        }

        /// <summary>
        /// Each value is sent only when present. An empty or null observation, or a null flag,
        /// leaves the host's current value unchanged, so this method cannot clear text.
        /// </summary>
        public void DefinirObservacoes(Entidades.Venda.Orcamento.Orcamento orcamento, string observacao, string observacaoNotaFiscal, bool? usarObservacaoTextoLivreNotaFiscal)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                if (!string.IsNullOrEmpty(observacao))
                {
                    ivk.SetProperty(orcamento.DynamicInstanceClass, "cObservacaoOrcamento", observacao).OkayOrThrowDomain();
                }
                if (!string.IsNullOrEmpty(observacaoNotaFiscal))
                {
                    ivk.SetProperty(orcamento.DynamicInstanceClass, "cObservacaoNF", observacaoNotaFiscal).OkayOrThrowDomain();
                }
                if(usarObservacaoTextoLivreNotaFiscal.HasValue)
                {
                    ivk.SetProperty(orcamento.DynamicInstanceClass, "lUsaObservacaoTextoLivreNF", usarObservacaoTextoLivreNotaFiscal).OkayOrThrowDomain();
                }
            }
        }

        public void DefinirDataValidade(Entidades.Venda.Orcamento.Orcamento orcamento, DateTime dataValidade)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Writes the date directly to the host property dValidade.
                ivk.SetProperty(orcamento.DynamicInstanceClass, "dValidade", dataValidade).OkayOrThrowDomain();
            }
        }

        public void DefinirFinalidade(Entidades.Venda.Orcamento.Orcamento orcamento, FinalidadeOrcamento finalidadeOrcamento)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // The enum travels as its description string, not as its numeric value, so
                // renaming a description changes what the host receives.
                ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass, "DefinirFinalidade", new object[] { finalidadeOrcamento.ToDescriptionString() }).OkayOrThrowDomain();
            }
        }

        public void DefinirDadosECommerce(Entidades.Venda.Orcamento.Orcamento orcamento, string numeroPedidoECommerce, int? oidOrigemPedidoECommerce, string emailPedido, int? oidMarketPlace)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // The origin sent to the host defaults to 7 and is replaced only by a supplied
                // value greater than 7. For example, null, 3 or 7 give 7, while 12 gives 12.
                int oidOrigemPedidoECommerceFenix = 7;

                if (oidOrigemPedidoECommerce.HasValue && oidOrigemPedidoECommerce.Value > 7)
                    oidOrigemPedidoECommerceFenix = oidOrigemPedidoECommerce.Value;

                // Order number, email and marketplace go through unchanged, nulls included.
                ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass, "DefinirOrigemPedidoECommerce", new object[] { numeroPedidoECommerce, oidOrigemPedidoECommerceFenix, emailPedido, oidMarketPlace }).OkayOrThrowDomain();
            }
        }

        public void DefinirIndicadorPresenca(Entidades.Venda.Orcamento.Orcamento orcamento, string indicadorPresenca)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // An empty or null indicator skips the host call entirely.
                if (!string.IsNullOrEmpty(indicadorPresenca))
                {
                    ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass, "DefinirIndicadorPresenca", new object[] { indicadorPresenca }).OkayOrThrowDomain();
                }
            }
        }

        public void DefinirDepositoOrigem(Entidades.Venda.Orcamento.Orcamento orcamento, string codigoDepositoOrigem)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass, "DefinirDepositoOrigem", new object[] { codigoDepositoOrigem }).OkayOrThrowDomain();
            }
        }

        public bool AdicionarPendencia(Entidades.Venda.Orcamento.Orcamento orcamento, string tipoPermissao, string mensagemPermissao, string modulo, string mensagem, int cor, bool motivoObrigatorio)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Returns the host's boolean answer for adding the pendency with the given
                // permission type, messages, module, colour and reason flag.
                return ivk.CallInstanceMethod<bool>(orcamento.DynamicInstanceClass, "AdicionarPendencia", new object[] { tipoPermissao, mensagemPermissao, modulo, mensagem, cor, motivoObrigatorio }).OkayOrThrowDomain();
            }
        }

        public bool RemoverPendencia(Entidades.Venda.Orcamento.Orcamento orcamento, string tipoPermissao)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Returns the host's boolean answer for removing the pendency of this permission
                // type.
                return ivk.CallInstanceMethod<bool>(orcamento.DynamicInstanceClass, "RemoverPendencia", new object[] { tipoPermissao }).OkayOrThrowDomain();
            }
        }

        public bool RemoverLiberacao(Entidades.Venda.Orcamento.Orcamento orcamento, string tipoPermissao)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Returns the host's boolean answer for removing the release of this permission
                // type.
                return ivk.CallInstanceMethod<bool>(orcamento.DynamicInstanceClass, "RemoverLiberacao", new object[] { tipoPermissao }).OkayOrThrowDomain();
            }
        }

        /// <summary>
        /// Rejects a product whose CodigoDisponibilidade equals the fixed code below by throwing
        /// DomainLayerException, and otherwise returns silently.
        /// </summary>
        private static void VerificaProdutoBotaFora(CriarItemOrcamentoContract produto)
        {
            if (produto.CodigoDisponibilidade == 32260)
            {
                throw new DomainLayerException("Produto (" + produto.Codigo + ") indisponível para orçamento." +
                                               "<br>Produto Bota-Fora só pode ser vendido pelo checkout e ecf sem orçamento.");
            }
        }


        /// <summary>
        /// Uses the caller's open context instead of opening one, so every step runs inside the
        /// caller's invocation scope.
        /// </summary>
        private void AdicionarOuAtualizarEndereco(InvokeContext2 ivk, EnderecoContract endereco, Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            // Gets the handle of the client's address object (oEndereco under oCliente). All later
            // calls in this method go to that same handle.
            var enderecos = ivk.GetProperty<Guid>(orcamento.DynamicInstanceClass, "oEndereco", "oCliente", true).OkayOrThrowDomain();
            ivk.CallInstanceMethod<object>(enderecos, "Adicionar").OkayOrThrowDomain();

            // A positive Codigo links an existing address id. Zero or negative leaves the id
            // unset.
            if (endereco.Codigo > 0)
            {
                ivk.CallInstanceMethod<object>(enderecos, "DefinirOIDEndereco", new object[] { endereco.Codigo }).OkayOrThrowDomain();
            }

            // The classification count comes from the oClassificacao sub-object of the address.
            var quantidadecategoria = ivk.CallInstanceMethod<int>(enderecos, "ObterQuantidade", null, "oClassificacao").OkayOrThrowDomain();

            // Walks from the last index down to 1, so removing index i doesn't shift the indices
            // still to be visited. For example, with 3 entries, removing 2 leaves index 1 where it
            // was.
            for (var i = quantidadecategoria; i > 0; i--)
            {
                var enderecoCategoria = ivk.CallInstanceMethod<Guid>(enderecos, "Obter", new object[] { i }, "oClassificacao").OkayOrThrowDomain();
                // The host's integer nrCategoria is cast straight to TipoClassificacaoEndereco for
                // comparison with the contract's list.
                var tipoClassificacao = (TipoClassificacaoEndereco)ivk.GetProperty<int>(enderecoCategoria, "nrCategoria").OkayOrThrowDomain();

                // removendo as classificações que não serão salvas
                if (endereco.Classificacoes == null || endereco.Classificacoes.All(e => e != tipoClassificacao))
                {
                    // When Classificacoes is null, this removal runs for every existing
                    // classification.
                    ivk.CallInstanceMethod<object>(enderecos, "Remover", new object[] { i }, "oClassificacao").OkayOrThrowDomain();
                }
            }

            // Adds only the classifications the host does not already report. Checking each one
            // first also keeps duplicates in the contract list from being added twice.
            if (endereco.Classificacoes != null && endereco.Classificacoes.Any())
            {
                foreach (var tipoCategoria in endereco.Classificacoes)
                {
                    var categoria = (int)tipoCategoria;

                    var jaPossui = ivk.CallInstanceMethod<bool>(enderecos,
                        "VerificarClassificacao", new object[] { categoria }, "oClassificacao").OkayOrThrowDomain();

                    if (jaPossui)
                        continue;

                    ivk.CallInstanceMethod<object>(enderecos,
                        "Adicionar", new object[] { categoria }, "oClassificacao").OkayOrThrowDomain();
                }
            }

            // City and text fields are set every time, with contract values as given, nulls
            // included.
            ivk.CallInstanceMethod<object>(enderecos, "DefinirCidadePeloOid", new object[] { endereco.CodigoCidade }).OkayOrThrowDomain();
            ivk.SetProperty(enderecos, "cBairro", endereco.Bairro).OkayOrThrowDomain();
            ivk.SetProperty(enderecos, "cCep", endereco.Cep).OkayOrThrowDomain();
            ivk.SetProperty(enderecos, "cRua", endereco.Logradouro).OkayOrThrowDomain();
            ivk.SetProperty(enderecos, "cNumero", endereco.Numero).OkayOrThrowDomain();
            ivk.SetProperty(enderecos, "cComplemento", endereco.Complemento).OkayOrThrowDomain();
            ivk.SetProperty(enderecos, "cReferencia", endereco.Referencia).OkayOrThrowDomain();
        }

        /// <summary>
        /// Sets vendor, branch (filial) and budget type on a new orcamento. The branch may change
        /// only when a parameter or an e-commerce import allows it.
        /// </summary>
        private void AdicionarParametrosBasicos(Entidades.Venda.Orcamento.Orcamento orcamento, int oidFilial, string codigoVendedor, int oidReferencia)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // The vendor code is stored on the entity and then sent to the host's oVendedor.
                orcamento.CodigoVendedor = codigoVendedor;
                ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass, "DefinirValor", new object[] { orcamento.CodigoVendedor }, "oVendedor").OkayOrThrowDomain();

                // Since && binds tighter than ||, this reads as: parameter ALTERAR_FILIAL_ORC
                // equals "S", or (oidReferencia above 7 and the repository confirms an e-commerce
                // import). The repository check is skipped when the parameter already allows the
                // change.
                if (DomainBase<Entidades.Comum.Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("ALTERAR_FILIAL_ORC") == "S" || oidReferencia > 7 && DomainBaseRepository<Entidades.Venda.Pedido, IPedidoRepository>.Repository.VerificarImportacaoECommerce(oidReferencia))
                {
                    ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass, "DefinirValor", new object[] { oidFilial }, "oFilial").OkayOrThrowDomain();
                }
                else
                {
                    // Without permission, a requested branch above 7 must equal the host's current
                    // branch oid or the method throws. A branch of 7 or less leaves the default in
                    // place with no check.
                    if (oidFilial > 7)
                    {
                        var oidFilialPadrao = ivk.CallInstanceMethod<int>(orcamento.DynamicInstanceClass, "ObterOID", null, "oFilial").OkayOrThrowDomain();
                        if (oidFilialPadrao != oidFilial) // Faz de conta que permitiu mudar a filial
                            throw new DomainLayerException("Não é possível alterar a filial padrão do orçamento, parâmetro \"Permitir alterar a filial do orçamento\" está desligado e a filial do usuário do token não é a filial da importação");
                    }
                }

                // Sets cTipoOrcamento to "ORCAMENTO".
                ivk.SetProperty(orcamento.DynamicInstanceClass, "cTipoOrcamento", "ORCAMENTO");
            }         
        }

        public void AtualizaItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamentoContract item)
        {
            dynamic instancia = orcamento.DynamicInstance;
            dynamic itens = instancia.oItens;
        }

        public void DefinirAplicativoCriador(Entidades.Venda.Orcamento.Orcamento orcamento, int aplicativo)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Passes the application number to the host's DefinirAplicativoCriador.
                ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass,
                    "DefinirAplicativoCriador", new object[] { aplicativo }).OkayOrThrowDomain();
            }
        }

        /// <summary>
        /// The host expects the percentages in a different order than this signature: with offer,
        /// without offer, payment method, FOB freight, sale range. Keep this array order when
        /// changing the call.
        /// </summary>
        public void AplicarDescontosAdicionais(Entidades.Venda.Orcamento.Orcamento orcamento, double formaPagamento, double freteFob, double faixaVenda, double comOferta, double semOferta)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass,
                        "DefinirPercentualDescontoAdicional", new object[] { comOferta, semOferta, formaPagamento, freteFob, faixaVenda },
                        "oDesconto").OkayOrThrowDomain();

                // Reads the discounts back onto the entity first, then recalculates totals, so
                // both reflect the new percentages.
                AtualizarDescontosAdicionais(orcamento);
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void AtualizarDescontosAdicionais(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // The host returns the discounts as a JSON string, which is deserialized into
                // DescontosAdicionaisContract.
                var descontos = ivk.CallInstanceMethod<string>(orcamento.DynamicInstanceClass,
                    "ObterDescontosAdicionais").OkayOrThrowDomain().Pipe(DeserializeJson._<DescontosAdicionaisContract>);

                // A null deserialization result leaves all five entity discount fields unchanged.
                if (descontos == null) return;

                orcamento.DescontoMaximoFormaPagamento = descontos.DescontoMaximoFormaPagamento;
                orcamento.DescontoFretePorContaDestinatario = descontos.DescontoFretePorContaDestinatario;
                orcamento.DescontoPorFaixaValorVenda = descontos.DescontoPorFaixaValorVenda;
                orcamento.DescontoAdicionalProdutoComOferta = descontos.DescontoAdicionalProdutoComOferta;
                orcamento.DescontoAdicionalProdutoSemOferta = descontos.DescontoAdicionalProdutoSemOferta;
            }
        }

        public void DefinirPedidoCompra(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, string pedidoCompra)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Finds the host item whose id matches the entity item's Identificador in oItens.
                var itemOrcamentoFenix = ivk.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens").OkayOrThrowDomain();
                ivk.SetProperty(itemOrcamentoFenix, "cPedidoCompraNoCliente", pedidoCompra).OkayOrThrowDomain(false);
            }
        }

        public void DefinirBonificaoProdutoItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, double? bonificao)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                var itemOrcamentoFenix = ivk.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens").OkayOrThrowDomain();
                // A null bonus writes nothing but still reads the host value back, so the entity's
                // PercentualBonificacao ends up matching the host either way.
                if (bonificao != null)
                {
                    ivk.SetProperty(itemOrcamentoFenix, "nBonificacao", bonificao.Value).OkayOrThrowDomain(false);
                }
                itemOrcamento.PercentualBonificacao = ivk.GetProperty<double>(itemOrcamentoFenix, "nBonificacao").OkayOrThrowDomain(false);
                // Totals are recalculated after the bonus so orcamento sums include it.
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void LiberarOrcamentoAoSair(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Passes straight to the host's LiberarOrcamentoAoSair with no arguments.
                ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass,
                    "LiberarOrcamentoAoSair").OkayOrThrowDomain();
            }
        }

        public void CalcularCustoFreteMarkupReal(Entidades.Venda.Orcamento.Orcamento orcamento, double valorCustoFrete)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // The freight cost goes to the host's DefinirRatearCustoFrete, which receives the
                // value unchanged.
                ivk.CallInstanceMethod<object>(orcamento.DynamicInstanceClass,
                    "DefinirRatearCustoFrete", new object[] { valorCustoFrete }).OkayOrThrowDomain();
            }
        }

        public void DefinirDataCriacao(Entidades.Venda.Orcamento.Orcamento orcamento, DateTime? dataCriacao)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // The nullable date is passed as is, so null is also sent to dDataPedido.
                ivk.SetProperty(orcamento.DynamicInstanceClass, "dDataPedido", dataCriacao).OkayOrThrowDomain();
            }
        }

        public void DefinirDesativaRegimeEspecialItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento,
            ItemOrcamento itemOrcamento, bool desativaRegimeEspecial)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Finds the item by Identificador, then passes the flag to the item's own
                // DefinirDesativaRegimeEspecial method.
                var itemOrcamentoFenix = ivk.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId",
                    new object[] { itemOrcamento.Identificador }, "oItens").OkayOrThrowDomain();
                ivk.CallInstanceMethod<object>(itemOrcamentoFenix, "DefinirDesativaRegimeEspecial", new object[] { desativaRegimeEspecial }).OkayOrThrowDomain();
            }
        }

        public void DefinirBloquearRegimeEspecialItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, bool BloquearRegimeEspecial)
        {
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // Looks up the item, reads lBloquearRegimeEspecial from the orcamento host object
                // and then recalculates totals.
                var itemOrcamentoFenix = ivk.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId",
                    new object[] { itemOrcamento.Identificador }, "oItens").OkayOrThrowDomain();

                var bloquearRegimeEspecial = ivk.GetProperty<bool>(orcamento.DynamicInstanceClass,
                    "lBloquearRegimeEspecial").OkayOrThrowDomain();

                AtualizarTotaisOrcamento(orcamento);
            }
        }
    }
}
