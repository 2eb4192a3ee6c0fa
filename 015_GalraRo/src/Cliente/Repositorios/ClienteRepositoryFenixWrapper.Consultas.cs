/*
 * Reads client data for the client repository by two routes. One route is remote session instances
 * obtained through InvokeContext2. The other is the NHibernate Session, through QueryOver queries
 * and one raw SQL query. Each remote method opens a context for the current user and creates an
 * instance by class name. It sets that instance's input properties, then calls one method and
 * unwraps a PageMessage or string result. The instance Guid ties these steps together, so the
 * order is always create, set, call. The NHibernate methods need no such sequence; they build one
 * query each and return its list or single result.
 */
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades;
using GalraRo.Entidades.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Seguranca.Contratos;
using System;
using System.Collections.Generic;
using System.Linq;

using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Integracao.Fenix;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Entidades.Comum;
using GalraRo.Cliente.Contratos;
using NHibernate.Criterion;

namespace GalraRo.Cliente.Repositorios
{
    public partial class ClienteRepositoryFenixWrapper : RepositoryBase<GalraRo.Entidades.Cliente.Cliente>, IClienteRepository
    {

        /// <summary>
        /// Consultar um acompanhamento.
        /// </summary>
        /// <param name="pesquisa">pesquisa</param>
        /// <returns>Acompanhamento se houver</returns>
        public PageMessage<Acompanhamento> ConsultarAcompanhamento(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            // Each call opens its own context for the current user; the return sits inside the
            // using block, so the context is disposed only after the page has been obtained.
            using (var indIfInvokeContext2 = InvokeContext2.GetForCurrentUser())
            {
                // The returned Guid identifies this instance in every later SetProperty and method
                // call on the same context.
                Guid classId = indIfInvokeContext2.CreateSessionInstance(ConsultarAcompanhar, true, true, true);
                // Consultar is called with a null argument array, so the client code reaches it
                // only through this property, which must be set first.
                indIfInvokeContext2.SetProperty(classId, "nIdConsultar", (object) pesquisa.CodigoCliente, (string) null, true, true, true).ObterValor();
                // Page size and page number come straight from the search contract, and the
                // PageMessage is returned without unwrapping.
                return indIfInvokeContext2.CallInstanceMethodGetPageMessage<Acompanhamento>(classId, "Consultar", (object[]) null, (string) null, pesquisa.TamanhoPagina, pesquisa.NumeroPagina, true, true, false, true, true);
            }    
        }

        /// <summary>
        /// Follows the same create, set, call sequence as ConsultarAcompanhamento, but the client
        /// code goes into the nOidCliente property of the class named by ConsultarCreditosClasse.
        /// </summary>
        public PageMessage<Credito> ConsultarCreditos(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            using (var indIfInvokeContext2 = InvokeContext2.GetForCurrentUser())
            {
                Guid classId = indIfInvokeContext2.CreateSessionInstance(ConsultarCreditosClasse, true, true, true);
                indIfInvokeContext2.SetProperty(classId, "nOidCliente", (object)pesquisa.CodigoCliente, (string)null, true, true, true).ObterValor();
                return indIfInvokeContext2.CallInstanceMethodGetPageMessage<Credito>(classId, "Consultar", (object[])null, (string)null, pesquisa.TamanhoPagina, pesquisa.NumeroPagina, true, true, false, true, true);
            }
        }

        public PageMessage<FichaCrediario> ConsultarFichaCrediario(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            using (var indIfInvokeContext2 = InvokeContext2.GetForCurrentUser())
            {
                Guid classId = indIfInvokeContext2.CreateSessionInstance(ConsultarFichaCreditoClasse, true, true, true);
                // Two inputs are needed here, the person type and the client code, and both are
                // set before Consultar runs.
                indIfInvokeContext2.SetProperty(classId, "cTipoPessoa", (object)pesquisa.TipoPessoa, (string)null, true, true, true).ObterValor();
                indIfInvokeContext2.SetProperty(classId, "nOidCliente", (object)pesquisa.CodigoCliente, (string)null, true, true, true).ObterValor();
                return indIfInvokeContext2.CallInstanceMethodGetPageMessage<FichaCrediario>(classId, "Consultar", (object[])null, (string)null, pesquisa.TamanhoPagina, pesquisa.NumeroPagina, true, true, false, true, true);
            }
        }

        /// <summary>
        /// Consultar a ficha financeira.
        /// </summary>
        /// <param name="pesquisa">pesquisa</param>
        /// <returns>Ficha financeira</returns>
        public FichaFinanceira ConsultarFichaFinanceira(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            using (var indIfInvokeContext2 = InvokeContext2.GetForCurrentUser())
            {
                // The class name is a literal here, the same one ConsultarLimiteCredito uses,
                // though each method calls a different method on it.
                Guid classId = indIfInvokeContext2.CreateSessionInstance("ctrClassConsultarFichaFinanceira", true, true, true);
                indIfInvokeContext2.SetProperty(classId, "nIDCliente", (object)pesquisa.CodigoCliente, (string)null, true, true, true).ObterValor();
                var pageMessage = indIfInvokeContext2.CallInstanceMethodGetPageMessage<FichaFinanceira>(classId, "ConsultarFichaResumida", (object[])null, (string)null, pesquisa.TamanhoPagina, pesquisa.NumeroPagina, true, true, false, true, true);
                // Only the first entity of the requested page is returned. The result is null when
                // the message, its value or its entity list is null, or when the list is empty.
                return pageMessage?.ObterValor()?.Entities?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Uses the same remote class as ConsultarFichaFinanceira, with a reference date added as a
        /// second input.
        /// </summary>
        public LimiteCredito ConsultarLimiteCredito(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            using (var indIfInvokeContext2 = InvokeContext2.GetForCurrentUser())
            {
                Guid classId = indIfInvokeContext2.CreateSessionInstance("ctrClassConsultarFichaFinanceira", true, true, true);
                indIfInvokeContext2.SetProperty(classId, "nIDCliente", (object)pesquisa.CodigoCliente, (string)null, true, true, true).ObterValor();
                indIfInvokeContext2.SetProperty(classId, "dDataReferencia", (object)pesquisa.DataReferencia, (string)null, true, true, true).ObterValor();
                // Page size is fixed at 1 and page number at 0, ignoring the paging fields of the
                // contract, since only the first entity is used.
                var pageMessage = indIfInvokeContext2.CallInstanceMethodGetPageMessage<LimiteCredito>(classId, "ObterLimiteCredito", (object[])null, (string)null, 1,0, true, true, false, true, true);
                return pageMessage?.ObterValor()?.Entities?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Lista os e-mails do cliente
        /// </summary>
        /// <returns>Lista de e-mails</returns>
        public IList<string> ListarEmails(int codigoCliente)
        {
            // The null alias is never dereferenced; NHibernate reads it only inside the expression
            // lambdas to name the entity in the query.
            Comunicacao comunicacaoAlias = null;

            // Returns only the Valor of the client's communications of the two e-mail types,
            // ordered by type and then by code. Duplicate addresses are not removed, and a client
            // with none gets an empty list.
            return Session.QueryOver(() => comunicacaoAlias)
                .Where(() => comunicacaoAlias.Item.Codigo == codigoCliente)
                .WhereRestrictionOn(() => comunicacaoAlias.Tipo)
                .IsInG(new List<TipoComunicacao>() { TipoComunicacao.EmailComunicacao, TipoComunicacao.EmailComunicacaoNFe})
                .Select(Projections.Property(() => comunicacaoAlias.Valor))
                .OrderBy(() => comunicacaoAlias.Tipo).Asc
                .OrderBy(() => comunicacaoAlias.Codigo).Asc
                .List<string>();
        }

        /// <summary>
        /// Lists the credit-sheet items available for a person type, without reference to any
        /// client, so the value fields stay unset.
        /// </summary>
        public IList<FichaCrediario> ListarItensFichaCrediario(TipoPessoa tipoPessoa)
        {
            FichaCrediario fichaCrediario = null;
            DadoAdicional dadoAdicionalAlias = null;
            Categoria categoriaAlias = null;

            // Any person type other than Fisica selects 46. For example, Fisica gives the item
            // codes 2121 and 45, and any other type gives 2121 and 46.
            var entidadeCodigo = tipoPessoa == TipoPessoa.Fisica ? 45 : 46;

            // The projection aliases match FichaCrediario property names, so
            // AliasToBeanResultTransformer fills CodigoDadoAdicional, Descricao and Tipo. Rows are
            // ordered by the additional-data Valor text.
            return Session.QueryOver(() => dadoAdicionalAlias)
                .JoinAlias(() => dadoAdicionalAlias.Tipo, () => categoriaAlias)
                .Where(() => dadoAdicionalAlias.Codigo > 100000)
                .WhereRestrictionOn(() => categoriaAlias.Codigo).Not.IsIn(new[] { 1022, 25001 })
                .WhereRestrictionOn(() => dadoAdicionalAlias.Item.Codigo).IsIn(new[] { 2121, entidadeCodigo })
                .SelectList(s => s
                    .Select(Projections.Property(() => dadoAdicionalAlias.Codigo)).WithAlias(() => fichaCrediario.CodigoDadoAdicional)
                    .Select(Projections.Property(() => dadoAdicionalAlias.Valor)).WithAlias(() => fichaCrediario.Descricao)
                    .Select(Projections.Property(() => dadoAdicionalAlias.Tipo.Codigo)).WithAlias(() => fichaCrediario.Tipo)
                ).OrderBy(() => dadoAdicionalAlias.Valor).Asc.TransformUsing(new NHibernate.Transform.AliasToBeanResultTransformer(typeof(FichaCrediario)))
                .List<FichaCrediario>();
        }

        /// <summary>
        /// Starts from Aditivo instead of DadoAdicional, so only items this client has an aditivo
        /// for are returned. Each row also carries the aditivo's numeric, date, text and long-text
        /// values.
        /// </summary>
        public IList<FichaCrediario> ListarItensFichaCrediario(int codigoCliente, TipoPessoa tipoPessoa)
        {
            FichaCrediario fichaCrediario = null;
            Aditivo aditivoAlias = null;
            DadoAdicional dadoAdicionalAlias = null;
            Categoria categoriaAlias = null;

            // Same mapping as the per-type overload: Fisica gives 45, and every other person type
            // gives 46.
            var entidadeCodigo = tipoPessoa == TipoPessoa.Fisica ? 45 : 46;

            // Filters are the same as in the other overload, with the added client match on the
            // aditivo. Both joins are inner joins, so an aditivo without matching additional data
            // or category is dropped.
            return Session.QueryOver(() => aditivoAlias)
                .JoinAlias(() => aditivoAlias.DadoAdicional, () => dadoAdicionalAlias)
                .JoinAlias(() => dadoAdicionalAlias.Tipo, () => categoriaAlias)
                .Where(() => aditivoAlias.Item.Codigo == codigoCliente)
                .Where(() => dadoAdicionalAlias.Codigo > 100000)
                .WhereRestrictionOn(() => categoriaAlias.Codigo).Not.IsIn(new[] { 1022, 25001 })
                .WhereRestrictionOn(() => dadoAdicionalAlias.Item.Codigo).IsIn(new[] { 2121, entidadeCodigo })
                .SelectList(s => s
                    .Select(Projections.Property(() => dadoAdicionalAlias.Codigo)).WithAlias(() => fichaCrediario.CodigoDadoAdicional)
                    .Select(Projections.Property(() => dadoAdicionalAlias.Valor)).WithAlias(() => fichaCrediario.Descricao)
                    .Select(Projections.Property(() => dadoAdicionalAlias.Tipo.Codigo)).WithAlias(() => fichaCrediario.Tipo)
                    .Select(Projections.Property(() => aditivoAlias.ValorNumerico)).WithAlias(() => fichaCrediario.Valor)
                    .Select(Projections.Property(() => aditivoAlias.ValorDataHora)).WithAlias(() => fichaCrediario.Data)
                    .Select(Projections.Property(() => aditivoAlias.ValorTexto)).WithAlias(() => fichaCrediario.Texto)
                    .Select(Projections.Property(() => aditivoAlias.ValorTextoLongo)).WithAlias(() => fichaCrediario.TextoLongo)

                ).OrderBy(() => dadoAdicionalAlias.Valor).Asc.TransformUsing(new NHibernate.Transform.AliasToBeanResultTransformer(typeof(FichaCrediario)))
                .List<FichaCrediario>();
        }

        /// <summary>
        /// Lista os segmentos de cliente
        /// </summary>
        public IList<Segmento> ListarSegmentos()
        {
            using (var indIfInvokeContext2 = InvokeContext2.GetForCurrentUser())
            {
                Guid gd = indIfInvokeContext2.CreateSessionInstance(SegmentoClasse, true, true, true);
                // Page size and page number are both 0 here, unlike the contract-driven paging of
                // the other remote queries.
                var result = indIfInvokeContext2.CallInstanceMethodGetPageMessage<Segmento>(gd, "BuscarLista", (object[])null, (string)null, 0, 0, true, true, false, false, true);

                // Copies the entities into a new list; null is returned when the message, its
                // value or the entity list is null.
                return result?.ObterValor()?.Entities?.ToList();

            }
        }

        public Entidades.Cliente.Cliente Obter(int codigo)
        {
            // Loads the mapped Cliente directly through NHibernate. It returns null when no row
            // matches, and NHibernate's SingleOrDefault throws if more than one does.
            return Session.QueryOver<Entidades.Cliente.Cliente>()
                .Where(q => q.Codigo == codigo)
                .SingleOrDefault();
        }

        /// <summary>
        /// Obter os campos do cliente
        /// </summary>
        public Entidades.Cliente.Cliente ObterCliente(int codigoCliente)
        {
            // A code of 0 returns null before any remote context is opened.
            if (codigoCliente == 0)
                return null;

            using (var context = InvokeContext2.GetForCurrentUser())
            {
                Guid gd = context.CreateSessionInstance(ClienteClasse, true, true, true);
                // DefinirValor must run on the same instance before ObterCliente, because the
                // client code is passed only through this call.
                context.CallInstanceMethod(gd, "DefinirValor", new[] { (object)codigoCliente }, (string)null, true, true, true, true).ObterValor();
                // ObterCliente returns a JSON string, which Pipe passes to the JSON deserializer
                // to build the Cliente.
                var resultado = context.CallInstanceMethod<string>(gd, "ObterCliente", (object[])null, (string)null, true, true, true, true)
                    .ObterValor().Pipe(Core.DeserializeJson.To<Entidades.Cliente.Cliente>);

                if (resultado.Enderecos != null && resultado.Enderecos.Any())
                {
                    // Sets each address's Cliente to the deserialized object, so code navigating
                    // from an address back to its client finds this instance.
                    foreach (var end in resultado.Enderecos)
                    {
                        end.Cliente = resultado;
                    }
                }

                return resultado;

            }
        }

        /// <summary>
        /// Obter o valor total dos documentos quitados
        /// </summary>
        /// <param name="oidCliente">Oid do cliente</param>
        /// <returns>Decimal</returns>
        public decimal ObterValorTotalDocumentosQuitados(int oidCliente)
        {

            // Sums the client's payment values and negates those whose document type has RSUPER
            // 2337. A payment with no document type counts as positive, because ISNULL turns its
            // missing RSUPER into 0. For example, payments of 100 and 30, the second of that type,
            // give 70. Only payments on receivable accounts whose RDESTINATARIO is the client and
            // whose value is above zero are counted. NOLOCK reads without shared locks, so
            // uncommitted rows can be included.
            decimal retorno = Session.CreateSQLQuery(@"SELECT SUM(P.VALOR * (CASE WHEN ISNULL(TP.RSUPER,0) = 2337 THEN -1 else 1 END   ))
                    FROM PAGAMENTO P  (NOLOCK)
	                    JOIN ACAOFINANCEIRA A (NOLOCK) ON P.RACAOFINANCEIRA = A.OID
	                    JOIN ATOFINANCEIRO T (NOLOCK) ON A.RATOFINANCEIRO = T.OID 
	                    JOIN CATEGORIA_R SITUACAO (NOLOCK) ON T.RTIPO = SITUACAO.OID 
	                    LEFT JOIN TIPODEDOCUMENTO_R TP (NOLOCK) ON TP.OID = P.RTIPO
                    WHERE P.OID > 7  AND T.RESTORNO <= 7 AND T.RDOCDEVOLUCAO <= 7
	                    AND exists (select 1 from CONTAARECEBER_R cr (NOLOCK) where  Cr.OID > 7 AND Cr.VALORNAMOEDA1 > 0 AND Cr.RSITUACAO IN(2417, 2346, 2401) AND CR.OID = A.RCONTA AND Cr.RDESTINATARIO = :oidCLiente ) 
	                    AND SITUACAO.RSUPER = 2715 
	                    AND P.RSITUACAO = 2396")
          .SetInt64("oidCLiente", (long)oidCliente)
          .UniqueResult<decimal>();
            // The parameter is bound as Int64 from the int argument, and UniqueResult reads the
            // single summed value as a decimal.
            return retorno;

        }

    }
}
