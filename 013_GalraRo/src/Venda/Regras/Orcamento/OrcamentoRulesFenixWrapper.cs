/*
 * Builds and edits sales quotes (orcamento) by driving an external object model through an
 * InvokeContext2 opened for the current user, where each quote, item, installment and list is
 * reached by a Guid handle. Each public method opens its own context, reads sub-object handles
 * such as "oItens" from the quote's DynamicInstanceClass, then sets properties or calls named
 * methods on them, often taking a different path when FenixConfig.Sistema equals "REST". Item
 * additions either reload the entity list with AtualizarListaItens, fetch the stored item from the
 * repository, or build a new ItemOrcamento from values read back from the item object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Integracao.Fenix;
using GalraRo.Produto.Contratos;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Venda.Regras.Orcamento;
using GalraRo.Vendedor.Contratos;
using StringExtensions = GalraRo.Core.StringExtensions;
using ObjectExtensions = GalraRo.Core.ObjectExtensions;
using GalraRo.Core.Logging;
using GalraRo.Security;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRulesFenixWrapper : IOrcamentoRules
    {
        private const string OrcamentoVenda = "OrcamentoVenda";
        private const string OrcamentoVendaRest = "OrcamentoVendaRest";
        private const string OrcamentoOutraSaida = "OrcamentoOutraSaida";
        private const string OrcamentoTransferencia = "OrcamentoTransferencia";

        /// <summary>
        /// Adds several products in one call to the quote's item list, passing the products string
        /// and environment through unchanged.
        /// </summary>
        public void AdicionarVariosItem(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, string produtos, string ambiente)
        {
            // A LogMU is created on every call, but the performance checkpoints below are written
            // only when the logged-in user name equals the same literal given to its constructor.
            var logInternal = new LogMU("AdicionarVariosItem", new[] { "ORC07" }, escreverLogRise: false, escreverLogNomeUsuario: true, classe: null);
            if (UsuarioLogado.Current.NomeUsuario == "ORC07")
            {
                logInternal.Performance("INICIO");
            }
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // The call is routed with "oItens" as its trailing argument, the same member
                // AdicionarItem reads explicitly before calling Adicionar on it.
                ctx.CallInstanceMethod<object>(orcamento.DynamicInstanceClass, "AdicionarVarios", new object[] { produtos, ambiente }, "oItens")._(useDefaultFor: true);
            }
            if (UsuarioLogado.Current.NomeUsuario == "ORC07")
            {
                logInternal.Performance("DEPOIS AdicionarVarios DLL");
            }
            // Runs after the context is disposed, so the entity's item list is refreshed from the
            // object model only once all products have been added.
            orcamento.AtualizarListaItens();
            if (UsuarioLogado.Current.NomeUsuario == "ORC07")
            {
                logInternal.Performance("DEPOIS AtualizarListaItens()");
            }
        }

        /// <summary>
        /// Runs the REST-specific post-processing on the quote object and then reloads the entity's
        /// item list so any items it changed are seen.
        /// </summary>
        public void TratamentosEspecificosRestAposAdicionarItens(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "TratamentosEspecificosRestAposAdicionarItens")._();
            orcamento.AtualizarListaItens();
        }

        /// <summary>
        /// Creates one item and applies each optional field of the contract in a fixed order; when
        /// atualizarTotais is false the quote totals are left stale and the caller must call
        /// AtualizarTotaisOrcamento itself.
        /// </summary>
        public ItemOrcamento AdicionarItem(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, CriarItemOrcamentoContract produto, bool atualizarTotais = true, bool definirPreco = false)
        {
            // Performance checkpoints are written only for the user name matching the LogMU
            // literal, as in AdicionarVariosItem.
            var logInternal = new LogMU("AdicionarItem", new[] { "ORC07" }, escreverLogRise: false, escreverLogNomeUsuario: true, classe: null);
            if (UsuarioLogado.Current.NomeUsuario == "ORC07")
            {
                logInternal.Performance("INICIO");
            }
            // Called before the context is opened, so it runs before any item object is created.
            VerificaProdutoBotaFora(produto);
            
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // Every later step works on the Guid returned by Adicionar on this item-list
                // handle, not on the quote itself.
                Guid oItens = ctx.GetProperty<Guid>(orcamento.DynamicInstanceClass, "oItens")._();

                Guid itemOrcamentoGuid = ctx.CallInstanceMethod<Guid>(oItens, "Adicionar", new object[] { produto.Codigo })._();

                if (!string.IsNullOrEmpty(produto.TipoEntregaPedido))
                {
                    // Set before the encomenda check further down, which can overwrite it with
                    // "F".
                    ctx.SetProperty(itemOrcamentoGuid, "cTipoEntrega", produto.TipoEntregaPedido)._();
                }

                if (!string.IsNullOrEmpty(produto.CodigoFilialRetirada))
                {
                    ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirFilialRetirada", new object[] { produto.CodigoFilialRetirada })._();
                }

                if (!string.IsNullOrEmpty(produto.CodigotFilialTransferencia))
                {
                    ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirFilialTransferencia", new object[] { produto.CodigotFilialTransferencia })._();
                }

                if (!string.IsNullOrEmpty(produto.Carga))
                {
                    ctx.SetProperty(itemOrcamentoGuid, "cCarga", produto.Carga)._(useDefaultFor: false);
                }
                // TipoFaturamento is applied only when definirPreco is true; with definirPreco
                // false a supplied TipoFaturamento is ignored without error.
                if (produto.TipoFaturamento != null)
                {
                    if (definirPreco)
                    {
                        // TipoFaturamento so pode ser definido após definir Filial retirada
                        string codFilialRetirada = ctx.CallInstanceMethod<string>(itemOrcamentoGuid, "ObterFilialRetirada")._();

                        // Read after DefinirFilialRetirada above, so a branch supplied in this
                        // same call counts; if the item has no pickup branch at all the whole
                        // addition stops with a DomainLayerException.
                        if (string.IsNullOrEmpty(codFilialRetirada))
                        {
                            throw new DomainLayerException("Não é possível definir \"TipoFaturamento\" para item sem filial de retirada");
                        }
                        
                        ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirTipoFaturamento", new object[] { produto.TipoFaturamento == null ? (int?)null : produto.TipoFaturamento.GetValueOrDefault().ToInt32() })._();
                    }
                }

                // A quantity of zero or less leaves the item's own quantity untouched.
                if (produto.Quantidade > 0)
                {
                    ctx.SetProperty(itemOrcamentoGuid, "nQuantidade", produto.Quantidade)._(useDefaultFor: false);

                    if (FenixConfig.Sistema.Equals("REST"))
                    {
                        // The value is read back because the item object may change it on
                        // assignment; for example setting 5 and reading 6 throws, naming both
                        // numbers, so the caller never gets an item whose quantity differs from
                        // the request.
                        var quantidade = ctx.GetProperty<double>(itemOrcamentoGuid, "nQuantidade")._();
                        if (quantidade != produto.Quantidade)
                            throw new DomainLayerException($"Não foi possível usar a quantidade informada, verifique a venda mínima do produto [{produto.Codigo}] - Quant. Informada:{produto.Quantidade} - Quant. Ajustada: {quantidade}");
                    }
                }

                // The price is applied only when definirPreco is true and the price is positive;
                // under REST it goes through DefinirPreco, otherwise nPreco is written directly.
                if (produto.Preco > 0 && definirPreco)
                {
                    if (FenixConfig.Sistema.Equals("REST"))
                    {
                        ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirPreco", new object[] { produto.Preco })._();
                    }
                    else
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "nPreco", produto.Preco)._(useDefaultFor: false);
                    }
                }

                // When the item reports a positive encomenda value its delivery type is forced to
                // "F", replacing any TipoEntregaPedido set earlier.
                if (ctx.CallInstanceMethod<int>(itemOrcamentoGuid, "ObterEncomenda")._(useDefaultFor: false) > 0)
                {
                    ctx.SetProperty(itemOrcamentoGuid, "cTipoEntrega", "F")._(useDefaultFor: false);

                    // Only an explicit true counts; a null Encomenda or a false flag leaves
                    // nComprarTotal unset.
                    if (produto.Encomenda?.ComprarQuantidadeTotal == true)
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "nComprarTotal", 1)._(useDefaultFor: false);


                        // The encomenda value is read again after nComprarTotal is set, because
                        // that assignment can change it. It is switched to Manual
                        // only when it is not already Automatica and the TRATAR_VENDAS_SOB_ENCOMENDA
                        // parameter is anything other than "1".
                        if (ctx.CallInstanceMethod<int>(itemOrcamentoGuid, "ObterEncomenda")._() != (int)TipoVendaSobEncomenda.Automatica)
                        {
                            if (DomainBase<Parametro, GalraRo.Repositorios.Comum.IParametroRepository, IParametroRules>.Repository.ObterParametro("TRATAR_VENDAS_SOB_ENCOMENDA") != "1")
                                ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirEncomenda", new object[] { (int)TipoVendaSobEncomenda.Manual })._(useDefaultFor: false);
                        }
                    }
                }

                // Both branches set the same two dates; they differ only in the argument passed to
                // the result call.
                if (FenixConfig.Sistema.Equals("REST"))
                {
                    if (produto.DataMarcadaEntrega != null)
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "dEntregaMarcada", produto.DataMarcadaEntrega.Value)._();
                    }

                    if (produto.DataPrevisaoEntrega != null)
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "dPrevisaoEntrega", produto.DataPrevisaoEntrega.Value)._();
                    }
                }
                else
                {
                    if (produto.DataMarcadaEntrega != null)
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "dEntregaMarcada", produto.DataMarcadaEntrega.Value)._(useDefaultFor: false);
                    }

                    if (produto.DataPrevisaoEntrega != null)
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "dPrevisaoEntrega", produto.DataPrevisaoEntrega.Value)._(useDefaultFor: false);
                    }
                }


                if (produto.TurnoEntrega != null)
                {
                    // Manha maps to "M", Tarde to "T", and any other shift value to an empty
                    // string.
                    ctx.SetProperty(itemOrcamentoGuid, "cTurnoEntrega", produto.TurnoEntrega.Value == TurnosEntrega.Manha ? "M" : (produto.TurnoEntrega.Value == TurnosEntrega.Tarde ? "T" : string.Empty))._(useDefaultFor: false);
                }

                if (produto.ModalidadeEntrega != null || produto.PontoRetirada != null)
                {
                    // When only one of the two values is given, the other is sent as 0.
                    ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirModalidadeEntrega", new object[] { produto.ModalidadeEntrega ?? 0, produto.PontoRetirada ?? 0 })._();
                }

                if (atualizarTotais)
                {
                    AtualizarTotaisOrcamento(orcamento);
                }

                // The returned item is loaded from the repository by the object ID, so it reflects
                // what was stored rather than the values set here.
                int idItem = ctx.CallInstanceMethod<int>(itemOrcamentoGuid, "ObterIDObjeto")._();
                var itemOrcamento = DomainBase<GalraRo.Entidades.Venda.Orcamento.ItemOrcamento, GalraRo.Repositorios.Venda.Orcamento.IOrcamentoRepository, IOrcamentoRules>.Repository.ObterItemOrcamentoPorIdItemObjeto(orcamento, idItem);
                return itemOrcamento;
            }
        }

        /// <summary>
        /// Adds a paint item identified by product and colour; CorTinta must be non-null because
        /// its Codigo is read unconditionally.
        /// </summary>
        public ItemOrcamento AdicionarItemTinta(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, CriarItemOrcamentoContract produto)
        {
            VerificaProdutoBotaFora(produto);
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                Guid oItens = ctx.GetProperty<Guid>(orcamento.DynamicInstanceClass, "oItens")._();

                // The item is created through the "oControleTinta" member of the item list with
                // both the product code and the colour code.
                Guid itemOrcamentoGuid = ctx.CallInstanceMethod<Guid>(oItens, "Adicionar", new object[] { produto.Codigo, produto.CorTinta.Codigo }, "oControleTinta")._();

                // Outside REST none of the delivery, branch, cargo or billing fields are applied
                // to paint items; only quantity is.
                if (FenixConfig.Sistema.Equals("REST"))
                {
                    if (!string.IsNullOrEmpty(produto.TipoEntregaPedido))
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "cTipoEntrega", produto.TipoEntregaPedido)._();
                    }

                    if (!string.IsNullOrEmpty(produto.CodigoFilialRetirada))
                    {
                        ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirFilialRetirada", new object[] { produto.CodigoFilialRetirada })._();
                    }

                    if (!string.IsNullOrEmpty(produto.CodigotFilialTransferencia))
                    {
                        ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirFilialTransferencia", new object[] { produto.CodigotFilialTransferencia })._();
                    }

                    if (!string.IsNullOrEmpty(produto.Carga))
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "cCarga", produto.Carga)._(useDefaultFor: false);
                    }

                    // Unlike AdicionarItem, TipoFaturamento here does not depend on a definirPreco
                    // flag, but it still requires a pickup branch on the item.
                    if (produto.TipoFaturamento != null)
                    {
                        // TipoFaturamento so pode ser definido após definir Filial retirada
                        string codFilialRetirada = ctx.CallInstanceMethod<string>(itemOrcamentoGuid, "ObterFilialRetirada")._();

                        if (string.IsNullOrEmpty(codFilialRetirada))
                        {
                            throw new DomainLayerException("Não é possível definir \"TipoFaturamento\" para item sem filial de retirada");
                        }
                        
                        ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirTipoFaturamento", new object[] { produto.TipoFaturamento == null ? (int?)null : produto.TipoFaturamento.GetValueOrDefault().ToInt32() })._();
                    }
                }

                // Unlike AdicionarItem, the quantity is not read back and compared, so an adjusted
                // quantity is accepted.
                if (produto.Quantidade > 0)
                {
                    ctx.SetProperty(itemOrcamentoGuid, "nQuantidade", produto.Quantidade)._();
                }

                // Paint prices are set on the item list's "oControleTinta" member by paint ID
                // rather than on the item, and only under REST with a positive price.
                if (FenixConfig.Sistema.Equals("REST") && produto.Preco > 0)
                {
                    int idTinta = ctx.CallInstanceMethod<int>(itemOrcamentoGuid, "ObterIDTinta")._();
                    ctx.CallInstanceMethod<object>(oItens, "InformarPrecoTinta", new object[] { idTinta, produto.Preco }, "oControleTinta")._();
                }
                
                if (FenixConfig.Sistema.Equals("REST"))
                {
                    // Same encomenda handling as in AdicionarItem: a positive value forces
                    // delivery type "F", and with ComprarQuantidadeTotal the re-read value and the
                    // TRATAR_VENDAS_SOB_ENCOMENDA parameter decide whether Manual is set.
                    if (ctx.CallInstanceMethod<int>(itemOrcamentoGuid, "ObterEncomenda")._(useDefaultFor: false) > 0)
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "cTipoEntrega", "F")._(useDefaultFor: false);

                        if (produto.Encomenda?.ComprarQuantidadeTotal == true)
                        {
                            ctx.SetProperty(itemOrcamentoGuid, "nComprarTotal", 1)._(useDefaultFor: false);

                            if (ctx.CallInstanceMethod<int>(itemOrcamentoGuid, "ObterEncomenda")._() != (int)TipoVendaSobEncomenda.Automatica)
                            {
                                if (DomainBase<Parametro, GalraRo.Repositorios.Comum.IParametroRepository, IParametroRules>.Repository.ObterParametro("TRATAR_VENDAS_SOB_ENCOMENDA") != "1")
                                    ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirEncomenda", new object[] { (int)TipoVendaSobEncomenda.Manual })._(useDefaultFor: false);
                            }
                        }
                    }

                    if (produto.DataMarcadaEntrega != null)
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "dEntregaMarcada", produto.DataMarcadaEntrega.Value)._();
                    }

                    if (produto.DataPrevisaoEntrega != null)
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "dPrevisaoEntrega", produto.DataPrevisaoEntrega.Value)._();
                    }

                    if (produto.TurnoEntrega != null)
                    {
                        ctx.SetProperty(itemOrcamentoGuid, "cTurnoEntrega", produto.TurnoEntrega.Value == TurnosEntrega.Manha ? "M" : (produto.TurnoEntrega.Value == TurnosEntrega.Tarde ? "T" : string.Empty) )._(useDefaultFor: false);
                    }

                    if (produto.ModalidadeEntrega != null || produto.PontoRetirada != null)
                    {
                        ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirModalidadeEntrega", new object[] { produto.ModalidadeEntrega ?? 0, produto.PontoRetirada ?? 0 })._();
                    }
                }

                // The entity is built from values read back after every setter, so it reflects any
                // adjustments the item object made; quote totals are not recalculated in this
                // method.
                var itemOrcamentoNovo = new ItemOrcamento(orcamento);
                itemOrcamentoNovo.CodigoProduto = ctx.CallInstanceMethod<string>(itemOrcamentoGuid, "ObterIdProduto", null, "oProduto")._();
                itemOrcamentoNovo.DescricaoProduto = ctx.CallInstanceMethod<string>(itemOrcamentoGuid, "ObterDescricaoProduto", null, "oProduto")._();
                itemOrcamentoNovo.Quantidade = ctx.GetProperty<double>(itemOrcamentoGuid, "nQuantidade")._();
                itemOrcamentoNovo.DespesasInclusas = ctx.GetProperty<bool>(itemOrcamentoGuid, "lRatearOutrasDespesas")._();
                itemOrcamentoNovo.QuantidadeEstoque = ctx.GetProperty<double>(itemOrcamentoGuid, "nQtdeDisponivel")._();
                // The lot is a fixed text and not read from the item object.
                itemOrcamentoNovo.Lote = "Não disponível";
                itemOrcamentoNovo.PrecoProduto = ctx.GetProperty<double>(itemOrcamentoGuid, "nPreco")._();
                itemOrcamentoNovo.ValorTotal = ctx.CallInstanceMethod<double>(itemOrcamentoGuid, "ObterValorTotal")._();
                itemOrcamentoNovo.SetTipoEntrega(ctx.GetProperty<string>(itemOrcamentoGuid, "cTipoEntrega")._());

                return itemOrcamentoNovo;
            }
        }

        /// <summary>
        /// Inserts one installment into the quote's "oParcelamento" member and then copies each
        /// optional payment detail onto the returned installment handle.
        /// </summary>
        public void AdicionarParcela(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ParcelaContract parcela)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // The error log is cleared first, so entries in it afterwards come from this
                // insertion.
                ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparLogErro", null, "oParcelamento")._();

                // Tipo is sent as text: empty when it has no value, otherwise its integer, so a
                // type with value 3 becomes "3".
                string tipos = string.Empty;
                if (parcela.Tipo.HasValue)
                {
                    tipos = parcela.Tipo.ToInt32().ToString();
                }
                Guid oParcela = ctx.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "InserirParcela",
                        new object[] { parcela.Vencimento, parcela.Valor, parcela.IdTipoDocumento, tipos, parcela.QuantidadeParcelasCartao, parcela.ValorParcelasCartao }, "oParcelamento")._();

                // Each optional field is written only when non-null, so omitted fields keep
                // whatever the installment object already holds.
                if (parcela.NumeroDocumento != null)
                    ctx.SetProperty(oParcela, "cNumeroDocumento", parcela.NumeroDocumento)._();
                if (parcela.RecebimentoNaEntrega != null)
                    ctx.SetProperty(oParcela, "lRecebimentoNaEntrega", parcela.RecebimentoNaEntrega)._();
                if (parcela.CodigoCMC7 != null)
                    ctx.SetProperty(oParcela, "cCodigoCMC7", parcela.CodigoCMC7)._();
                if (parcela.NumeroBanco != null)
                    ctx.SetProperty(oParcela, "cNumeroBanco", parcela.NumeroBanco)._();
                if (parcela.NumeroAgencia != null)
                    ctx.SetProperty(oParcela, "cNumeroAgencia", parcela.NumeroAgencia)._();
                if (parcela.NumeroConta != null)
                    ctx.SetProperty(oParcela, "cNumeroConta", parcela.NumeroConta)._();
                if (parcela.ContaPortadora != null)
                    ctx.SetProperty(oParcela, "nContaPortadora", parcela.ContaPortadora.GetValueOrDefault())._();
                // Outside REST the card installment count is also written as a property when it is
                // above zero; under REST it travels only through the InserirParcela arguments.
                if (!FenixConfig.Sistema.Equals("REST"))
                {
                    if (parcela.QuantidadeParcelasCartao > 0)
                    {
                        ctx.SetProperty(oParcela, "nQtdeParcelasCartao", parcela.QuantidadeParcelasCartao)._();
                    }
                }
            }
        }

        /// <summary>
        /// Adds an item for a product out of stock with a caller-supplied description, recalculates
        /// totals and returns an entity read back from the item.
        /// </summary>
        public ItemOrcamento AdicionarProdutoForaEstoque(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ProdutoForaEstoqueContract produto)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                var oItens = ctx.GetProperty<Guid>(orcamento.DynamicInstanceClass, "oItens")._();
                // Adicionar is called with no arguments, so the product and its description are
                // applied afterwards, the description through the item's "oProduto" member.
                Guid itemOrcamentoGuid = ctx.CallInstanceMethod<Guid>(oItens, "Adicionar")._();

                ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirProduto", new object[] { produto.Codigo })._();
                ctx.CallInstanceMethod(itemOrcamentoGuid, "DefinirNOvaDescricao", new object[] { produto.Descricao }, "oProduto")._();

                // Quantity and unit price are each written only when positive; otherwise the item
                // keeps its own values, which are then read back below.
                if (produto.Quantidade > 0)
                {
                    ctx.SetProperty(itemOrcamentoGuid, "nQuantidade", produto.Quantidade)._();
                }

                if (produto.PrecoUnitario > 0)
                {
                    ctx.SetProperty(itemOrcamentoGuid, "nPreco", produto.PrecoUnitario)._();
                }

                // Totals are always recalculated here, before the values are read into the
                // returned entity.
                AtualizarTotaisOrcamento(orcamento);

                // This entity is constructed with the item handle, unlike the one built in
                // AdicionarItemTinta.
                var itemOrcamentoNovo = new ItemOrcamento(orcamento, itemOrcamentoGuid);
                itemOrcamentoNovo.CodigoProduto = ctx.CallInstanceMethod<string>(itemOrcamentoGuid, "ObterIdProduto", null, "oProduto")._();
                itemOrcamentoNovo.DescricaoProduto = ctx.CallInstanceMethod<string>(itemOrcamentoGuid, "ObterDescricaoProduto", null, "oProduto")._();
                itemOrcamentoNovo.Quantidade = ctx.GetProperty<double>(itemOrcamentoGuid, "nQuantidade")._();
                itemOrcamentoNovo.DespesasInclusas = ctx.GetProperty<bool>(itemOrcamentoGuid, "lRatearOutrasDespesas")._();
                itemOrcamentoNovo.QuantidadeEstoque = ctx.GetProperty<double>(itemOrcamentoGuid, "nQtdeDisponivel")._();
                itemOrcamentoNovo.Lote = "Não disponível";
                itemOrcamentoNovo.PrecoProduto = ctx.GetProperty<double>(itemOrcamentoGuid, "nPreco")._();
                itemOrcamentoNovo.ValorTotal = ctx.CallInstanceMethod<double>(itemOrcamentoGuid, "ObterValorTotal")._();
                itemOrcamentoNovo.SetTipoEntrega(ctx.GetProperty<string>(itemOrcamentoGuid, "cTipoEntrega")._());

                return itemOrcamentoNovo;
            }
        }

        /// <summary>
        /// Adds each professional to the quote's professional list, choosing AdicionarExterno or
        /// AdicionarInterno by the Externo flag.
        /// </summary>
        public void AdicionarProfissionais(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, IList<ProfissionalContract> profissionais)
        {
            // A null or empty list returns before any context is opened.
            if (profissionais == null || !profissionais.Any())
                return;

            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                foreach (ProfissionalContract profissional in profissionais)
                {
                    // The list handle is read again for every professional rather than once before
                    // the loop.
                    Guid oProfLista = ctx.GetProperty<Guid>(orcamento.DynamicInstanceClass, "oProfissionalLista")._();
                    if (profissional.Externo)
                    {
                        ctx.CallInstanceMethod(oProfLista, "AdicionarExterno", new object[] { profissional.Codigo })._();
                    }
                    else
                    {
                        ctx.CallInstanceMethod(oProfLista, "AdicionarInterno", new object[] { profissional.Codigo })._();
                    }
                }
            }
        }

        /// <summary>
        /// Adds each seller to the quote's "oOutroVendedorLista" member; the same senhaVendedor is
        /// sent with every seller code.
        /// </summary>
        public void AdicionarVendedores(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, IList<VendedorContract> vendedores, string senhaVendedor)
        {
            if (vendedores == null || !vendedores.Any())
                return;

            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                foreach (VendedorContract vendedor in vendedores)
                {
                    ctx.CallInstanceMethod(orcamento.DynamicInstanceClass, "Adicionar", new object[] { vendedor.CodigoVendedor, senhaVendedor }, "oOutroVendedorLista")._();
                }
            }
        }

        /// <summary>
        /// Locates the quote item by its Identificador through "oItens" and stores the customer
        /// purchase-order line on it as a number.
        /// </summary>
        public void AlterarPedidoCompraCliente(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, string pedidoCompraCliente)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                Guid itemOrc = ctx.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")._();
                ctx.SetProperty(itemOrc, "nLInhaOrdemCompraCliente", !string.IsNullOrEmpty(pedidoCompraCliente) ? StringExtensions.ToDouble(pedidoCompraCliente) : (double) 0)._(useDefaultFor: false);
            }
        }

        /// <summary>
        /// Asks the item object for its price simulation as JSON and turns it into a
        /// SimulacaoPrecoItemContract.
        /// </summary>
        public SimulacaoPrecoItemContract ObterSimulacaoPrecoItem(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                Guid itemOrc = ctx.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")._();
                string dataJson = ctx.CallInstanceMethod<string>(itemOrc, "ObterSimulacaoPreco")._();

                // A null JSON string yields null instead of a contract; otherwise the text is
                // piped into the deserializer.
                return dataJson?.Pipe(DeserializeJson._<SimulacaoPrecoItemContract>);
            }
        }
    }
}
