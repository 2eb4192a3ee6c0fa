/*
 * Reads configuration parameters by internal name. _Obter takes company, branch and user ids from
 * the logged user's credential and asks _ObterTipoParametro for the parameter's type. It picks the
 * matching item id (1 for general parameters) and hands it to _ObterParametro. _ObterParametro
 * runs one SQL query and falls back from the item's own value to a branch integration value and
 * then to the general value. The Obter overloads wrap these calls in ResultadoOperacao and turn
 * exceptions into ErroDesconhecido. The Igual overloads compare a parameter value with a given
 * string.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Security;
using NHibernate;
using NHibernate.Transform;
using System;

namespace GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase
{
	public class ObterParametro : IObterParametro
    {
        public string _Obter(string nomeInterno, ISession session)
        {
            // A logged user with a credential is a precondition, because the company, branch and
            // user ids come from it.
            if (UsuarioLogado.Current == null || UsuarioLogado.Current.UserCredential == null)
                throw new DomainLayerException("não existe usuário logado - não é possível obter parâmetro [" + nomeInterno + "]");

            var userCredential = UsuarioLogado.Current.UserCredential;

            var oidEmpresa = userCredential.GetData<int>("OidEmpresa");
            var oidFilial = userCredential.GetData<int>("OidFilial");
            var oidUsuario = userCredential.GetData<int>("OidUsuario");

            var tipoParametro = _ObterTipoParametro(nomeInterno, session);

            int oidItem;

            switch (tipoParametro)
            {
                case TipoParametro.Gerais:
                    {
                        // General parameters are stored against item 1, the same item the query's
                        // GERAL join reads as the fallback.
                        oidItem = 1;

                        break;
                    }
                case TipoParametro.Empresa:
                    {
                        oidItem = oidEmpresa;

                        break;
                    }
                case TipoParametro.Filial:
                    {
                        oidItem = oidFilial;

                        break;
                    }
                case TipoParametro.Usuario:
                    {
                        oidItem = oidUsuario;

                        break;
                    }
                // Reached for any type outside the four handled ones; the "0" test catches the 0
                // that SingleOrDefault yields when no row matches the name, as long as
                // TipoParametro has no member named for 0.
                default:
                    {
                        var mensagem = "Erro ao obter parâmetro " + nomeInterno + " - Não está preparado para parâmetro do tipo " + tipoParametro.ToString();
                        if (tipoParametro.ToString() == "0") mensagem = "Erro ao obter parâmetro " + nomeInterno + " - Parâmetro não encontrado.";
                        throw new AuthenticationFailureException(mensagem);
                    }
            }

            var valorString = _ObterParametro(nomeInterno, oidItem, session);

            return valorString;
        }

        /// <summary>
        /// Resolves the item id from the parameter's type and the logged user, so it fails (as
        /// ErroDesconhecido) when no user is logged in or the name is unknown.
        /// </summary>
        public ResultadoOperacao<ObterParametroOutput1> Obter(string nomeInterno, ISession session)
        {
            try
            {
                return ResultadoOperacao<ObterParametroOutput1>.Sucesso(new ObterParametroOutput1
                {
                    Valor = _Obter(nomeInterno, session)
                });
            }
            catch (Exception ex)
            {
                return ResultadoOperacao<ObterParametroOutput1>.ErroDesconhecido(ex);
            }
        }

        /// <summary>
        /// Uses the caller's item id directly and skips both the type lookup and the logged-user
        /// check.
        /// </summary>
        public ResultadoOperacao<ObterParametroOutput1> Obter(string nomeInterno, int oid, ISession session)
        {
            try
            {
                return ResultadoOperacao<ObterParametroOutput1>.Sucesso(new ObterParametroOutput1
                {
                    Valor = _ObterParametro(nomeInterno, oid, session)
                });
            }
            catch (Exception ex)
            {
                return ResultadoOperacao<ObterParametroOutput1>.ErroDesconhecido(ex);
            }
        }

        /// <summary>
        /// Converts the resolved string with StringExtensions.Cast&lt;T&gt;; a conversion failure
        /// is also returned as ErroDesconhecido.
        /// </summary>
        public ResultadoOperacao<ObterParametroOutput2<T>> Obter<T>(string nomeInterno, ISession session)
        {
            try
            {
                return ResultadoOperacao<ObterParametroOutput2<T>>.Sucesso(new ObterParametroOutput2<T>
                {
                    Valor = StringExtensions.Cast<T>(_Obter(nomeInterno, session))
                });
            }
            catch (Exception ex)
            {
                return ResultadoOperacao<ObterParametroOutput2<T>>.ErroDesconhecido(ex);
            }
        }

        public TipoParametro _ObterTipoParametro(string nome, ISession session)
        {
            Aditivo aditivoAlias = null;
            DadoAdicional dadoAdicionalAlias = null;
            Categoria categoriaAlias = null;

            // Walks Aditivo to its DadoAdicional and on to that definition's Tipo category,
            // matching the name and projecting the category's Item.Codigo as the type. The query
            // is cacheable, so repeated lookups of the same name can be served from the query
            // cache.
            var tipoParametroResult = (int)session.QueryOver(() => aditivoAlias)
                                        .JoinAlias(() => aditivoAlias.DadoAdicional, () => dadoAdicionalAlias)
                                        .JoinAlias(() => dadoAdicionalAlias.Tipo, () => categoriaAlias)
                                        .Where(() => categoriaAlias.NomeInterno == nome)
                                        .Select(NHibernate.Criterion.Projections.Property(() => categoriaAlias.Item.Codigo))
                                        .Take(1)
                                        .Cacheable()
                                        .SingleOrDefault<int>();

            return (TipoParametro)tipoParametroResult;
        }

        public string _ObterParametro(string nomeInterno, int oidItem, ISession session)
        {
            string valor = string.Empty;

            // Column A is the value stored for oidItem and GERAL is the value stored for item 1.
            // A1 is read only when the category's RSUPER is the Filial type and its value is a
            // non-empty number. INTEGRACAO is the parameter's value stored on the item whose id A1
            // holds. UniqueResult expects at most one matching row.
            dynamic valores = session.CreateSQLQuery(@"SELECT A.SVALOR VALOR, GERAL.SVALOR VALORGERAL, INTEGRACAO.SVALOR VALORINTEGRACAO, C.RSUPER
                FROM CATEGORIA C (NOLOCK)
                    JOIN DADOADICIONAL D (NOLOCK) ON C.OID = D.RTIPO
                    LEFT JOIN ADITIVO A (NOLOCK) ON D.OID = A.RDEFINICAO AND A.RITEM = :oidItem
                    LEFT JOIN ADITIVO GERAL (NOLOCK) ON D.OID = GERAL.RDEFINICAO AND GERAL.RITEM = 1
                    LEFT JOIN ADITIVO A1 (NOLOCK)  ON A1.RDEFINICAO = 31591 AND A1.RITEM = :oidItem AND C.RSUPER = " + (int)TipoParametro.Filial + @" AND A1.SVALOR <> '' AND ISNUMERIC(A1.SVALOR) = 1
                    LEFT JOIN ADITIVO INTEGRACAO (NOLOCK) ON INTEGRACAO.RDEFINICAO = D.OID AND INTEGRACAO.RITEM = A1.SVALOR
                WHERE C.OID > 7
                    AND EXISTS(SELECT 1 FROM DESCENDENCIA DESCEND (NOLOCK) WHERE DESCEND.RSUPER = 2020 AND C.RSUPER = DESCEND.RSUB )
                    AND C.NOMEINTERNO = :nomeInterno")
                            .AddScalar("VALOR", NHibernate.NHibernateUtil.String)
                            .AddScalar("VALORGERAL", NHibernate.NHibernateUtil.String)
                            .AddScalar("VALORINTEGRACAO", NHibernate.NHibernateUtil.String)
                            .AddScalar("RSUPER", NHibernate.NHibernateUtil.Int32)
                            .SetString("nomeInterno", nomeInterno)
                            .SetInt32("oidItem", oidItem)
                            .UniqueResult<dynamic>();

            var valorProprio = (string)valores[0];
            var valorGeral = (string)valores[1];
            var valorIntegracao = (string)valores[2];
            var rSuper = (int)valores[3];

            // Precedence is own value, then integration value, then general value, then empty
            // string; e.g. own "", integration "N", general "S" gives "N".
            valor = (valorProprio != null && valorProprio != string.Empty) ? valorProprio : string.Empty;

            // The integration fallback applies only to Filial-type parameters, and never to
            // FILIAL_INTEGRAR_ESTOQUE_MOVIMENTACAO, whatever its casing.
            if (rSuper == (int)TipoParametro.Filial && nomeInterno.ToUpper() != "FILIAL_INTEGRAR_ESTOQUE_MOVIMENTACAO")
            {
                if ((valor == null || valor == string.Empty) && (valorIntegracao != null && valorIntegracao != string.Empty))
                {
                    valor = valorIntegracao;
                }
            }

            if ((valor == null || valor == string.Empty) && (valorGeral != null && valorGeral != string.Empty))
            {
                valor = valorGeral;
            }

            // Only the exact values "s" and "n" are upper-cased; "sim" or "Sim" stay as stored.
            if (valor.ToString() == "s" || valor.ToString() == "n") valor = valor.ToUpper();
            valor = (valor == null ? "" : valor);

            return valor ?? "";
        }

        /// <summary>
        /// Null and empty count as equal, and by default the comparison ignores case, so "abc"
        /// matches "ABC" unless caseSensitive is true.
        /// </summary>
        public bool Igual(string nomeInterno, string valor, ISession session, bool caseSensitive = false)
        {
            var valorOrigem = Obter(nomeInterno, session).ResultadoSeguro(true, true).Valor;
            return ((string.IsNullOrEmpty(valorOrigem) && string.IsNullOrEmpty(valor))
                || valorOrigem == valor
                || (!caseSensitive && !string.IsNullOrEmpty(valorOrigem) && !string.IsNullOrEmpty(valor) && valorOrigem.ToUpper() == valor.ToUpper()));
        }
		
		/// <summary>
		/// Same comparison, but the value is read for the given item id through the oid overload of
		/// Obter.
		/// </summary>
		public bool Igual(string nomeInterno, int oid, string valor, ISession session, bool caseSensitive = false)
		{
			var valorOrigem = Obter(nomeInterno, oid, session).ResultadoSeguro(true, true).Valor;
			return ((string.IsNullOrEmpty(valorOrigem) && string.IsNullOrEmpty(valor))
				|| valorOrigem == valor
				|| (!caseSensitive && !string.IsNullOrEmpty(valorOrigem) && !string.IsNullOrEmpty(valor) && valorOrigem.ToUpper() == valor.ToUpper()));
		}
	}

    public class ObterParametroOutput1
    {
        public string Valor { get; set; }
    }

    public class ObterParametroOutput2<T>
    {
        public T Valor { get; set; }
    }
}
