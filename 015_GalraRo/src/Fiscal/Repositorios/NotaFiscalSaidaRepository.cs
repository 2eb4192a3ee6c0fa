/*
 * Reads outgoing fiscal notes (NotaFiscalSaida) by order, by integration and for e-commerce
 * platforms, mixing NHibernate QueryOver criteria over mapped entities with hand-written SQL
 * against the underlying tables. The QueryOver methods start from Session, add filters one by one
 * on a null alias variable, and end in a list, a summed value or a page requested through
 * PageMessage. The three paged SEFAZ lookups share one shape: optional integration joins, fixed
 * status filters, a date range checked by DateValidator, ordering by note number, then paging. The
 * SQL methods map aliased columns onto contract classes through DeepTransformer or AliasToBean,
 * and some call other repositories per row for parameters, operation types or note items. The
 * class declares no fields, so every method works only through the Session it inherits.
 */
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Validators;
using GalraRo.Data.NHibernate.Transform;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Fiscal.NotaFiscal;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Fiscal.NotaFiscal;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Fiscal.Contratos;
using GalraRo.Fiscal.Contratos.NotaFiscal.Saida;
using GalraRo.Integracao.Contratos;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Spring.Transaction.Interceptor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalraRo.Fiscal.Repositorios
{
    /// <summary>
    /// Adds output-note queries on top of the generic NotaFiscalRepository for NotaFiscalSaida;
    /// Session and the Page and Transform helpers used below come from outside this class.
    /// </summary>
    public class NotaFiscalSaidaRepository : NotaFiscalRepository<NotaFiscalSaida>, INotaFiscalSaidaRepository
    {
        /// <summary>
        /// The read-only, read-uncommitted transaction means this query may see rows other
        /// transactions have not yet committed; the other attributed methods here use the same
        /// setting.
        /// </summary>
        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public IList<NotaFiscalSaida> ListarPorPedido(int numeroPedido)
        {
            // Matches on the order number alone, with no filter on confirmation, cancellation or
            // operation type, so cancelled and unconfirmed notes are returned too.
            var registros = Session.QueryOver<NotaFiscalSaida>()
                .Where(n => n.Pedido.Numero == numeroPedido)
                .List();

            // An order with no notes raises RegisterNotFoundException instead of returning an
            // empty list, so callers must catch it rather than test for emptiness.
            if (registros == null || !registros.Any())
                throw new RegisterNotFoundException();

            return registros;
        }

        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public double ObterValorTotalItensEntregue(int numeroPedido)
        {
            // The alias stays null; it only names the root entity inside the lambdas so QueryOver
            // can turn them into column references.
            NotaFiscalSaida nfSaidaAlias = null;

            // Sums ValorTotal over the order's notes that are confirmed, not cancelled, and whose
            // operation hierarchy number starts with "2"; the LIKE "2%" keeps every hierarchy
            // under that top level.
            var total = Session.QueryOver<NotaFiscalSaida>(() => nfSaidaAlias)
                .Where(() => nfSaidaAlias.Pedido.Numero == numeroPedido)
                .Where(() => nfSaidaAlias.DataCancelamento == null)
                .Where(() => nfSaidaAlias.Confirmada == true)
                .Where(() => nfSaidaAlias.Pedido.Numero == numeroPedido)               
                .WhereRestrictionOn(() => nfSaidaAlias.TipoOperacao.HierarquiaNumero).IsLike("2%")
                .Select(Projections.Sum(() => nfSaidaAlias.ValorTotal))
                .SingleOrDefault<double>();

            return total;
        }

        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public decimal ObterValorTotalFretelItensEntregue(int numeroPedido)
        {
            NotaFiscalSaida nfSaidaAlias = null;

            // Same filters as ObterValorTotalItensEntregue, but sums ValorFrete; if one filter
            // changes, the two totals only stay comparable when the other method changes with it.
            var total = Session.QueryOver<NotaFiscalSaida>(() => nfSaidaAlias)
                .Where(() => nfSaidaAlias.Pedido.Numero == numeroPedido)
                .Where(() => nfSaidaAlias.DataCancelamento == null)
                .Where(() => nfSaidaAlias.Confirmada == true)
                .Where(() => nfSaidaAlias.Pedido.Numero == numeroPedido)
                .WhereRestrictionOn(() => nfSaidaAlias.TipoOperacao.HierarquiaNumero).IsLike("2%")
                .Select(Projections.Sum(() => nfSaidaAlias.ValorFrete))
                .SingleOrDefault<double>();

            // The sum is read as double and then converted, so the decimal carries whatever
            // rounding the double already had.
            return (decimal)total;
        }

        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public PageMessage<NotaFiscalSaida> ObterNotasAutorizadasPelaSefaz(FiltrosDocumentoSaidaContract filtros, bool somenteLeitura = true)
        {
            // These null variables serve only as aliases for joins and restrictions; only
            // notaFiscalSaidaAlias is used outside the WMS and integration branches.
            NotaFiscalSaida notaFiscalSaidaAlias = null;
            ControleIntegracao controleIntegracaoAlias = null; 
            Filial filialAlias = null;
            Pessoa pessoaAlias = null;
            Aditivo aditivoAlias = null;

            var consulta = Session.QueryOver<NotaFiscalSaida>(() => notaFiscalSaidaAlias);

            // A read-only query loads entities NHibernate will not dirty-check, so changes made to
            // the returned notes are not flushed; callers that must edit them pass somenteLeitura
            // as false.
            if (somenteLeitura)
                consulta.ReadOnly();

            // Three cases follow: the WMS integration, any other integration id, and no
            // integration id at all, which adds no join.
            if (filtros.OidIntegracao != null && filtros.OidIntegracao == (int)TipoIntegracaoSistema.WMS)
            {
                // Inner joins walk Filial to Pessoa to its Aditivos and keep notes whose filial
                // person has an additional-data entry among the codes of type WmsCodigoIntegracao,
                // fetched from the DadoAdicional repository before the query runs.
                consulta.JoinAlias(() => notaFiscalSaidaAlias.Filial, () => filialAlias)
                    .JoinAlias(() => filialAlias.Pessoa, () => pessoaAlias)
                    .JoinAlias(() => pessoaAlias.Aditivos, () => aditivoAlias)
                    .WhereRestrictionOn(() => aditivoAlias.DadoAdicional).IsIn(GalraRo.Spring.Data.DomainBaseRepository<DadoAdicional, IDadoAdicionalRepository>.Repository.ObterDadosAdicionaisPeloTipo(TipoDadoAdicional.WmsCodigoIntegracao).Select(x => x.Codigo).ToList()); // 38588 - Indica Nota Fiscal Manual no WMS

                // The correlated EXISTS keeps only notes having at least one item with
                // AtualizaEstoque false; Take(1) limits the subquery since only existence matters.
                consulta.WithSubquery.WhereExists(
                        QueryOver.Of<ItemNotaFiscalSaida>()
                             .Where(x => x.NotaFiscal.Codigo == notaFiscalSaidaAlias.Codigo)
                             .Where(x => x.AtualizaEstoque == false)
                             .Select(x => x.NotaFiscal.Codigo)
                             .Take(1)
                    );

                // Besides the stock and order-number filters, a WMS note must be either a model
                // "55" note whose send was rejected, or a note of another model with no situation
                // yet and an operation hierarchy starting with "9".
                consulta.Where(() => notaFiscalSaidaAlias.IntegracaoComEstoque != EstoqueNotaLogOperacaoEntradaSaida.NaoAtualizaEstoque) //38587 Integração sem estoque                    
                    .Where(() => notaFiscalSaidaAlias.NumeroPedido > 7)
                    .And(
                        Restrictions.Or(
                                Restrictions.Where(() => notaFiscalSaidaAlias.SituacaoNFe == SituacaoNFe.EnvioComRejeicao && notaFiscalSaidaAlias.Modelo == "55")
                                , Restrictions.Where(() => notaFiscalSaidaAlias.SituacaoNFe == SituacaoNFe.SemSituacao && notaFiscalSaidaAlias.Modelo != "55" && notaFiscalSaidaAlias.TipoOperacao.HierarquiaNumero.IsLike("9%"))
                        ));
            }
            else if (filtros.OidIntegracao != null)
            {
                // Busca notas vinculadas a um registro de integração
                consulta.Inner.JoinAlias(() => notaFiscalSaidaAlias.IntegracaoOperacaoRetornoNotaVenda, () => controleIntegracaoAlias,
                    x => x.OidIntegracao == filtros.OidIntegracao.Value && x.OidStatus == 38618); // StatusIntegracaoSistema.Processado
            }

            // Lifted nullable comparison: a null OidIntegracao also differs from 38604, so with no
            // integration filter only notes processed with success are kept.
            if (filtros.OidIntegracao != 38604) // 38604 = sistema de integração WMS
                consulta.Where(() => notaFiscalSaidaAlias.SituacaoNFe == SituacaoNFe.EnvioProcessadoComSucesso);

            // These three conditions apply in every branch: the note is confirmed, marked as
            // emitted (value 1) and has no cancellation date.
            consulta.Where(() => notaFiscalSaidaAlias.Confirmada == true)
                .Where(() => notaFiscalSaidaAlias.NotaFiscalEmitida == 1)
                .Where(() => notaFiscalSaidaAlias.DataCancelamento == null);

            // When the validator accepts the pair, each bound is applied only if present; when it
            // rejects it, an error is raised only if both dates were given, so a rejected single
            // date leaves the query without any date filter.
            if (DateValidator.ValidarDataInicialDataFinal(filtros.DataInicial, filtros.DataFinal, ""))
            {
                if (filtros.DataInicial != null)
                {
                    // Both bounds compare DataEmissao inclusively with the values as passed, so a
                    // final date at midnight leaves out notes issued later that same day.
                    consulta.Where(() => notaFiscalSaidaAlias.DataEmissao >= filtros.DataInicial);
                }

                if (filtros.DataFinal != null)
                {
                    consulta.Where(() => notaFiscalSaidaAlias.DataEmissao <= filtros.DataFinal);
                }
            }
            else
            {
                if (filtros.DataInicial != null && filtros.DataFinal != null)
                    throw new DomainLayerException("Período inválido. Data inicial deve ser menor ou igual a data final.");
            }

            // Ordering by number before paging keeps page boundaries stable between calls with the
            // same filters.
            consulta.OrderBy(() => notaFiscalSaidaAlias.Numero).Asc();

            // Only the page number and size from the filters are passed; the Page helper turns
            // them into the page it returns.
            var retorno = consulta.Page(new PageMessage
            {
                ActualPage = filtros.NumeroPagina,
                PageSize = filtros.TamanhoPagina,
            });

            return retorno;
        }

        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public PageMessage<NotaFiscalSaidaIntegracaoContract> ObterNotasAutorizadasPelaSefazParaIntegracao(FiltrosDocumentoSaidaContract filtros)
        {
            // Reuses the full authorized-notes query with the default read-only flag, then
            // converts the page of entities into a page of integration contracts.
            var retorno = ObterNotasAutorizadasPelaSefaz(filtros);

            return retorno.Transform<PageMessage<NotaFiscalSaidaIntegracaoContract>>();
        }

        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public PageMessage<NotaFiscalSaida> ObterNotasCanceladasPelaSefaz(FiltrosDocumentoSaidaContract filtros, bool somenteLeitura = true) 
        {            
            // Same shape as ObterNotasAutorizadasPelaSefaz, but for cancelled notes and with
            // different integration filters.
            NotaFiscalSaida notaFiscalSaidaAlias = null;
            ControleIntegracao controleIntegracaoAlias = null;

            var consulta = Session.QueryOver<NotaFiscalSaida>(() => notaFiscalSaidaAlias);

            if (somenteLeitura)
                consulta.ReadOnly();

            // For WMS, the note's ControleIntegracao row must belong to WMS, to the sale-note
            // event operation and be pending send; other integration ids add no filter here.
            if (filtros.OidIntegracao.HasValue && filtros.OidIntegracao.Value == (int)TipoIntegracaoSistema.WMS)
            {
                // Join para validar integração, operação e status da NF-e
                consulta.JoinAlias(() => notaFiscalSaidaAlias.ControleIntegracao, () => controleIntegracaoAlias);
                consulta.Where(() => controleIntegracaoAlias.OidIntegracao == (int)TipoIntegracaoSistema.WMS); // WMS
                consulta.Where(() => controleIntegracaoAlias.OidOperacao == (int)OperacaoIntegracaoSistema.EventoNotaVenda); // Eventos de NF de venda
                consulta.Where(() => controleIntegracaoAlias.OidStatus == (int)SituacaoIntegracaoSistema.PendenteEnvio); // processado com erro tb
            }

            // A cancelled note here is unconfirmed, emitted, has a cancellation date and a SEFAZ
            // situation of cancellation processed with success.
            consulta.Where(() => notaFiscalSaidaAlias.Confirmada == false)
                    .Where(() => notaFiscalSaidaAlias.NotaFiscalEmitida == 1)
                    .Where(() => notaFiscalSaidaAlias.DataCancelamento != null)
                    .Where(() => notaFiscalSaidaAlias.SituacaoNFe == SituacaoNFe.CancelamentoProcessadoComSucesso);

            // Same date validation rules as the authorized query, but the range filters
            // DataCancelamento instead of DataEmissao.
            if (DateValidator.ValidarDataInicialDataFinal(filtros.DataInicial, filtros.DataFinal, ""))
            {
                if (filtros.DataInicial != null)
                {
                    // Both bounds are inclusive and compared as given, with no widening of the
                    // final date.
                    consulta.Where(() => notaFiscalSaidaAlias.DataCancelamento >= filtros.DataInicial);
                }
                if (filtros.DataFinal != null)
                {
                    consulta.Where(() => notaFiscalSaidaAlias.DataCancelamento <= filtros.DataFinal);
                }
            }
            else
            {
                if (filtros.DataInicial != null && filtros.DataFinal != null)
                    throw new DomainLayerException("Período inválido. Data inicial deve ser menor ou igual a data final.");
            }

            consulta.OrderBy(() => notaFiscalSaidaAlias.Numero).Asc();

            var retorno = consulta.Page(new PageMessage
            {
                ActualPage = filtros.NumeroPagina,
                PageSize = filtros.TamanhoPagina,
            });

            return retorno;
        }

        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public PageMessage<NotaFiscalSaida> ObterNotasAguardandoConferencia(int numeroPagina, int tamanhoPagina, int? oidIntegracao, DateTime? dataInicial, DateTime? dataFinal, bool somenteLeitura = true)
        {
            // Takes page, integration id and dates as separate arguments instead of a filter
            // contract, and mirrors the other paged lookups.
            NotaFiscalSaida notaFiscalSaidaAlias = null;
            ControleIntegracao controleIntegracaoAlias = null;

            var consulta = Session.QueryOver<NotaFiscalSaida>(() => notaFiscalSaidaAlias);

            if (somenteLeitura)
                consulta.ReadOnly();

            // For WMS the note's ControleIntegracao must be the WMS sale-note return operation and
            // be pending send.
            if (oidIntegracao != null && oidIntegracao.Value == (int)TipoIntegracaoSistema.WMS)
            {
                // Join para validar integração, operação e status da NF-e
                consulta.JoinAlias(() => notaFiscalSaidaAlias.ControleIntegracao, () => controleIntegracaoAlias);
                consulta.Where(() => controleIntegracaoAlias.OidIntegracao == (int)TipoIntegracaoSistema.WMS); // WMS
                consulta.Where(() => controleIntegracaoAlias.OidOperacao == (int)OperacaoIntegracaoSistema.RetornoNotaVenda); // Notas de venda
                consulta.Where(() => controleIntegracaoAlias.OidStatus == (int)SituacaoIntegracaoSistema.PendenteEnvio); // processado com erro tb
            }
            else
            {
                // Validar o OID
                if (oidIntegracao != null && !Enum.IsDefined(typeof(TipoIntegracaoSistema), oidIntegracao.Value))
                    throw new DomainLayerException("OidIntegração inválido.");
            }

            // Same rule as the other lookups: a rejected pair throws only when both dates are
            // present.
            if (DateValidator.ValidarDataInicialDataFinal(dataInicial, dataFinal, ""))
            {
                if (dataInicial != null)
                {
                    consulta.Where(() => notaFiscalSaidaAlias.DataEmissao >= dataInicial);
                }

                if (dataFinal != null)
                {
                    // Adding one day and using "<" keeps the whole final day: a final date of day
                    // D at midnight becomes D+1 at midnight, so a note issued at 23:59 on D still
                    // matches.
                    consulta.Where(() => notaFiscalSaidaAlias.DataEmissao < dataFinal.Value.AddDays(1)); // Filtrar até o fim do dia
                }
            }
            else
            {
                if (dataInicial != null && dataFinal != null)
                    throw new DomainLayerException("Período inválido. Data inicial deve ser menor ou igual a data final.");
            }

            consulta.OrderBy(() => notaFiscalSaidaAlias.Numero).Asc();

            // Page numbering and size come straight from the arguments, with no check for zero or
            // negative values.
            var retorno = consulta.Page(new PageMessage
            {
                ActualPage = numeroPagina,
                PageSize = tamanhoPagina,
            });

            return retorno;
        }

        public IList<NotasPedidoECommerceContract> ObterNotasPedidoECommerce(int numeroPedidoErp, int oidPlataforma)
        {
            // Starts from the order's items so only notes that contain items of this order appear;
            // the platform's SKU and product, the carrier and the e-commerce note link are
            // left-joined and may be null, and DataEmissao takes the first non-null of three
            // emission-date sources.
            var query = Session.CreateSQLQuery($@"SELECT NE.NumPed, SKU.RPlataforma AS OidPlataforma , NF.NumOrd AS NumeroOrdemNotaSaida, NF.NumNota AS NumeroNota, NF.Serie, NF.ValContab AS ValorContabil, 
                        coalesce( CNF.dhEmissao, D.dEmi, NF.DtEmis ) AS DataEmissao,  -- ficha 409516 
                        CNF.ChaveDeAcessoNFe, SKU.CODIGO AS ProdutoSkuCodigo, IT.Preco, IT.Quant AS Quantidade, F.CGC AS CNPJFilial, CNF.DHEMISSAO AS DataHoraEmissao, IT.CodPro, F.OID AS OidFilial, T.URLRastreamento, NE.NUMORD AS NumeroOrdemNotaECommerce, NF.CFO AS CfoNotaSaida,
                        ISNULL(T.ENVIACODIGORASTREIO , 0) ValorEnviaCodigoRastreio, IT.CFO CfoItemNotaSaida, IT.Id AS IdItemNf, P.CODIGO AS ProdutoCodigo, SKU.ProdutoSemVariacao AS ProdutoNaoTemVariacao
                FROM ITEMCLICAD IP (NOLOCK) 
                    JOIN ITNFSAICAD IT (NOLOCK) ON IT.ITEMPEDIDO = IP.ITEM
                    JOIN NFSAIDACAD NF (NOLOCK) ON NF.NUMORD = IT.NUMORD
                    JOIN COMPLEMENTONFSAIDA CNF (NOLOCK) ON CNF.NUMORD = NF.NUMORD
                    JOIN FILIALCAD F (NOLOCK) ON F.FILIAL = NF.FILIAL
                    LEFT JOIN SKU_PRODUTO_ECOMMERCE SKU (NOLOCK) ON SKU.CODPRO = IT.CODPRO AND SKU.RPLATAFORMA = {oidPlataforma}
                    LEFT JOIN PRODUTO_ECOMMERCE P (NOLOCK) ON P.ID = SKU.RPRODUTOECOMMERCE
                    LEFT JOIN TABTRANFAT T (NOLOCK) ON T.CODTRAN = NF.CODTRAN
                    LEFT JOIN NOTA_FISCAL_ECOMMERCE NE (NOLOCK) ON NE.NUMPED = IP.NUMPED AND NE.NUMORD = NF.NUMORD AND NE.CANCELADO = 0
                    left join DADOSNOTANFE D (NOLOCK) on D.Numord = NF.NUMORD
                WHERE IP.NUMPED = {numeroPedidoErp}
                    AND NF.ATUALIZ = 1 
                    AND NF.TPO LIKE '2%'
                    AND CNF.SITUACAONFE IN ('R','V')
                ORDER BY NF.NUMORD, IT.ITEM");

            // DeepTransformer fills one flat RetornoQueryNotasPedidoECommerceContract per returned
            // row, i.e. one per note item, with the note's header columns repeated on each.
            query.SetResultTransformer(new DeepTransformer(typeof(RetornoQueryNotasPedidoECommerceContract)));

            IList<RetornoQueryNotasPedidoECommerceContract> listaBanco = query.List<RetornoQueryNotasPedidoECommerceContract>();

            if (listaBanco != null && listaBanco.Count > 0)
            {
                // Montar lista de NF-e com seus itens
                var listaNotaItens = listaBanco.GroupBy(item => item.NumeroNota).Select(conjunto => conjunto.ToList()).ToList();

                var listaNotas = new List<NotasPedidoECommerceContract>();
                NotasPedidoECommerceContract nf = null;

                foreach (var notaItens in listaNotaItens)
                {
                    nf = new NotasPedidoECommerceContract();

                    // The header fields are identical on every row of a group, so the first row is
                    // enough to build the note contract.
                    nf = notaItens[0]?.Transform<NotasPedidoECommerceContract>(); // Para cada nota pegar a primeira linha que tem os dados principais

                    nf.Itens = new List<ItemNotaPedidoECommerceContract>(); // Iniciar a collection de itens

                    // Buscar o xml da nota
                    query = Session.CreateSQLQuery($@"SELECT TOP 1 ARQ_XML from NOTA_ELETRONICA_XML (NOLOCK) where TIPOXML = 1 AND NUMORD = {nf.NumeroOrdem} order by DATA desc"); // Tipo XML = Enum TipoXml

                    string xml = query.UniqueResult<string>();

                    // Line breaks are removed from the XML, and a note without stored XML gets an
                    // empty string rather than null.
                    if (!string.IsNullOrEmpty(xml))
                        nf.XMLNF = xml.Replace("\n", "").Replace("\r", "");
                    else
                        nf.XMLNF = string.Empty;

                    // Buscar a URL do parâmetro
                    var urlSefaz = DomainBase<Parametro, IParametroRepository, GalraRo.Regras.Comum.IParametroRules>.Repository.ObterParametro("URL_CONSULTA_NFE", notaItens[0].OidFilial);  

                    // A link is built only when the parameter already holds a query string and the
                    // note has an access key; for example "base?a=1" with key K becomes
                    // "base?a=1&nfe=K", and in any other case URLSefaz is left unset.
                    if (!string.IsNullOrEmpty(urlSefaz))
                        if (urlSefaz.Contains("?") && !string.IsNullOrEmpty(notaItens[0].ChaveDeAcessoNFe))// Se a URL tinha o '?', montar o link no formato http://nfe.sefa..consulta.html?nfe=<chave>
                        {
                            nf.URLSefaz = urlSefaz + "&nfe=" + notaItens[0].ChaveDeAcessoNFe;
                        }

                    // Every row of the group, the first one included, becomes one item of the
                    // note.
                    foreach (var itemNota in notaItens)
                    {
                        var itemNotaContract = itemNota?.Transform<ItemNotaPedidoECommerceContract>();

                        nf.Itens.Add(itemNotaContract);
                    }

                    listaNotas.Add(nf);
                }

                return listaNotas;
            }
            else
            {
                // Returns an empty list rather than null when the order has no matching notes.
                return new List<NotasPedidoECommerceContract>();
            }
        }

        public IList<NotasEntreguesPedidoECommerceContract> ObterNotasEntreguesPedidosECommerce(int oidPlataforma)
        {
            // Selects the platform's e-commerce notes whose order is closed, has no delivery date
            // and whose note has STATUSENTREGASITE 1, provided at least one note of the same order
            // has a history row of type '4'; that history's DTPREVENT is left-joined per note, so
            // it can be null for a note whose sibling carries the history.
            var query = Session.CreateSQLQuery($@"SELECT  N.NUMPED AS NumeroPedidoErp, P.NUMPEDECOMMERCE AS NumeroPedidoIntegrador, 
                        P.STATUSECOMMERCE AS StatusECommerce, F.OID AS OidFilial, N.NUMORD AS NumeroOrdem, 
                        NF.NUMNOTA AS NumeroNota, NF.SERIE AS Serie, CNF.CHAVEDEACESSONFE AS ChaveDeAcessoNFe, HI.DTPREVENT AS DataPrevisaoEntrega  
                FROM NOTA_FISCAL_ECOMMERCE N (NOLOCK)
	                JOIN PEDIDO_ECOMMERCE P (NOLOCK) ON P.NUMPED = N.NUMPED
	                JOIN NFSAIDACAD NF (NOLOCK) ON NF.NUMORD = N.NUMORD
	                JOIN COMPLEMENTONFSAIDA CNF (NOLOCK) ON CNF.NUMORD = NF.NUMORD 
	                JOIN FILIALCAD F (NOLOCK) ON F.FILIAL = NF.FILIAL
                    LEFT JOIN HISTENTCAD HI (NOLOCK) ON HI.NUMORD = N.NUMORD AND HI.TIPOHIST = '4' 
                WHERE P.OIDORIGEMNUMPEDECOMMERCE = {oidPlataforma} 
                    AND P.DTENCERRAMENTO IS NOT NULL 
	                AND P.DTENTREGA IS NULL 
	                AND N.STATUSENTREGASITE = 1
	                AND EXISTS(SELECT 1 FROM NOTA_FISCAL_ECOMMERCE N2 (NOLOCK) JOIN HISTENTCAD H2 (NOLOCK) ON H2.NUMORD = N2.NUMORD WHERE N2.NUMPED = N.NUMPED AND H2.TIPOHIST = '4')
                ORDER BY N.NUMPED, N.NUMORD");

            // Each aliased column maps onto the contract property of the same name, giving one
            // contract per row.
            query.SetResultTransformer(new DeepTransformer(typeof(NotasEntreguesPedidoECommerceContract)));

            return query.List<NotasEntreguesPedidoECommerceContract>();
        }

        public IList<NotasNaoEntreguesPedidoECommerceContract> ObterNotasNaoEntreguesPedidosECommerce(int oidPlataforma, int NumPedErp, string ChaveAcessoNFe)
        {            
            // When no access key is given the column is compared with itself, which removes the
            // key filter but, by SQL null rules, still drops notes whose key is NULL; GROUP BY
            // collapses rows repeated by the joins into one per note.
            var query = Session.CreateSQLQuery($@"SELECT NF.NUMORD AS NumOrd, NF.CODTRAN AS CodTran, CNF.CHAVEDEACESSONFE AS ChaveDeAcessoNFe
            FROM NFSAIDACAD NF (NOLOCK)
	            JOIN COMPLEMENTONFSAIDA CNF (NOLOCK) ON CNF.NUMORD = NF.NUMORD
	            JOIN PEDIDO_ECOMMERCE P (NOLOCK) ON P.NUMPED = NF.NUMPED
	            JOIN NOTA_FISCAL_ECOMMERCE N (NOLOCK) ON N.NUMPED = P.NUMPED AND N.NUMORD = NF.NUMORD
            WHERE NF.NUMPED > 0 
                AND NF.NUMPED <> 7
	            AND P.OIDORIGEMNUMPEDECOMMERCE =  {oidPlataforma} 
	            AND CNF.CHAVEDEACESSONFE = {(!string.IsNullOrWhiteSpace(ChaveAcessoNFe) ? ":chaveAcessoNFe" : "CNF.CHAVEDEACESSONFE")}
	            AND P.NUMPED = {NumPedErp}
	            AND P.DTENCERRAMENTO IS NOT NULL 
	            AND P.DTCONFIRMACAOENTREGA IS NULL 
	            AND N.STATUSENTREGA = 1
                AND NF.DTCANCEL IS NULL
            GROUP BY NF.NUMORD, NF.CODTRAN, CNF.CHAVEDEACESSONFE
            ORDER BY NF.NUMORD	
            ");

            // The parameter is bound only in the case where the text contains the :chaveAcessoNFe
            // placeholder, so this test must match the one inside the SQL.
            if (!string.IsNullOrWhiteSpace(ChaveAcessoNFe))
                query.SetString("chaveAcessoNFe", ChaveAcessoNFe);

            query.SetResultTransformer(new DeepTransformer(typeof(NotasNaoEntreguesPedidoECommerceContract)));

            return query.List<NotasNaoEntreguesPedidoECommerceContract>();
        }

        public PageMessage<NotaFiscalSaidaIntegracaoRoteirizacaoContract> ObterNotasRoteirizadasAutorizadasPelaSefaz(FiltrosNotaFiscalSaidaIntegracaoRoteirizacaoContract filtros)
        {
            // Index of the first record on the page, counted from 1; for page 3 with size 20 it is
            // 20 * 2 + 1 = 41, and it is handed to the PageMessage built at the end.
            var registroInicial = filtros.TamanhoPagina * (filtros.NumeroPagina - 1) + 1;
            
            string filtrosQuery = string.Empty;            

            // Zero or negative order and shipment numbers mean no filter; positive ones are
            // written into the SQL as numbers.
            if (filtros.NumeroPedido > 0) filtrosQuery += $" AND N.NumPed = {filtros.NumeroPedido} ";            

            if (filtros.NumeroRemessa > 0) filtrosQuery += $" AND I.Remessa = {filtros.NumeroRemessa} ";            

            // Any integration id, whatever its value, excludes notes that already have a
            // roteirizador control row with a status other than 38618.
            if (filtros.OidIntegracao.HasValue)
                filtrosQuery += "  AND N.NumOrd NOT IN (SELECT NumeroOrdem FROM ControleRoteirizadorNotaFiscal (NOLOCK) WHERE OidStatus <> 38618) ";

            // Dates are not written into the text; they are bound below as :dataEmissaoInicial and
            // :dataEmissaoFinal, and each placeholder is added only when its value will be bound.
            if (filtros.DataEmissaoInicial.HasValue)
                filtrosQuery += " AND N.DtEmis >= :dataEmissaoInicial ";

            // The final date is bound as the next day with no time and compared with "<", so
            // notes issued on the final day itself are included.
            if (filtros.DataEmissaoFinal.HasValue)
                filtrosQuery += " AND N.DtEmis < :dataEmissaoFinal ";

            var todosOperacoes = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.Listar(DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterTpOsIntegracaoPorValor(30413, "S")); // Tipo de operação de Integração com Roteirizador

            // Only operation types whose hierarchy starts with "8" matter, because the list below
            // is used only in the '8%' branch of the SQL.
            todosOperacoes = todosOperacoes.Where(x => x.HierarquiaNumero.StartsWith("8")).ToList();

            // An empty list becomes "''" so the SQL still reads NOT IN ('') and stays valid;
            // otherwise the loop builds a quoted, comma-separated list, e.g. hierarchies "81 " and
            // "82" give '81', '82' after trimming.
            var strIn = todosOperacoes.Count == 0 ? "''" : "";

            foreach (var todosOperacao in todosOperacoes)
            {
                strIn += (strIn== "" ? "'" : ", '") + todosOperacao.HierarquiaNumero.Trim() + "'";
            }

            // The CTE numbers the grouped note rows by NumNota descending; the outer select adds
            // the total row count to every row and keeps RowNumber from size * page - size + 1 to
            // size * page, e.g. 41 to 60 for page 3 of size 20, so the newest note numbers come
            // first.
            var query = Session.CreateSQLQuery(@"WITH paginacao AS (SELECT ROW_NUMBER() OVER ( order by N.NumNota desc ) as 'RowNumber',  

            N.NumNota NumeroNotaFiscal, N.Serie SerieNotaFiscal, N.ModeloNF ModeloNotaFiscal, N.NumPed NumeroPedido, I.Remessa Remessa,
            N.NumOrd NumeroOrdem, ITF.NumeroLista NumeroCarga, C.SituacaoNFe SituacaoNFe
            FROM NFSaidaCad N (NOLOCK)
	            JOIN ComplementoNfSaida C (NOLOCK) ON C.NumOrd = N.NumOrd
                JOIN itnfsaicad ITS (NOLOCK) ON ITS.NumOrd = N.NumOrd
                JOIN ItemFaturado ITF (NOLOCK) ON ITF.Pedido = N.NumPed and ITS.ItemPedido = ITF.item
                JOIN ItemCliComplemento I (NOLOCK) ON I.NumPed = N.NumPed and i.ritem = ITF.item
            WHERE N.Atualiz = 1
                AND N.FlagEmit = 1
                AND N.DtCancel is NULL
                AND ITF.Roteirizador = 1
                AND ITF.CargaRoteirizador > 0
                AND (N.TpO LIKE '2%' 
                    OR (N.TpO LIKE '9%' AND ISNULL(C.RegimeEspecial,0) = 0) 
                    OR (N.TpO LIKE '8%' AND N.TpO NOT IN (" + strIn + @")))
			    AND N.NumPed > 0 " + filtrosQuery + @" 
            GROUP BY N.NumNota, N.Serie, N.ModeloNF, N.NumPed, I.Remessa, N.NumOrd,  ITF.NumeroLista, C.SituacaoNFe) 

        SELECT (SELECT COUNT(1) FROM Paginacao) TotalRecords,* FROM Paginacao  WHERE RowNumber BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina)  ORDER BY RowNumber ");

            // Page number and size are bound as parameters, so the window bounds are computed by
            // SQL Server from these values.
            query.SetInt64("numeroPagina", filtros.NumeroPagina);
            query.SetInt64("tamanhoPagina", filtros.TamanhoPagina);
 
            if (filtros.DataEmissaoInicial.HasValue)
                query.SetDateTime("dataEmissaoInicial", Convert.ToDateTime(filtros.DataEmissaoInicial).Date);

            if (filtros.DataEmissaoFinal.HasValue)
                query.SetDateTime("dataEmissaoFinal", Convert.ToDateTime(filtros.DataEmissaoFinal).Date.AddDays(1));

            // AliasToBean sets properties by column alias, so every returned column, including
            // RowNumber and TotalRecords from the outer select, needs a property of that exact
            // name on the contract.
            query.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean(typeof(NotaFiscalSaidaIntegracaoRoteirizacaoContract)));

            var notas = query.List<NotaFiscalSaidaIntegracaoRoteirizacaoContract>();

            var totalRecords = 0;

            if (notas.HasItems())
            {
                // Every row carries the same count from the CTE, so the first row gives the total
                // for all pages.
                totalRecords = (int)notas[0].TotalRecords;

                foreach (var nota in notas)
                {
                    // Items are loaded with one repository call per note on the page.
                    nota.Itens = GalraRo.Spring.Data.DomainBaseRepository<ItemNotaFiscalSaida, IItemNotaFiscalSaidaRepository>.Repository.ObterItensNotaFiscalSaidaIntegracaoRoteirizacao(nota.NumeroOrdem);
                }
            }
            
            // An empty page reports zero total records, since the total is only read from returned
            // rows.
            var result = new PageMessage<NotaFiscalSaidaIntegracaoRoteirizacaoContract>(registroInicial, filtros.TamanhoPagina, totalRecords, notas, filtros.NumeroPagina);

            return result;
        }

        public NotaFiscalSaida Get(string codigoFilial, string numeroNota, string serieNota, int oidCliente)
        {
            NotaFiscalSaida nfSaidaAlias = null;

            // Looks a note up by filial code, number, series and client code; NHibernate's
            // SingleOrDefault returns null when nothing matches and throws when more than one row
            // does.
            var retorno = Session.QueryOver<NotaFiscalSaida>(() => nfSaidaAlias)                
                .Where(() => nfSaidaAlias.Filial.Codigo == codigoFilial)
                .Where(() => nfSaidaAlias.Numero == numeroNota)
                .Where(() => nfSaidaAlias.Serie == serieNota)
                .Where(() => nfSaidaAlias.Cliente.Codigo == oidCliente)
                .SingleOrDefault();

            return retorno;
        }

        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public IList<NotaFiscalSaida> ObterNotasOutrasSaidasDepositoCompra(int numeroOrdemNotaCompra)
        {
            NotaFiscalSaida notaFiscalSaidaAlias = null;

            var consulta = Session.QueryOver<NotaFiscalSaida>(() => notaFiscalSaidaAlias);

            // Lists notes whose NumeroOrdemVinculado points to the given purchase-note ordinal;
            // unlike ListarPorPedido, no match yields an empty list rather than an exception.
            var notasRemessa = consulta.Where(() => notaFiscalSaidaAlias.NumeroOrdemVinculado == numeroOrdemNotaCompra).List();

            return notasRemessa;
        }
    }
}
