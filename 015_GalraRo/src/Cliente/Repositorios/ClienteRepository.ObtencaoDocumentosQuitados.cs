/*
 * Reads client data from two sources: NHibernate queries on the session and calls made through an
 * InvokeContext on the current FenixSession. ListarDocumentosQuitados runs two raw SQL queries in
 * order. The first returns one page of a client's receivable accounts and repeats the total row
 * count on each row. The second loads payment movements only for the accounts on that page and
 * adds them into each row's Encargos, Descontos, BaixaParcial and Total.
 * ObterValorTotalDocumentosQuitados sums payments under similar filters, giving one document-type
 * parent code a negative sign.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Financeiro.Contratos;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using NHibernate.Transform;
using System.Data.SqlClient;
using NHibernate;

namespace GalraRo.Cliente.Repositorios
{
	public partial class ClienteRepository : RepositoryBase<GalraRo.Entidades.Cliente.Cliente>, IClienteRepository
	{
		#region Métodos Públicos

		public IList<FichaCrediario> ListarItensFichaCrediario(int codigoCliente, TipoPessoa tipoPessoa)
		{
			// These four locals are never assigned. QueryOver reads them only as alias targets
			// inside the lambdas, so their null values are never dereferenced.
			FichaCrediario itens = null;
			Aditivo aditivo = null;
			DadoAdicional dadoAdicional = null;
			Categoria categoria = null;
			// Any person type other than Fisica takes 46. Together with 2121, this value gives the
			// only two DadoAdicional.Item codes the query accepts.
			var oidCategoria = tipoPessoa == TipoPessoa.Fisica
				? 45
				: 46;

			// Keeps this client's Aditivo rows whose DadoAdicional code is above 100000 and whose
			// category is not 1022 or 25001. The selected columns are mapped by alias onto
			// FichaCrediario properties, and rows are sorted by the same Valor that becomes
			// Descricao.
			var resultado = Session.QueryOver(() => aditivo)
				.JoinAlias(() => aditivo.DadoAdicional, () => dadoAdicional)
				.JoinAlias(() => dadoAdicional.Tipo, () => categoria)
				.Where(() => aditivo.Item.Codigo == codigoCliente)
				.Where(() => dadoAdicional.Codigo > 100000)
				.WhereRestrictionOn(() => categoria.Codigo).Not.IsIn(new[] {
					1022,
					25001
				})
				.WhereRestrictionOn(() => dadoAdicional.Item.Codigo).IsIn(new[] {
					2121,
					oidCategoria
				})
				.SelectList(s => s.Select(() => dadoAdicional.Codigo).WithAlias(() => itens.CodigoDadoAdicional)
						.Select(() => dadoAdicional.Valor).WithAlias(() => itens.Descricao)
						.Select(() => dadoAdicional.Tipo.Codigo).WithAlias(() => itens.Tipo)
						.Select(() => aditivo.ValorNumerico).WithAlias(() => itens.Valor)
						.Select(() => aditivo.ValorDataHora).WithAlias(() => itens.Data)
						.Select(() => aditivo.ValorTexto).WithAlias(() => itens.Texto)
						.Select(() => aditivo.ValorTextoLongo).WithAlias(() => itens.TextoLongo)
				)
				.OrderBy(() => dadoAdicional.Valor).Asc
				.TransformUsing(Transformers.AliasToBean<FichaCrediario>())
				.List<FichaCrediario>();

			return resultado;
		}

		public IList<Segmento> ListarSegmentos()
		{
			using (var context = new InvokeContext(FenixSession.GetCurrent(), SegmentoClasse))
			{
				var paginacao = context.List<Segmento>((o, c) => o.BuscarLista(), SegmentoClasse);
				// Returns null when the paged result or its Entities is null; otherwise it returns
				// a new list of the segments.
				return paginacao?.Entities?.ToList();
			}
		}

		public GalraRo.Entidades.Cliente.Cliente Obter(int codigo)
		{
			// Returns null when no client has this code. NHibernate's SingleOrDefault throws if
			// more than one row matches.
			return Session.QueryOver<GalraRo.Entidades.Cliente.Cliente>()
				.Where(q => q.Codigo == codigo)
				.SingleOrDefault();
		}

		public GalraRo.Entidades.Cliente.Cliente ObterCliente(int codigoCliente)
		{
			// A zero code returns null without opening a Fenix context.
			if (codigoCliente == 0) return null;

			using (var context = new InvokeContext(FenixSession.GetCurrent(), ClienteClasse))
			{
				// ObterCliente takes no argument, so it depends on DefinirValor having first set
				// the code on the same context.
				context.Call(o => o.DefinirValor(codigoCliente), true, false, null, true);
				var cliente = context.Execute<GalraRo.Entidades.Cliente.Cliente>((o, c) => o.ObterCliente(), true, true);
				// Gives each address a reference back to its owning client.
				if (cliente.Enderecos != null && cliente.Enderecos.Any())
				{
					foreach (var endereco in cliente.Enderecos) endereco.Cliente = cliente;
				}

				return cliente;
			}
		}

		public decimal ObterValorTotalDocumentosQuitados(int oidCliente)
		{
			// Multiplies each payment by -1 when its document type's RSUPER is 2337. A payment
			// with no document type gets 0 from ISNULL and so counts as +1. Only accounts whose
			// RDESTINATARIO is the given client and that pass the same situation and value filters
			// as the listing are included.
			var valorTotal = Session.CreateSQLQuery(@"SELECT SUM(P.VALOR * (CASE WHEN ISNULL(TP.RSUPER,0) = 2337 THEN -1 else 1 END   ))
                    FROM PAGAMENTO P  (NOLOCK)
	                    JOIN ACAOFINANCEIRA A (NOLOCK) ON P.RACAOFINANCEIRA = A.OID
	                    JOIN ATOFINANCEIRO T (NOLOCK) ON A.RATOFINANCEIRO = T.OID 
	                    JOIN CATEGORIA_R SITUACAO (NOLOCK) ON T.RTIPO = SITUACAO.OID 
	                    LEFT JOIN TIPODEDOCUMENTO_R TP (NOLOCK) ON TP.OID = P.RTIPO
                    WHERE P.OID > 7  AND T.RESTORNO <= 7 AND T.RDOCDEVOLUCAO <= 7
	                    AND exists (select 1 from CONTAARECEBER_R cr (NOLOCK) where  Cr.OID > 7 AND Cr.VALORNAMOEDA1 > 0 AND Cr.RSITUACAO IN(2417, 2346, 2401) AND CR.OID = A.RCONTA AND Cr.RDESTINATARIO = :oidCLiente ) 
	                    AND SITUACAO.RSUPER = 2715 
	                    AND P.RSITUACAO = 2396")
	                    .SetInt64("oidCLiente", oidCliente).UniqueResult<decimal>();

			return valorTotal;
		}

		/// <summary>
		/// Lista Documentos Quitados por Cliente
		/// </summary>
		/// <param name="filtro"></param>
		/// <returns></returns>
		public PageMessage<DocumentosQuitadosContract> ListarDocumentosQuitados(ListarDocumentosQuitadosContract filtro)
		{
			// Changes the caller's filter, so any page number of 1 or less becomes page 1.
			if (filtro.NumeroPagina <= 0) filtro.NumeroPagina = 1;
			// For example, TamanhoPagina 10 and NumeroPagina 3 give rowStart (10*2)+1 = 21.
			var rowStart = ((filtro.TamanhoPagina * (filtro.NumeroPagina - 1)) + 1);

			#region Query Pesquisa Geral
			// Rows are numbered by PAGAMENTO, then OID. The BETWEEN clause selects the same range
			// as rowStart: page 3 of size 10 gives 30-10+1 = 21 through 30. TotalRecords counts
			// the whole CTE before paging.
			var sql = Session.CreateSQLQuery(@"WITH paginacao AS (SELECT ROW_NUMBER() OVER ( ORDER BY C.PAGAMENTO, C.OID ) as 'RowNumber',  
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
                SELECT (SELECT COUNT(1) FROM Paginacao) TotalRecords,* FROM Paginacao  WHERE RowNumber BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina)  ORDER BY RowNumber ");
			sql.SetInt64("oidCLiente", filtro.OidCliente);
			sql.SetInt64("numeroPagina", filtro.NumeroPagina);
			sql.SetInt64("tamanhoPagina", filtro.TamanhoPagina);
			sql.SetResultTransformer(Transformers.AliasToBean<DocumentosQuitadosContract>());
			var documentosQuitados = sql.List<DocumentosQuitadosContract>();

			int total = 0;
			var oidContaReceberList = string.Empty;
			if (documentosQuitados.HasItems())
			{
				// Builds a comma-separated list of OIDs, such as "101,102,105", that is placed
				// into the IN clause of the movement query. The inner Join on a single value only
				// converts it to text.
				oidContaReceberList = string.Join(",", documentosQuitados.Select(x => string.Join(",", x.OidContaReceber)));
				// Every row carries the same TotalRecords, so the first row is enough.
				total = (int)documentosQuitados[0].TotalRecords;
			}
			else
			{
				// An empty page throws, so asking for a page past the last one also throws instead
				// of returning an empty page.
				throw new RegisterNotFoundException();
			}


			var retorno = new PageMessage<DocumentosQuitadosContract>(rowStart, filtro.TamanhoPagina, total, documentosQuitados,
				filtro.NumeroPagina);
			#endregion

			#region Query Movimento Conta Receber - Quitação
			if (total > 0)
			{
				// Uses the same payment, act and situation filters as
				// ObterValorTotalDocumentosQuitados, but limits them to the accounts on this page.
				// Rows are ordered only by account.
				var acoesFinanceira = Session.CreateSQLQuery($@"SELECT A.RCONTA, P.RTIPO, ISNULL(TP.RSUPER,0) rsuper, isnull(P.VALOR,0) valor, isnull(T.RTIPO,0) TIPOATO, TPG.Nome TipoDocPag
            FROM PAGAMENTO P  (NOLOCK)
	            JOIN ACAOFINANCEIRA A (NOLOCK) ON P.RACAOFINANCEIRA = A.OID
	            JOIN ATOFINANCEIRO T (NOLOCK) ON A.RATOFINANCEIRO = T.OID 
	            JOIN CATEGORIA_R SITUACAO (NOLOCK) ON T.RTIPO = SITUACAO.OID 
	            LEFT JOIN TIPODEDOCUMENTO_R TP (NOLOCK) ON TP.OID = P.RTIPO
				LEFT JOIN FATOFINANCEIRO FF (NOLOCK) ON FF.RATOFINANCEIRO = T.OID 
				LEFT JOIN CATEGORIA_R CAT (NOLOCK) ON CAT.OID = FF.RTIPO
				LEFT JOIN ITEM TPG (NOLOCK) ON TPG.OID = FF.RTIPO 
            WHERE P.OID > 7  AND T.RESTORNO <= 7 AND T.RDOCDEVOLUCAO <= 7
	            AND A.RCONTA IN ({oidContaReceberList}) 
	            AND SITUACAO.RSUPER = 2715 
	            AND P.RSITUACAO = 2396
            ORDER BY A.RCONTA").List();

				foreach (var acaoFinanceira in acoesFinanceira)
				{
					// Columns are read by position in the SELECT order. The casts expect the
					// database types to map to int, decimal and string.
					var oidConta = (int)((object[])acaoFinanceira)[0];
					var tipoPagamento = (int)((object[])acaoFinanceira)[1];
					var rsuper = (int)((object[])acaoFinanceira)[2];
					var valor = (decimal)((object[])acaoFinanceira)[3];
					var tipoatofinanceiro = (int)((object[])acaoFinanceira)[4];
					var tipoDocPagto = (string)((object[])acaoFinanceira)[5];

					var documentoQuitado = documentosQuitados.SingleOrDefault(t => t.OidContaReceber == oidConta);
					if (documentoQuitado != null)
					{
						// Rules are checked in order, and only the first match applies. Act type
						// 2722 comes first, then rsuper 2330, then rsuper 2337, then payment type
						// 2976, and anything else just adds to Total. For example, a value of 50
						// with rsuper 2337 adds 50 to Descontos and takes 50 from Total.
						if (tipoatofinanceiro == 2722)
						{
							// Lucros e Perdas
							documentoQuitado.LucrosEPerdas = true;
							documentoQuitado.Total += valor;
						}
						else
						{
							if (rsuper == 2330)
							{
								documentoQuitado.Encargos += valor;
								documentoQuitado.Total += valor;
							}
							else if (rsuper == 2337)
							{
								documentoQuitado.Descontos += valor;
								documentoQuitado.Total -= valor;
							}
							else if (tipoPagamento == 2976)
							{
								documentoQuitado.BaixaParcial += valor;
								documentoQuitado.Total += valor;
							}
							else
							{
								documentoQuitado.Total += valor;    
							}
						}

						// Each movement overwrites this field, so the name from the account's last
						// returned row is kept. Because rows are sorted only by account, which of
						// an account's payments comes last is not fixed.
						documentoQuitado.TipoDocumentoRecebimento = tipoDocPagto;

					}

				}
			}
			#endregion

			return retorno;
		}

		public GalraRo.Entidades.Cliente.Cliente ObterIndicador(int codigoIndicador)
		{
			if (codigoIndicador == 0) return null;

			// Follows the same DefinirValor-then-ObterCliente sequence as ObterCliente, but
			// through the representative class.
			using (var context = new InvokeContext(FenixSession.GetCurrent(), RepresentanteClasse))
			{
				context.Call(o => o.DefinirValor(codigoIndicador), true, false, null, true);
				var cliente = context.Execute<GalraRo.Entidades.Cliente.Cliente>((o, c) => o.ObterCliente(), true, true);
				// A client with no addresses is returned unchanged; otherwise each address gets a
				// reference back to the client.
				if (cliente.Enderecos == null || !cliente.Enderecos.Any()) return cliente;

				foreach (var endereco in cliente.Enderecos) endereco.Cliente = cliente;

				return cliente;
			}
		}

		#endregion Métodos Públicos

		#region Métodos/Constantes Privados




		#endregion Métodos/Constantes Privados
	}
}
