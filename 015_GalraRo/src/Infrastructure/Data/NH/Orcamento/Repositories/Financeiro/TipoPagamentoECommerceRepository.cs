/*
 * Reads how e-commerce payment types map to forms of payment and document types with one raw SQL
 * query, filtered by platform, integrator document name or both. When both filters are given, the
 * list is narrowed in memory to at most one entry that fits the requested number of installments.
 */
using GalraRo.Data.NHibernate.Transform;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro;
using GalraRo.Financeiro.Contratos;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Financeiro
{
	public class TipoPagamentoECommerceRepository : RepositoryBase<TipoPagamentoECommerce>, ITipoPagamentoECommerceRepository
	{
		public IList<MapeamentoFormaPagamentoTipoDocumentoECommerceContract> ObterMapeamentoFormaPagamentoTipoDocumentoECommerce(FiltroMapeamentoFormaPagamentoTipoDocumentoECommerceContract filtro)
		{
			// A platform counts only above 0 and a name only when non-empty. These flags pick the
			// WHERE clause, the parameter binding and the in-memory selection.
			var contemPlataforma = filtro.OidPlataforma > 0;
			var contemNomeDocumentoIntegrador = !string.IsNullOrEmpty(filtro.NomeDocumentoIntegrador);
			var contemPlataformaEDocumentoIntegrador = contemPlataforma && contemNomeDocumentoIntegrador;

			// Missing ADITIVO rows default to minimum 1 and maximum 0. The two subqueries count a
			// form's installments of one type and of all types.
			var query = @"SELECT T.RPLATAFORMA as OidPlataforma, T.IDENTIFICADOR as NomeDocumentoIntegrador, T.rItem as OidTipoDocumentoOuAdmCartao, T.rFormaDePagar as OidFormaDePagar, T.ID as Id, 
                (SELECT COUNT(1) FROM PARCELA P (NOLOCK) WHERE P.RFORMADEPAGAR = T.RFORMADEPAGAR AND P.RTIPO = 1159) AS PagamentoAVista,
                ISNULL(AV1.NVALOR,1) MinimoParcelasAVista, ISNULL(AV2.NVALOR,0) MaximoParcelasAVista, 
                ISNULL(AP1.NVALOR,1) MinimoParcelasAPrazo, ISNULL(AP2.NVALOR,0) MaximoParcelasAPrazo, TD.OID OidTipoDocumento,
                (SELECT COUNT(1) FROM PARCELA P (NOLOCK) WHERE P.RFORMADEPAGAR = T.RFORMADEPAGAR) AS ParcelasFP	
            FROM TIPO_PAGAMENTO_ECOMMERCE T (NOLOCK)
                LEFT JOIN TIPODEDOCUMENTO TD (NOLOCK) ON TD.OID = T.RITEM
                LEFT JOIN ADITIVO AV1 (NOLOCK) ON AV1.RITEM = T.RITEM AND AV1.RDEFINICAO = 33648
                LEFT JOIN ADITIVO AV2 (NOLOCK) ON AV2.RITEM = T.RITEM AND AV2.RDEFINICAO = 19750
                LEFT JOIN ADITIVO AP1 (NOLOCK) ON AP1.RITEM = T.RITEM AND AP1.RDEFINICAO = 33647
                LEFT JOIN ADITIVO AP2 (NOLOCK) ON AP2.RITEM = T.RITEM AND AP2.RDEFINICAO = 19751 ";

			if (contemPlataformaEDocumentoIntegrador)
			{
				// The platform id is an int written into the text, while the name is bound through
				// the :nomeDocumentoIntegrador parameter.
				query += $" WHERE T.RPLATAFORMA = {filtro.OidPlataforma} AND T.IDENTIFICADOR = :nomeDocumentoIntegrador";
			}
			else if (contemPlataforma)
			{
				query += $" WHERE T.RPLATAFORMA = {filtro.OidPlataforma} ";
			}
			else if (contemNomeDocumentoIntegrador)
			{
				query += " WHERE T.IDENTIFICADOR = :nomeDocumentoIntegrador";
			}

			var nHibQuery = Session.CreateSQLQuery(query).SetResultTransformer(new DeepTransformer(typeof(MapeamentoFormaPagamentoTipoDocumentoECommerceContract)));
			// Bound exactly when one of the clauses above names the parameter, since both such
			// clauses depend on the name being present.
			if (contemNomeDocumentoIntegrador)
				nHibQuery.SetParameter("nomeDocumentoIntegrador", filtro.NomeDocumentoIntegrador);
			var lista = nHibQuery.List<MapeamentoFormaPagamentoTipoDocumentoECommerceContract>();

			if (contemPlataformaEDocumentoIntegrador)
			{
				var retorno = new List<MapeamentoFormaPagamentoTipoDocumentoECommerceContract>();
				foreach (var item in lista)
				{
					// The first item with OidTipoDocumento above 7 is returned at once, without
					// the installment checks.
					if (item.OidTipoDocumento.HasValue && item.OidTipoDocumento > 7)
					{
						retorno.Add(item);
						break;
					}

					int minimo, maximo;

					if (item.AVista)
					{
						minimo = item.MinimoParcelasAVistaCartao;
						maximo = item.MaximoParcelasAVistaCartao;
					}
					else
					{
						minimo = item.MinimoParcelasAPrazoCartao;
						maximo = item.MaximoParcelasAPrazoCartao;
					}

					// E.g. a non-cash item with range 2 to 6 and 4 form installments accepts 4 but
					// not 5, while a cash item only needs the range.
					if (filtro.NumeroParcelas >= minimo && filtro.NumeroParcelas <= maximo && (item.AVista || filtro.NumeroParcelas == item.NumeroParcelasFormaPagamento))
					{
						retorno.Add(item);
						break;
					}
				}

				return retorno;
			}

			return lista;
		}
	}
}
