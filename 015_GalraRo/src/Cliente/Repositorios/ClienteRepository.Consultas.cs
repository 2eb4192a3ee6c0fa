using GalraRo.Comum;
using GalraRo.Cliente.Contratos;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Cliente.Repositorios
{
    /// <summary>
    /// Represents a repository instance for a <see cref="GalraRo.Entidades.Cliente.Cliente"/>.
    /// </summary>
    public partial class ClienteRepository : RepositoryBase<Entidades.Cliente.Cliente>, IClienteRepository
    {
        /// <summary>
        /// These strings name back-office classes and must match them exactly.
        /// </summary>

        #region IClienteRepository

        /// <summary>
        /// Realiza a consulta dos acompanhamentos
        /// </summary>
        /// <param name="pesquisa">Cliente em que deseja realizar a consulta</param>
        public PageMessage<Acompanhamento> ConsultarAcompanhamento(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), "ctrClassConsultarAcompanhamento", false))
            {
                // The filter is set on the object before Consultar runs, so the query sees it.
                // Page size and number are passed through unchanged from the request.
                var result = context.List<Acompanhamento>((o, c) =>
                {
                    o.nIdConsultar = pesquisa.CodigoCliente;
                    return o.Consultar();
                }, pesquisa.TamanhoPagina, pesquisa.NumeroPagina, true);

                return result;
            }
        }

        /// <summary>
        /// Pesquisa de créditos
        /// </summary>
        /// <param name="pesquisa">Filtros da pesquisa</param>
        /// <returns>Retorna uma coleção de créditos de acordo com filtros passados</returns>
        public PageMessage<Credito> ConsultarCreditos(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), ConsultarCreditosClasse, false))
            {
                var result = context.List<Credito>((o, c) =>
                {
                    o.nOidCliente = pesquisa.CodigoCliente;
                    return o.Consultar();
                }, pesquisa.TamanhoPagina, pesquisa.NumeroPagina, true);

                return result;
            }
        }

        /// <summary>
        /// Consulta que retorna os itens da ficha de crediário referente ao cliente.
        /// </summary>
        /// <param name="pesquisa">DTO com os parâmetros da pesquisa a ser realizada.</param>
        /// <returns>Retorna a ficha crediario</returns>
        public PageMessage<Entidades.Cliente.FichaCrediario> ConsultarFichaCrediario(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), ConsultarFichaCreditoClasse, false))
            {
                var result = context.List<FichaCrediario>((o, c) =>
                {
                    // Both filters must be set before Consultar is called.
                    o.cTipoPessoa = pesquisa.TipoPessoa;
                    o.nOidCliente = pesquisa.CodigoCliente;
                    return o.Consultar();
                }, pesquisa.TamanhoPagina, pesquisa.NumeroPagina, true);

                return result;
            }
        }

        /// <summary>
        /// Consulta que retorna a ficha financeira referente ao cliente.
        /// </summary>
        /// <param name="pesquisa">DTO com os parâmetros da pesquisa a ser realizada.</param>
        /// <returns>Retorna a ficha financeira</returns>
        public FichaFinanceira ConsultarFichaFinanceira(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), "ctrClassConsultarFichaFinanceira", false))
            {
                // A page of one at index 0 asks only for the first record.
                var result = context.List<FichaFinanceira>((o, c) =>
                {
                    o.nIDCliente = pesquisa.CodigoCliente;
                    return o.ConsultarFichaResumida();
                }, 1, 0, true);

                // Returns null when the call yields no result, no entity list or an empty one.
                return result?.Entities?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Consulta que retorna o saldo  do limite de crédtio do cliente.
        /// </summary>
        /// <param name="pesquisa">DTO com os parâmetros da pesquisa a ser realizada.</param>
        /// <returns>Retorna o limite de crédito</returns>
        public LimiteCredito ConsultarLimiteCredito(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            // This uses the same back-office class as ConsultarFichaFinanceira but calls
            // ObterLimiteCredito and also sends the reference date.
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), "ctrClassConsultarFichaFinanceira", false))
            {
                // A page of one at index 0 asks only for the first record.
                var result = context.List<LimiteCredito>((o, c) =>
                {
                    o.nIDCliente = pesquisa.CodigoCliente;
                    o.dDataReferencia = pesquisa.DataReferencia;
                    return o.ObterLimiteCredito();
                }, 1, 0, true);

                // Returns null when the call yields no result, no entity list or an empty one.
                return result?.Entities?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Lista os emails do cliente
        /// </summary>
        /// <param name="codigoCliente"> codigo do cliente</param>
        public IList<string> ListarEmails(int codigoCliente)
        {
            // Only read inside expression trees, so null is fine here.
            Comunicacao comunicacaoAlias = null;

            var tipoEmail = new List<TipoComunicacao> {
                TipoComunicacao.EmailComunicacao, TipoComunicacao.EmailComunicacaoNFe
            };

            // Sorting by Tipo then Codigo lists EmailComunicacao entries before EmailComunicacaoNFe, in insertion order
            // within each type. A customer without e-mails gets an empty list, not null.
            var session = base.Session.QueryOver(() => comunicacaoAlias)
                                    .Where(()=> comunicacaoAlias.Item.Codigo == codigoCliente)
                                    .WhereRestrictionOn(()=> comunicacaoAlias.Tipo)
                                    .IsInG(tipoEmail)
                                    .Select(Projections.Property(()=> comunicacaoAlias.Valor))
                                    .OrderBy(()=> comunicacaoAlias.Tipo).Asc
                                    .OrderBy(()=>comunicacaoAlias.Codigo).Asc
                                    .List<string>();

            return session;
        }

        /// <summary>
        /// Lista os itens da ficha de crediario
        /// </summary>
        /// <param name="tipoPessoa">Tipo de pessoa</param>
        public IList<FichaCrediario> ListarItensFichaCrediario(TipoPessoa tipoPessoa)
        {
            // These aliases are only read inside expression trees and are never dereferenced, so
            // leaving them null is fine.
            FichaCrediario fichaCrediario = null;
            DadoAdicional dadoAdicionalAlias = null;
            Categoria categoriaDadoAdicionalAlias = null;


            // Only Fisica maps to 45; every other TipoPessoa value, not just legal persons,
            // falls through to 46.
            var restricao = tipoPessoa == TipoPessoa.Fisica ? 45 : 46;


            // The result keeps additional data with Codigo above 100000 whose category is outside
            // the excluded pair and whose item is either 2121 or the person-type value, sorted by
            // Valor. AliasToBean fills FichaCrediario by alias name, so each WithAlias target must
            // stay a settable FichaCrediario property.
            var session = base.Session.QueryOver(() => dadoAdicionalAlias)
                           .JoinAlias(() => dadoAdicionalAlias.Tipo, () => categoriaDadoAdicionalAlias)
                           .Where(() => dadoAdicionalAlias.Codigo > 100000)
                           .WhereRestrictionOn(() => categoriaDadoAdicionalAlias.Codigo).Not.IsIn(new int[] { 1022, 25001 })
                           .WhereRestrictionOn(() => dadoAdicionalAlias.Item.Codigo).IsIn(new int[] { 2121, restricao })
                           .SelectList(s => s.Select(() => dadoAdicionalAlias.Codigo).WithAlias(() => fichaCrediario.CodigoDadoAdicional)
                                             .Select(() => dadoAdicionalAlias.Valor).WithAlias(() => fichaCrediario.Descricao)
                                             .Select(() => dadoAdicionalAlias.Tipo.Codigo).WithAlias(() => fichaCrediario.Tipo)
                                      ).OrderBy(() => dadoAdicionalAlias.Valor).Asc
                           .TransformUsing(NHibernate.Transform.Transformers.AliasToBean<FichaCrediario>())
                           .List<FichaCrediario>();

            return session;

        }



        #endregion IClienteRepository
    }
}
