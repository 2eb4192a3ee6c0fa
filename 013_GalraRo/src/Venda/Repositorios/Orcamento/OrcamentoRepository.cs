/*
 * Loads sales quote data from the dynamic Fenix object model into typed entities. The methods that
 * call Fenix directly open an InvokeContext over the current FenixSession and the quote's
 * DynamicInstance, run a lambda against that dynamic object and map the result to entities, all
 * inside a using block so the context is disposed afterwards. CarregarOrcamento fetches a fresh
 * copy of the quote and copies its fields onto the caller's instance, fills the addresses, records
 * the released situation and average-term data once, then recalculates totals. The other methods
 * read payment-form codes, installment grace periods and carrier accounts through the parcelamento
 * sub-objects.
 */
namespace GalraRo.Venda.Repositorios.Orcamento
{
    using GalraRo.Comum;
    using GalraRo.Data.Pagging;
    using GalraRo.Entidades.Comum;
    using GalraRo.Entidades.Financeiro;
    using GalraRo.Entidades.Venda.Orcamento;
    using GalraRo.Integracao.Fenix;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using McFin = GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro;
    using McParc = GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
    using CCComum = GalraRo.Entidades.Comum;
    using GalraRo.Repositorios.Venda.Orcamento;

    /// <summary>
    /// Classe que implementa o repositorio de orçamentos
    /// </summary>
    public partial class OrcamentoRepository : RepositoryBase, IOrcamentoRepository
    {
        #region Constantes da Classe

        /// <summary>
        /// Constane que representa o objeto de orcamento de venda no Fenix
        /// </summary>
        private const string OrcamentoVenda = "OrcamentoVenda";

        /// <summary>
        /// Constane que representa o objeto de orcamento de outra saida no Fenix
        /// </summary>
        private const string OrcamentoOutraSaida = "OrcamentoOutraSaida";

        /// <summary>
        /// Constane que representa o objeto de orcamento de transferencia no Fenix
        /// </summary>
        private const string OrcamentoTransFerencia = "OrcamentoTransferencia";

        private const string ConsultarHistoricoOrcamentoClasse = "ctrClassConsultarHistoricoOrcamento";

        private const string ConsultarOrcamentoListaClasse = "ctrClassPesquisarPedidos";

        private const string TipoDeDocumentoClasse = "TipoDeDocumento";

        #endregion

        #region Métodos Públicos
        
        /// <summary>
        /// Takes the payment form from ObterFormaPagamento and copies its code and document-type
        /// code onto the quote.
        /// </summary>
        public void CarregarFormaPagamento(Orcamento orcamento)
        {
            McParc.FormaPagamento formaPagamento = this.ObterFormaPagamento(orcamento);

            // If no payment form is found, the quote keeps its current codes.
            if (formaPagamento == null) return;

            // Recuperando o código da forma de pagamento e do documento.
            orcamento.CodigoFormaPagamento = formaPagamento.Codigo;
            orcamento.CodigoTipoDocumento = formaPagamento.CodigoTipoDocumento;
        }

        /// <summary>
        /// Carrega os dados do orçamento
        /// </summary>
        /// <param name="orcamento"></param>
        public void CarregarOrcamento(Orcamento orcamento)
        {
            // The context is bound to the quote's own dynamic instance, so ObterOrcamento reads
            // that same Fenix object.
            using (var contexto = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance, true))
            {
                // Execute returns a separate Orcamento. Its fields are copied onto the caller's
                // instance so existing references stay valid, and fields not copied here, such as
                // SituacaoLiberado and PreencheuPrazoMedioLiberado, keep their earlier values.
                Orcamento o = contexto.Execute<Orcamento>((dynamic orcamentoMc, FenixContext c) => orcamentoMc.ObterOrcamento(), true, true);

                orcamento.IdObjeto = o.IdObjeto;
                orcamento.Numero = o.Numero;
                orcamento.CodigoDAV = o.CodigoDAV;
                orcamento.SomenteLeitura = o.SomenteLeitura;
                orcamento.TPO = o.TPO;
                orcamento.Situacao = o.Situacao;
                orcamento.DescricaoSituacao = o.DescricaoSituacao;
                orcamento.DataPrevisaoEntrega = o.DataPrevisaoEntrega;
                orcamento.DataMarcadaEntrega = o.DataMarcadaEntrega;
                orcamento.TurnoEntrega = o.TurnoEntrega;
                orcamento.EntregaPosterior = o.EntregaPosterior;
                orcamento.FinalidadeVenda = o.FinalidadeVenda;
                orcamento.DataValidade = o.DataValidade;
                orcamento.PedidoCompraCliente = o.PedidoCompraCliente;
                orcamento.CodigoFormaPagamento = o.CodigoFormaPagamento;
                orcamento.CodigoTipoDocumento = o.CodigoTipoDocumento;
                orcamento.Indicador = o.Indicador;
                orcamento.Vendedor = o.Vendedor;
                orcamento.Filial = o.Filial;
                orcamento.RequisitarFinalidadeVenda = o.RequisitarFinalidadeVenda;
                orcamento.ObservacaoNF = o.ObservacaoNF;
                orcamento.ObservacaoOrcamento = o.ObservacaoOrcamento;
                orcamento.EnderecoEntrega = o.EnderecoEntrega;
                orcamento.EnderecoCobranca = o.EnderecoCobranca;
                orcamento.EnderecoFaturamento = o.EnderecoFaturamento;
                orcamento.DataAtualizacao = o.DataAtualizacao;
                orcamento.UsarObservacaoTextoLivreNF = o.UsarObservacaoTextoLivreNF;
                orcamento.ClienteNaoCadastrado = o.ClienteNaoCadastrado;
                // Addresses come from a separate query made with the caller's instance, not from
                // the fetched copy.
                orcamento.Enderecos = this.ListarEnderecosOrcamento(orcamento);
                orcamento.UtilizaPlanoPagamento = o.UtilizaPlanoPagamento;
                orcamento.TipoOrcamento = o.TipoOrcamento;
                orcamento.TipoFrete = o.TipoFrete;
                orcamento.DescricaoTipoFrete = o.DescricaoTipoFrete;
                // Destination deposit and tax fields are copied only for OutrasSaidas quotes; for
                // other types the caller's earlier values remain.
                if (o.TipoOrcamento == TiposOrcamento.OutrasSaidas)
                {
                    orcamento.CodigoDepositoDestino = o.CodigoDepositoDestino;
                    orcamento.CodigoMensagemTributaria = o.CodigoMensagemTributaria;
                    orcamento.OperacaoTributada = o.OperacaoTributada;
                    orcamento.MercadoriaComRetorno = o.MercadoriaComRetorno;
                }
                // The destination branch is copied only for transfer quotes.
                if (o.TipoOrcamento == TiposOrcamento.Transferencias)
                {
                    orcamento.FilialDestinoCodigo = o.FilialDestinoCodigo;
                }

                orcamento.CodigoDepositoOrigem = o.CodigoDepositoOrigem;

                // Quando o orçamento já possui número e ainda não tem a situação de liberado, atribuímos a situação atual como liberada.
                if (orcamento.Numero.HasValue && orcamento.Numero.Value != 0 && !orcamento.SituacaoLiberado.HasValue)
                {
                    orcamento.SituacaoLiberado = orcamento.Situacao;
                }
                // The payment form's average-term parameter and the average term are captured only
                // once. For example, with Numero 15 and SituacaoLiberado null, the line above sets
                // SituacaoLiberado to the current Situacao. If that is not
                // ApenasOrcandoNaoFazReservaEstoque, this block runs and sets the flag, so later
                // reloads skip it and keep the first values.
                if (orcamento.SituacaoLiberado.HasValue && orcamento.SituacaoLiberado.Value != GalraRo.Comum.SituacaoVenda.ApenasOrcandoNaoFazReservaEstoque && orcamento.Numero.HasValue && orcamento.Numero.Value != 0 && !orcamento.PreencheuPrazoMedioLiberado)
                {
                    orcamento.PreencheuPrazoMedioLiberado = true;
                    // The parameter is looked up by the payment form code of the freshly fetched
                    // quote, not by the caller's code.
                    orcamento.FormaDePagarPrazoMedioLiberado = Parametro.Obter("FORMADEPAGAR_PRAZO_MEDIO", o.CodigoFormaPagamento);
                    orcamento.PrazoMedioLiberado = o.PrazoMedioLiberado;
                }

                // Calculamos o total do pedido
                orcamento.AtualizarTotais();
            }
        }

        /// <summary>
        /// Método responsável por listar as cargéncias de uma parcela
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="codigoParcela"></param>
        public IList<McParc.CarenciaParcelaPlanoPagamento> ListarCarenciasParcelaPlanoPagamento(Orcamento orcamento, int codigoParcela)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance, true))
            {
                // Filter lambda run against the grace-period object. It clears earlier filters
                // first, so only the installment filter for codigoParcela applies before
                // BuscarLista runs.
                Func<object, FenixContext, string> action = (dynamic o, FenixContext c)
                                                             => { o.LimparFiltro();
                                                                  o.AdicionarFiltro(o.oEnum.ENum_ParcelaPlano(), codigoParcela);
                                                                  return o.BuscarLista(); };

                // The selector lambda reaches the grace-period object through
                // oParcelamento.oControlePlanodePagamento.oCarenciaParcela, and the filter lambda
                // is applied to that object.
                var result = context.List<McParc.CarenciaParcelaPlanoPagamento>(action, (dynamic c) => c.oParcelamento.oControlePlanodePagamento.oCarenciaParcela, 0, 0, true);
                // Returns null, not an empty list, when List returns no result.
                return result != null ? result.Entities : null;
            }
        }

        /// <summary>
        /// Método responsável por obter uma lista de contas portadoras
        /// </summary>
        /// <param name="orcamento"></param>
        /// <returns></returns>
        public IList<ContaPortadora> ListarContasPortadoras(Orcamento orcamento)
        {
            // The list of carrier accounts comes from the quote's parcelamento object.
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance, true))
                return context.Execute<List<ContaPortadora>>((dynamic o, FenixContext c) => o.oParcelamento.ObterListaContasPortadoras(), false, false);
        }

        #endregion
    }
}
