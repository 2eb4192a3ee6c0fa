using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using Spring.Transaction.Interceptor;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Comum.Contratos;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Contratos.Lote;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Regras.Vendedor;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Produto;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Vendedor.Contratos;
using ItensTotaisOrcamentoContract = GalraRo.Venda.Contratos.Orcamento.ItensTotaisOrcamentoContract;
using DadosFaturamentoOutrasSaidasContract = GalraRo.Venda.Contratos.Orcamento.DadosFaturamentoOutrasSaidasContract;
using ClienteCentroCustoContract = GalraRo.Domain.Orcamento.Contracts.Comum.Cliente.ClienteCentroCustoContract;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        #region Métodos Lista Pedidos

        public PageMessage<ProdutoControleLoteContract> ListarProdutosControleLote(FiltrosListarProdutosControleLoteContract filtros)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(filtros.IdentificadorOrcamento);

            var result = orcamento.ListarProdutosControleLote(filtros);

            return result != null
                ? result.Transform<PageMessage<ProdutoControleLoteContract>>()
                : null;
        }

        public PageMessage<ProfissionalContract> ListarProfissionais(FiltrosListarProfissionaisContract filtros)
        {
            var lista = DomainBaseNoRules<Profissional, IProfissionalRepository>.Repository.Listar(filtros);

            return lista != null
                ? lista.Transform<PageMessage<ProfissionalContract>>()
                : null;
        }

        public IList<RoteiroEntregaContract> ListarRoteirosEntrega(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var listaEntidades = DomainBaseNoRules<RoteiroEntrega, IEntregaRepository>.Repository.Listar(orcamento);

            return listaEntidades != null
                ? listaEntidades.TransformList<RoteiroEntregaContract>()
                : null;
        }

        public IList<SituacaoOrcamentoContract> ListarSituacoesOrcamento(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var lista = DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ListarSituacoesOrcamento(orcamento);

            return lista != null
                ? lista.TransformList<SituacaoOrcamentoContract>()
                : null;
        }

        public IList<SituacaoVendaContract> ListarSituacoesVenda()
        {
            var lista = DomainBaseNoRules<SituacaoVenda, IOrcamentoRepository>.Repository.ListarSituacoesVenda();

            return lista != null
                ? lista.TransformList<SituacaoVendaContract>()
                : null;
        }

        public IList<TipoEntregaContract> ListarTiposEntrega()
        {
            var lista = DomainBaseNoRules<TipoEntrega, ITipoEntregaRepository>.Repository.Listar();

            return lista != null
                ? lista.TransformList<TipoEntregaContract>()
                : null;
        }

        public bool ClienteTrabalhaComComissaoDesconto()
        {
            return DomainBaseRepository<Domain.Orcamento.Entities.Produto.ComissaoDesconto, IComissaoDescontoRepository>.Repository.ClienteTrabalhaComComissaoDesconto();
        }

        /// <summary>
        /// The company code starts at 7 and is replaced only by a customer code above 7: first the
        /// quote's own customer code, then the linked customer's code. A quote with code 3 and
        /// customer code 12 queries 12; one with both at or below 7 queries 7.
        /// </summary>
        public IList<ClienteCentroCustoContract> ListarClienteCentroCusto(string identificadorOrcamento, string nomeCentroCusto)
        {
            int empresa = 7;
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // The null check tolerates a missing quote, in which case the default code is used.
            if (orcamento != null && orcamento.CodigoCliente > 7)
                empresa = orcamento.CodigoCliente;

            if (orcamento != null && empresa <= 7)
            {
                if (orcamento.Cliente != null && orcamento.Cliente.Codigo > 7)
                    empresa = orcamento.Cliente.Codigo;
            }

            var listaEntidades = DomainBaseRepository<Domain.Orcamento.Entities.Cliente.ClienteCentroCusto, IClienteCentroCustoRepository>.Repository.Listar(empresa, nomeCentroCusto);

            return listaEntidades != null
                ? listaEntidades.TransformList<ClienteCentroCustoContract>()
                : null;
        }
        public PageMessage<TipoEntregaOrcamentoContract> ListarTiposEntregaOrcamento(FiltrosListarTiposEntregaContract filtros)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(filtros.IdentificadorOrcamento);

            var lista = DomainBaseNoRules<TipoEntregaOrcamento, ITipoEntregaOrcamentoRepository>.Repository.Listar(orcamento, filtros);

            return lista != null
                ? lista.Transform<PageMessage<TipoEntregaOrcamentoContract>>()
                : null;
        }

        /// <summary>
        /// Read-uncommitted and read-only: the operation list may reflect uncommitted changes, and
        /// nothing done in this transaction is meant to persist.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<TipoOperacaoContract> ListarTiposOperacaoOrcamento(string identificadorOrcamento)
        {
            var pedido = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            // The operation filter depends only on the quote type: "9" for an exchange, "8" for a
            // return, and "2" for every other type, including a sale.
            var parametro = pedido.TipoOrcamento == TiposOrcamento.TROCA ? "9" : (pedido.TipoOrcamento == TiposOrcamento.DEVOLUCAO ? "8" : "2");
            // The list is also narrowed to the quote's branch, so a quote with no branch loaded
            // fails here.
            var lista = TipoOperacaoOrcamento.Listar(parametro, pedido.Filial.Oid);

            return lista != null
                ? lista.TransformList<TipoOperacaoContract>()
                : null;
        }

        public IList<TransportadoraContract> ListarTransportadoras(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var listaEntidades = DomainBaseNoRules<Transportadora, ITransportadoraOrcamentoRepository>.Repository.Listar(orcamento);

            return listaEntidades != null
                ? listaEntidades.TransformList<TransportadoraContract>()
                : null;
        }

        public IList<TransportadoraContract> ListarTransportadorasRedespacho(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var listaEntidades = DomainBaseNoRules<Transportadora, ITransportadoraOrcamentoRepository>.Repository.ListarRedespacho(orcamento);

            return listaEntidades != null
                ? listaEntidades.TransformList<TransportadoraContract>()
                : null;
        }

        public PageMessage<VendedorContract> ListarVendedores(FiltrosListarVendedoresContract filtros)
        {
            var lista = DomainBase<Entidades.Vendedor.Vendedor, IVendedorRepository, IVendedorRules>.Repository.Listar(filtros);

            return lista != null
                ? lista.Transform<PageMessage<VendedorContract>>()
                : null;
        }

        public GalraRo.Venda.Contratos.Orcamento.Autorizado.AutorizadoContract ObterAutorizado(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var autorizado = orcamento.ObterAutorizado();

            return autorizado != null
                ? autorizado.Transform<GalraRo.Venda.Contratos.Orcamento.Autorizado.AutorizadoContract>()
                : null;
        }

        public string ObterDAV(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // The quote is passed to its own method as the argument.
            return orcamento.ObterDAV(orcamento);
        }

        public DadosFaturamentoOutrasSaidasContract ObterDadosFaturamentoOutrasSaidas(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            return orcamento != null
                ? orcamento.Transform<DadosFaturamentoOutrasSaidasContract>()
                : null;
        }

        public DadosDestinoTransferenciaContract ObterDadosDestinoTransferencia(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            return orcamento != null
                ? orcamento.Transform<DadosDestinoTransferenciaContract>()
                : null;
        }

        /// <summary>
        /// The item is resolved from the quote before the rules build its temporary description.
        /// </summary>
        public string ObterDescricaoTemporaria(string identificadorOrcamento, int itemOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var itemDoOrcamento = orcamento.ObterItem(itemOrcamento);

            return DomainBase<ItemOrcamento, IOrcamentoRepository, IOrcamentoRules>.Rules.ObterDescricaoTemporaria(orcamento, itemDoOrcamento);
        }

        public GalraRo.Venda.Contratos.Orcamento.Produto.DadosEncomendaProdutoContract ObterEncomendaItemOrcamento(string identificadorOrcamento, int identificador)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var item = orcamento.ObterItem(identificador);

            // Returns null when the item is not found or has no order data.
            return item?.Encomenda;
        }

        /// <summary>
        /// Dates are changed on the loaded quote and the updated items and totals are returned;
        /// nothing in this method persists them.
        /// </summary>
        public ItensTotaisOrcamentoContract SubstituirDataMarcadaDataPrevisaoEntregaItens(string identificadorOrcamento, DateTime? dataMarcadaEntrega)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.SubstituirDataMarcadaDataPrevisaoEntregaItens(dataMarcadaEntrega);

            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        public EntregaContract ObterEntrega(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var objeto = orcamento.Transform<EntregaContract>();

            // Trabalha Expedição Expressa Sem Intervenção
            if (orcamento.TipoOrcamento == TiposOrcamento.Venda)
            {
                // The parameter is inverted: express shipping is seller-driven unless the branch
                // parameter equals "S". A missing or any other value counts as seller-driven.
                var trabalhaExpedicaoExpressa = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("TRABALHA_EXPEDICAO_EXPRESSA_SEM_INTERVENCAO_VENDEDOR", orcamento.Filial.Oid) != "S";

                // The stored express-shipping value is read before validation so it can be
                // restored for saved quotes below.
                var value = orcamento.ObterExpedicaoExpressa();
                // The validation receives 1 when seller-driven and 0 otherwise.
                var possuiProdutoMangueira = orcamento.ValidarExpedicaoExpressa(((trabalhaExpedicaoExpressa) ? 1 : 0));

                // The option is enabled for the seller only when shipping is seller-driven and
                // validation passes.
                objeto.HabilitarExpedicaoExpressa = trabalhaExpedicaoExpressa && possuiProdutoMangueira;

                // Without seller intervention the flag follows the validation result directly.
                if (!trabalhaExpedicaoExpressa)
                    objeto.ExpedicaoExpressa = possuiProdutoMangueira;

                // For a saved quote (number above 0) the stored value wins when the quote is
                // read-only, or when it is editable and validation passed; a new quote keeps the
                // computed value.
                if (orcamento.Numero > 0 && orcamento.SomenteLeitura || orcamento.Numero > 0 && !orcamento.SomenteLeitura && possuiProdutoMangueira)
                    objeto.ExpedicaoExpressa = value;
            }

            return objeto;
        }

        public PageMessage<ItemHistoricoOrcamentoContract> ObterHistoricoOrcamento(PesquisaHistoricoOrcamentoContract pesquisa)
        {
            var lista = DomainBase<HistoricoOrcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ListarHistoricoOrcamento(pesquisa);

            return lista != null
                ? lista.Transform<PageMessage<ItemHistoricoOrcamentoContract>>()
                : null;
        }

        public IndicadorOrcamentoContract ObterValoresIndicador(string identificadorOrcamento, int? codigoIndicador)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var indicador = orcamento.ObterValoresIndicador(codigoIndicador);

            return indicador != null
                ? indicador.Transform<IndicadorOrcamentoContract>()
                : null;
        }

        public IndicadorOrcamentoContract ObterIndicador(string identificadorOrcamento, int? codigoIndicador)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var indicador = orcamento.ObterIndicador(codigoIndicador);

            return indicador != null
                ? indicador.Transform<IndicadorOrcamentoContract>()
                : null;
        }

        public EnviarEmailContract ObterInformacoesEnvioEmailCliente(string identificadorOrcamento)
        {
            // Unlike most methods here, the quote is loaded directly by identifier; a missing
            // quote throws before the e-mail data is read.
            var objeto = Orcamento.Obter(identificadorOrcamento).EmailCliente;

            return objeto != null
                ? objeto.Transform<EnviarEmailContract>()
                : null;
        }

        /// <summary>
        /// Same as above, but the quote is found by its order number.
        /// </summary>
        public EnviarEmailContract ObterInformacoesEnvioEmailClientePorNumero(int numeroPedido)
        {
            var objeto = Orcamento.Obter(numeroPedido).EmailCliente;

            return objeto != null
                ? objeto.Transform<EnviarEmailContract>()
                : null;
        }

#if ORCAMENTO_SEMANA_FATURAMENTO // left out for good (see README): another version's method, in no contract and called by nothing;
        // it needs Orcamento.DataPrevisaoFatItem/SemanaPadrao/ObterItem(codigoProduto, item) and DateTime.ObterSemanaFaturamento(), which this version lacks.
        public GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract SubstituirDataPrevisaoFaturamentoItem(string identificadorOrcamento, GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract contract, DateTime dataPrevisaoEntregaItem)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var item = orcamento.ObterItem(contract.CodigoProduto, contract.Item);

            // A standard week of 0 leaves the date unchanged; 8 stores the given date as is; any
            // other week stores the billing week derived from the date. The date is set on the
            // quote, not on the returned item.
            orcamento.DataPrevisaoFatItem = orcamento.SemanaPadrao != 0
                ? orcamento.SemanaPadrao == 8 ? dataPrevisaoEntregaItem : dataPrevisaoEntregaItem.ObterSemanaFaturamento()
                : orcamento.DataPrevisaoFatItem;

            // The item is looked up by product code and item number; a missing item throws here.
            return item.Transform<GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract>();
        }
#endif

        public IList<GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract> ObterItensOrcamento(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var lista = orcamento.ObterListaItensAtualizada();

            return lista != null
                ? lista.TransformList<GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract>()
                : null;
        }

        public LotesProdutoContract ObterLotesProduto(GalraRo.Venda.Contratos.Orcamento.Produto.FiltrosListarLotesProdutoContract filtros)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(filtros.IdentificadorOrcamento);
            // Lots are fetched only for an item that belongs to this quote; an unknown item object
            // code returns null.
            var itemOrcamento = orcamento.ObterItemOrcamentoPorCodigoObjetoItem(filtros.CodigoObjetoItemOrcamento);

            if (itemOrcamento == null)
                return null;

            var itensOrcamentos = new List<ItemOrcamento>();

            itensOrcamentos.Add(itemOrcamento);

            var lotes = LoteProdutoOrcamento.Repository.Listar(orcamento, filtros);

            // Lots are sorted only when some were found; an empty page is returned unsorted.
            if (lotes != null && lotes.Entities.Count() > 0)
            {
                IEnumerable<Entidades.Venda.Orcamento.LoteProdutoOrcamento> entities = null;

                // With product expiry control set to "S", lots go by earliest expiry and then by
                // smallest available quantity; otherwise they go by internal lot code.
                if (Parametro.Igual("CONTROLE_VALIDADE_PRODUTOS", "S", false))
                {
                    entities = lotes.Entities.OrderBy(f => f.Validade).ThenBy(f => f.QuantidadeDisponivel);
                }
                else
                {
                    entities = lotes.Entities.OrderBy(f => f.LoteInterno);
                }

                // The sorted sequence is materialised back onto the page so the mapping below sees
                // the new order.
                lotes.Entities = entities.ToList();
            }

            var loteProdutoOrcamentoContract = new LotesProdutoContract
            {
                CodigoObjetoItemOrcamento = itemOrcamento.Identificador,
                CodigoProduto = itemOrcamento.CodigoProduto,
                DescricaoProduto = itemOrcamento.DescricaoProduto,
                QuantidadePedida = itemOrcamento.Quantidade,
                QuantidadeReservada = orcamento.ObterQuantidadeReservadaLoteProduto(filtros.CodigoObjetoItemOrcamento),
                Lotes = lotes?.Transform<PageMessage<LoteProdutoContract>>(),
                ItensOrcamento = itensOrcamentos?.TransformList<GalraRo.Venda.Contratos.Orcamento.Produto.ItemOrcamentoContract>()
            };


            return loteProdutoOrcamentoContract;
        }

        /// <summary>
        /// The password is passed to the quote, which decides whether markup data is returned; a
        /// null markup yields a null contract.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.Markup.MarkupContract ObterMarkup(string identificadorOrcamento, string senha)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            var markup = orcamento.ObterMarkup(senha);

            return markup != null
                ? markup.Transform<GalraRo.Venda.Contratos.Orcamento.Markup.MarkupContract>()
                : null;
        }

        /// <summary>
        /// The integer overload loads the quote by number, bypassing the identifier lookup used by
        /// the string overload.
        /// </summary>
        public GalraRo.Venda.Contratos.Orcamento.Markup.MarkupContract ObterMarkupRest(int identificadorOrcamento, string senha)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento);

            var markup = orcamento.ObterMarkup(senha);

            return markup != null
                ? markup.Transform<GalraRo.Venda.Contratos.Orcamento.Markup.MarkupContract>()
                : null;
        }

        public OrcamentoContract ObterOrcamento(string identificadorOrcamento)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            return orcamento.Transform<OrcamentoContract>();
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public OrcamentoImpressaoContract ObterOrcamentoImpressao(int numeroOrcamento)
        {
            var pedidoImpressaoContract = new OrcamentoImpressaoContract();
            // When the configured print mode is "DLL" (case-insensitive), the quote is loaded and
            // mapped here; any other value, or no value, takes the stored print routine instead.
            if (FenixConfig.ImpressaoOrcamento?.ToUpper() == "DLL")
            {
                var orcamento = Orcamento.Obter(numeroOrcamento);
                // If no quote has that number, the contract becomes null and the sort step below
                // dereferences it, so a missing quote number surfaces as an exception rather than
                // a null result.
                pedidoImpressaoContract = orcamento != null ? orcamento.Transform<OrcamentoImpressaoContract>() : null;
            }
            else
            {
                // Any failure from the stored print routine is rethrown as a ServiceLayerException
                // with the inner message appended, so the caller sees one exception type for this
                // path.
                try
                {
                    pedidoImpressaoContract = OrcamentoImpressao.ObterImpressao(numeroOrcamento);
                }
                catch (Exception ex)
                {
                    throw new ServiceLayerException($"Ocorreu um erro ao tentar Imprimir um orçamento, favor entrar em contato com a GalraRo: {ex.Message}", ex);
                }
            }
            // Items are reordered after either path fills the contract, so both print modes hand
            // back items in the same order.
            pedidoImpressaoContract.ItensOrcamento = RetornarListaOrdenadaItensOrcamentoImpressao(pedidoImpressaoContract.ItensOrcamento);
            return pedidoImpressaoContract;
        }
        #endregion Métodos Lista Pedidos
    }
}
