/*
 * Loads a client's paid documents, related sellers, documents, search results and credit notes. It
 * does this through direct SQL and QueryOver on the NHibernate Session, or through calls into the
 * Fenix integration layer. Every Fenix call follows the same order: take an InvokeContext2 for the
 * current user, create a session instance of a Fenix class, set its properties or call setter
 * methods, then call the query method. ListarDocumentosQuitados runs a paged SQL query and then a
 * second query that adds payment components into the page's rows. ObterCreditosRelatorio loads
 * credit notes first and then fills in return-invoice and cancelled-order numbers from two further
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Cliente;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Entrada;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Integracao.Fenix;
using GalraRo.Entidades.Vendedor;
using GalraRo.Cliente.Contratos;
using GalraRo.Repositorios.Cliente;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Financeiro.Contratos;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Cliente.Repositorios
{
    public partial class ClienteRepositoryFenixWrapper : RepositoryBase<Entidades.Cliente.Cliente>, IClienteRepository
    {
        #region ClasseFenix

        #endregion

        /// <summary>
        /// Returns one page of a client's paid receivables, each with encargos, descontos, partial
        /// settlements and a running Total added up from its payment rows.
        /// </summary>
        public PageMessage<DocumentosQuitadosContract> ListarDocumentosQuitados(ListarDocumentosQuitadosContract filtro)
        {
            // Page numbers below 1 are treated as the first page; the page size is not adjusted
            // here.
            if (filtro.NumeroPagina <= 0)
                filtro.NumeroPagina = 1;

            // Position of the page's first row, counted from 1: for page size 20 and page 3 this
            // is 20 * 2 + 1 = 41.
            int indice = (filtro.TamanhoPagina * (filtro.NumeroPagina - 1)) + 1;
            // Native SQL, not HQL: rows are numbered by payment date and then OID so paging stays
            // stable, the total count is repeated on every row, and BETWEEN picks rows 41 to 60
            // for page 3 of size 20. DiasAtraso is the payment date minus the due date when
            // payment came late, otherwise 0.
            const string hqlQuery = @"WITH paginacao AS (SELECT ROW_NUMBER() OVER ( ORDER BY C.PAGAMENTO, C.OID ) as 'RowNumber',  
                C.OID as OidContaReceber, C.CODIGO as Numero, C.NOME as Observacao, C.VALORNAMOEDA1 as ValorNaMoeda1, C.VENCIMENTO as Vencimento, 
                C.PAGAMENTO as Pagamento, CASE WHEN PAGAMENTO>VENCIMENTO THEN CAST(PAGAMENTO-VENCIMENTO AS INT) ELSE 0 END as DiasAtraso, 
                CAT.NOME AS Descricao, C.EMISSAO AS Emissao
                FROM  CONTAARECEBER_R C (NOLOCK)
                    JOIN CATEGORIA_R CAT (NOLOCK) ON CAT.OID = C.RTIPO
                WHERE C.OID > 7
                    AND C.VALORNAMOEDA1 > 0
                    AND C.RSITUACAO IN(2417, 2346, 2401)
                    AND C.RDESTINATARIO = :oidCLiente  
                 ) 
                SELECT (SELECT COUNT(1) FROM Paginacao) TotalRecords,* FROM Paginacao  WHERE RowNumber BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina)  ORDER BY RowNumber ";

            var query = Session.CreateSQLQuery(hqlQuery);
            query.SetInt64("oidCLiente", filtro.OidCliente);
            query.SetInt64("numeroPagina", filtro.NumeroPagina);
            query.SetInt64("tamanhoPagina", filtro.TamanhoPagina);
            // AliasToBean fills DocumentosQuitadosContract properties by column alias, so every
            // alias in the SELECT must match a property name.
            query.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean(typeof(DocumentosQuitadosContract)));

            var result = query.List<DocumentosQuitadosContract>();
            int totalRecords = 0;

            var oidsCredito = string.Empty;
            if (result.HasItems())
            {
                // Builds the comma-separated OID list used by the second query, for example
                // "101,102,105".
                oidsCredito = string.Join(",", result.Select(x => string.Join(",", x.OidContaReceber)));
                // TotalRecords holds the same count on every row, so the first row is enough.
                totalRecords = (int)result[0].TotalRecords;
            }
            else
            {
                // An empty page throws, including a page number past the last page or a page size
                // of 0, which makes the BETWEEN range empty.
                throw new RegisterNotFoundException();
            }

            // The loop below changes the row objects held in result after this message has been
            // built.
            var messages = new PageMessage<DocumentosQuitadosContract>(indice, filtro.TamanhoPagina, totalRecords, result, filtro.NumeroPagina);

            if (totalRecords > 0)
            {
                // Reads the payments of the accounts on this page only, since the IN list is
                // interpolated from the OIDs collected above. That list is never empty here
                // because an empty page has already thrown.
                var sql =
                    $@"SELECT A.RCONTA, P.RTIPO, ISNULL(TP.RSUPER,0) rsuper, isnull(P.VALOR,0) valor, isnull(T.RTIPO,0) TIPOATO, TPG.Nome TipoDocPag
            FROM PAGAMENTO P  (NOLOCK)
	            JOIN ACAOFINANCEIRA A (NOLOCK) ON P.RACAOFINANCEIRA = A.OID
	            JOIN ATOFINANCEIRO T (NOLOCK) ON A.RATOFINANCEIRO = T.OID 
	            JOIN CATEGORIA_R SITUACAO (NOLOCK) ON T.RTIPO = SITUACAO.OID 
	            LEFT JOIN TIPODEDOCUMENTO_R TP (NOLOCK) ON TP.OID = P.RTIPO
				LEFT JOIN FATOFINANCEIRO FF (NOLOCK) ON FF.RATOFINANCEIRO = T.OID 
				LEFT JOIN CATEGORIA_R CAT (NOLOCK) ON CAT.OID = FF.RTIPO
				LEFT JOIN ITEM TPG (NOLOCK) ON TPG.OID = FF.RTIPO 
            WHERE P.OID > 7  AND T.RESTORNO <= 7 AND T.RDOCDEVOLUCAO <= 7
	            AND A.RCONTA IN ({oidsCredito}) 
	            AND SITUACAO.RSUPER = 2715 
	            AND P.RSITUACAO = 2396
            ORDER BY A.RCONTA";

                // Without a transformer, each row comes back as an object[] in SELECT column
                // order.
                var tipos = Session.CreateSQLQuery(sql).List();

                foreach (var item in tipos)
                {
                    // The indexes below must match the SELECT column order; columns 2 to 4 are
                    // wrapped in ISNULL so they never come back null.
                    var oidConta = (int)((object[])(item))[0];
                    var tipoConsultado = (int)((object[])(item))[1];
                    var tipoConsultadoSuper = (int)((object[])(item))[2];
                    var valor = (decimal)((object[])(item))[3];
                    var tipoAto = (int)((object[])(item))[4];
                    var formaPag = (string)((object[])(item))[5];

                    // SingleOrDefault expects each OidContaReceber at most once on the page and
                    // throws if one repeats.
                    var docQuitado = result.SingleOrDefault(t => t.OidContaReceber == oidConta);
                    if (docQuitado != null)
                    {
                        // A profit-and-loss act only flags the document and adds to Total,
                        // whatever its document type.
                        if (tipoAto == (int)GalraRo.Financeiro.TipoDeAtoFinanceiro.RECEBER_Lucros_e_Perdas)
                        {
                            docQuitado.LucrosEPerdas = true;
                            docQuitado.Total += valor;
                        }
                        else
                        {
                            // Charges raise Total and discounts lower it: a payment of 100 with a
                            // 5 charge and a 10 discount ends at Total 95.
                            if (tipoConsultadoSuper == (int)GalraRo.Comum.TiposDeTipoDeDocumento.TipoDeEncargo)
                            {
                                docQuitado.Encargos += valor;
                                docQuitado.Total += +valor;
                            }
                            else if (tipoConsultadoSuper == (int)GalraRo.Comum.TiposDeTipoDeDocumento.TipoDeDesconto)
                            {
                                docQuitado.Descontos += valor;
                                docQuitado.Total -= valor;
                            }
                            else if (tipoConsultado == 2976)
                            {
                                docQuitado.BaixaParcial += valor;
                                docQuitado.Total += valor;
                            }
                            else
                            {
                                docQuitado.Total += valor;
                            }
                        }

                        // Rows are ordered only by account, so when an account has several
                        // payments the last row read sets the payment-type name.
                        docQuitado.TipoDocumentoRecebimento = formaPag;
                    }
                }
            }

            return messages;
        }

        /// <summary>
        /// Returns null for code 0 without calling Fenix. Otherwise it passes the code to
        /// DefinirValor and then asks ObterCliente for a JSON string, which is deserialized into a
        /// Cliente.
        /// </summary>
        public Entidades.Cliente.Cliente ObterIndicador(int codigoIndicador)
        {
            if (codigoIndicador == 0)
                return null;

            using (var invokeContext = GalraRo.Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                var conexao = invokeContext.CreateSessionInstance(RepresentanteClasse)._();
                invokeContext.CallInstanceMethod(conexao, "DefinirValor", new object[] { codigoIndicador })._(useDefaultFor: false);
                var retornoIndicador = invokeContext.CallInstanceMethod<string>(conexao, "ObterCliente")._();

                var indicador = retornoIndicador?
                    .Pipe(DeserializeJson._<Entidades.Cliente.Cliente>);

                // A null result, or a client with no addresses, is returned unchanged.
                if (indicador?.Enderecos == null || !indicador.Enderecos.Any())
                    return indicador;

                // Points each address back to its owning client.
                foreach (var item in indicador.Enderecos)
                    item.Cliente = indicador;

                return indicador;
            }
        }

        /// <summary>
        /// A filled Codigo skips every other filter and returns a one-entry page built from
        /// ObterCliente; otherwise the search is sent to the Fenix client-query class with paging.
        /// </summary>
        public PageMessage<Entidades.Cliente.Cliente> PesquisarClientes(PesquisaClienteContract pesquisa, string codigoVendedor = null)
        {
            if (!string.IsNullOrEmpty(pesquisa.Codigo))
            {
                // The list always holds exactly one entry, so RowsCount is 1 with a fixed page
                // size of 20.
                List<Entidades.Cliente.Cliente> lista = new List<Entidades.Cliente.Cliente>();
                lista.Add(ObterCliente(pesquisa.Codigo.ToInt32()));

                PageMessage<Entidades.Cliente.Cliente> retornoPesquisaPorCodigo = new PageMessage<Entidades.Cliente.Cliente>()
                {
                    RowsCount = lista.Count,
                    PageSize = 20,
                    ActualPage = 1,
                    Entities = lista
                };

                return retornoPesquisaPorCodigo;
            }

            using (var invokeContext = GalraRo.Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                // A missing or non-positive page size defaults to 20; the page number is passed on
                // as given.
                if (pesquisa.TamanhoPagina <= 0)
                {
                    pesquisa.TamanhoPagina = 20;
                }

                var mtdPesquisar = invokeContext.CreateSessionInstance(ConsultarClientesClasse)._();

                // Every filter is first set to an empty value, and only the filters the search
                // fills are overwritten below. The seller code is sent as an empty string when
                // none is given.
                invokeContext.SetProperty(mtdPesquisar, "cFiltroCidadeCliente", null)._();
                invokeContext.SetProperty(mtdPesquisar, "cFiltroCnpjCpfCliente", null)._();
                invokeContext.SetProperty(mtdPesquisar, "cFiltroInscrEstadualCliente", null)._();
                invokeContext.SetProperty(mtdPesquisar, "cFiltroNomeCliente", null)._();
                invokeContext.SetProperty(mtdPesquisar, "cFiltroApelidoCliente", null)._();
                invokeContext.SetProperty(mtdPesquisar, "cFiltroUFCliente", null)._();
                invokeContext.SetProperty(mtdPesquisar, "nFiltroCodigoVendedorRelacionado", 0)._();
                invokeContext.SetProperty(mtdPesquisar, "cCodigoVendedor", codigoVendedor ?? string.Empty)._();

                if (!string.IsNullOrEmpty(pesquisa.Cidade))
                {
                    invokeContext.SetProperty(mtdPesquisar, "cFiltroCidadeCliente", pesquisa.Cidade)._();
                }

                if (!string.IsNullOrEmpty(pesquisa.CpfCnpj))
                {
                    // Strips CPF/CNPJ punctuation so only digits are sent, for example
                    // "123.456.789-01" becomes "12345678901".
                    invokeContext.SetProperty(mtdPesquisar, "cFiltroCnpjCpfCliente", pesquisa.CpfCnpj.Replace(".", string.Empty).Replace("-", string.Empty).Replace("/", string.Empty))._();
                }

                if (!string.IsNullOrEmpty(pesquisa.InscricaoEstadual))
                {
                    invokeContext.SetProperty(mtdPesquisar, "cFiltroInscrEstadualCliente", pesquisa.InscricaoEstadual)._();
                }

                if (!string.IsNullOrEmpty(pesquisa.Nome))
                {
                    invokeContext.SetProperty(mtdPesquisar, "cFiltroNomeCliente", pesquisa.Nome)._();
                }

                if (!string.IsNullOrEmpty(pesquisa.Apelido))
                {
                    invokeContext.SetProperty(mtdPesquisar, "cFiltroApelidoCliente", pesquisa.Apelido)._();
                }

                if (!string.IsNullOrEmpty(pesquisa.Uf))
                {
                    invokeContext.SetProperty(mtdPesquisar, "cFiltroUFCliente", pesquisa.Uf)._();
                }

                if (pesquisa.OIdVendedorRelacionado.HasValue)
                {
                    invokeContext.SetProperty(mtdPesquisar, "nFiltroCodigoVendedorRelacionado", pesquisa.OIdVendedorRelacionado.Value)._();
                }

                // Runs Pesquisar with the requested page size and page number and returns Fenix's
                // page as it is.
                var retorno = invokeContext.CallInstanceMethodGetPageMessage<Entidades.Cliente.Cliente>(mtdPesquisar, "Pesquisar", null, null, pesquisa.TamanhoPagina, pesquisa.NumeroPagina)._();

                return retorno;
            }
        }

        /// <summary>
        /// Gets a client's open receivables of the requested query type from Fenix and sets each
        /// one's TipoDocumento.
        /// </summary>
        public PageMessage<Entidades.Cliente.Documento> PesquisarDocumentos(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            using (var invokeContext = GalraRo.Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                var classeFenix = invokeContext.CreateSessionInstance(ConsultarDocumentosClasse)._();

                invokeContext.SetProperty(classeFenix, "nIDCliente", pesquisa.CodigoCliente)._(useDefaultFor: false);
                invokeContext.SetProperty(classeFenix, "cTipoConsulta", pesquisa.TipoConsulta)._(useDefaultFor: false);

                var retorno = invokeContext.CallInstanceMethodGetPageMessage<Entidades.Cliente.Documento>(classeFenix,
                    "ConsultarContaReceberEmAberto", null, null, pesquisa.TamanhoPagina, pesquisa.NumeroPagina)._();

                // A null page or a page without entities throws instead of returning empty.
                if (retorno == null || !retorno.HasEntities)
                    throw new RegisterNotFoundException();

                // Protest takes precedence over delay: a document with a protest office is 2 even
                // when overdue, an overdue one is 3, and any other is 1.
                foreach (var item in retorno.Entities)
                {
                    if (!string.IsNullOrEmpty(item.CartorioProtesto))
                        item.TipoDocumento = 2;

                    else if (item.Atraso > 0)
                        item.TipoDocumento = 3;

                    else
                        item.TipoDocumento = 1;
                }

                return retorno;
            }
        }

        /// <summary>
        /// True when the client has at least one related seller whose person code is above 7; the
        /// inner join leaves out clients with no sellers.
        /// </summary>
        public bool PossuiVendedorRelacionado(int codigoCliente)
        {
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            Entidades.Cliente.Cliente clienteAlias = null;
            return Session.QueryOver(() => clienteAlias)
                .JoinAlias(() => clienteAlias.VendedoresRelacionados, () => vendedorAlias)
                .Where(() => clienteAlias.Codigo == codigoCliente)
                .Where(() => vendedorAlias.Pessoa.Codigo > 7)
                .RowCount() > 0;
        }

        /// <summary>
        /// Counts the related sellers of the client whose code matches, and answers true when there
        /// is at least one.
        /// </summary>
        public bool VendedorRelacionado(int codigoCliente, string codigoVendedor)
        {
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            Entidades.Cliente.Cliente clienteAlias = null;
            return Session.QueryOver(() => clienteAlias)
                .JoinAlias(() => clienteAlias.VendedoresRelacionados, () => vendedorAlias)
                .Where(() => clienteAlias.Codigo == codigoCliente)
                .Where(() => vendedorAlias.Codigo == codigoVendedor)
                .Select(Projections.Count(() => vendedorAlias.Codigo))
                .SingleOrDefault<int>() > 0;
        }

        /// <summary>
        /// Narrows the selected OIDs to open credit notes with negative value and negative pending
        /// value, whose forecast situation is positive and not 2. It then fills in each note's
        /// return-invoice number and cancelled order number.
        /// </summary>
        public IList<ContaReceber> ObterCreditosRelatorio(IList<int> oidCreditosSelecionados)
        {
            ContaReceber contaReceberAlias = null;
            NotaFiscalEntrada notaFiscalEntradaAlias = null;
            ItemCancelado itemCanceladoAlias = null;

            var contaCreditoList = Session
                .QueryOver(() => contaReceberAlias)
                .WhereRestrictionOn(() => contaReceberAlias.Oid)
                .IsInG(oidCreditosSelecionados)
                .Where(() => contaReceberAlias.CodigoSituacaoPrevisao != 2)
                .Where(() => contaReceberAlias.CodigoSituacaoPrevisao > 0)
                .Where(() => contaReceberAlias.Valor < 0)
                .Where(() => contaReceberAlias.TipoDocumento.Codigo == (int)GalraRo.Comum.CodigosTipoCompromisso.NotaDeCredito)
                .Where(() => contaReceberAlias.ValorPendente < 0)
                .Where(() => contaReceberAlias.CodigoSituacao == (int)GalraRo.Comum.CodigosSituacaoDocumentoFinanceiro.EmAberto)
                .List();


            // Origin-document OIDs of the credits found, used to look up the matching entry
            // invoices.
            var oidsCredito = new List<int>();

            foreach (var contaReceber in contaCreditoList)
            {
                oidsCredito.Add(contaReceber.OidDocumentoOrigem);
            }

            var retornoNotaFiscalEntrada = Session
                .QueryOver(() => notaFiscalEntradaAlias)
                .WhereRestrictionOn(() => notaFiscalEntradaAlias.OidDocumentoOrigem)
                .IsInG(oidsCredito)
                .List();

            foreach (var item in retornoNotaFiscalEntrada)
            {
                // When several credits share an origin document, only the first one found gets the
                // invoice number; when several invoices match one credit, the last one read wins.
                var contaReceber = contaCreditoList.FirstOrDefault(i => i.OidDocumentoOrigem == item.OidDocumentoOrigem);

                if (contaReceber != null)
                {
                    // Numero and Serie are trimmed and joined: Numero "123  " with Serie "1 "
                    // becomes "123/1", and an empty Serie leaves just "123".
                    contaReceber.NotaFiscalEntradaDevolucao = item.Numero.TrimEnd();

                    if (item.Serie != string.Empty)
                    {
                        contaReceber.NotaFiscalEntradaDevolucao = contaReceber.NotaFiscalEntradaDevolucao + "/" + item.Serie.TrimEnd();
                    }
                }
            }

            // Cancelled items are looked up by the originally selected OIDs, but only credits that
            // passed the filters above receive an order number.
            var retornoItemCancelado = Session.QueryOver(() => itemCanceladoAlias)
                .WhereRestrictionOn(() => itemCanceladoAlias.OidNotaCredito)
                .IsInG(oidCreditosSelecionados)
                .List();

            foreach (var item in retornoItemCancelado)
            {
                var contaReceber = contaCreditoList.FirstOrDefault(i => i.Oid == item.OidNotaCredito);

                if (contaReceber != null)
                {
                    contaReceber.NumeroPedidoCancelado = item.Pedido.Numero;
                }
            }

            return contaCreditoList;
        }
    }

}
