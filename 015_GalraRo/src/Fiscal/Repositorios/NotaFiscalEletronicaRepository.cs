/*
 * Reads electronic invoices for GNRE processing and loads single invoices by key. Listar joins
 * each electronic invoice to its outgoing invoice so it can filter on branch and state, and then
 * converts the entities into contracts. Obter returns the entity itself and does no conversion.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using NHibernate.Criterion;
using System.Linq;
using NHibernate.SqlCommand;

namespace GalraRo.Fiscal.Repositorios
{
    public class NotaFiscalEletronicaRepository : Spring.Data.NHibernate.RepositoryBase<NotaFiscalEletronica>, INotaFiscalEletronicaRepository
    {
        public IList<NotaFiscalEletronicaContract> Listar(string[] filiais, string[] estadosNaoGeramGNRE)
        {
            NotaFiscalEletronica notaEletronicaAlias = null;
            NotaFiscalSaida notaFiscalSaidaAlias = null;

            // The JoinAlias inner join drops electronic invoices that have no NotaFiscalSaida. The
            // branch codes must match the list, while the state must be absent from
            // estadosNaoGeramGNRE. Only rows with model "55" and EmitirGnre equal to 1 are kept.
            var notaFiscalEletronicaList = Session.QueryOver<NotaFiscalEletronica>(() => notaEletronicaAlias)
                .JoinAlias(() => notaEletronicaAlias.NotaFiscalSaida, () => notaFiscalSaidaAlias)
                .WhereRestrictionOn(() => notaFiscalSaidaAlias.Filial.Codigo).IsInG(filiais)
                .WhereRestrictionOn(() => notaFiscalSaidaAlias.UnidadeFederativa).Not.IsInG(estadosNaoGeramGNRE)
                .Where(() => notaEletronicaAlias.Modelo == "55")
                .Where(() => notaEletronicaAlias.EmitirGnre == 1)
                .List<NotaFiscalEletronica>();

            return notaFiscalEletronicaList != null ? notaFiscalEletronicaList.TransformList<NotaFiscalEletronicaContract>() : null;
        }

        public NotaFiscalEletronica Obter(int codigoNotaFiscal)
        {
            NotaFiscalEletronica notaEletronicaAlias = null;

            // Take(1) caps the result at one row; when no invoice has this code the method returns
            // null.
            var notaFiscalEletronica = Session.QueryOver<NotaFiscalEletronica>(() => notaEletronicaAlias)
                .Where(() => notaEletronicaAlias.Codigo == codigoNotaFiscal)
                .Take(1).SingleOrDefault();

            return notaFiscalEletronica;
        }
    }
}
