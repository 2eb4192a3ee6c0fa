/*
 * Fetches one stored invoice XML by code and converts it into a contract. Only rows with operation
 * type 1 and XML type 1 or 2 qualify, and null is returned when none match.
 */
using System.Linq;
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Entidades.Fiscal.NotaFiscal;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Repositorios.Fiscal.NotaFiscal;
using NHibernate.Criterion;

namespace GalraRo.Fiscal.Repositorios
{
    public class NotaFiscalEletronicaXMLRepository : Spring.Data.NHibernate.RepositoryBase<NotaFiscalEletronicaXML>, INotaFiscalEletronicaXMLRepository
    {
        public NotaFiscalEletronicaXMLContract Obter(int codigo)
        {
            NotaFiscalEletronicaXML notaEletronicaXMLAlias = null;

            // Every matching row is loaded into memory before FirstOrDefault runs. There is no
            // OrderBy, so when both XML types exist for a code, the row picked depends on the
            // database's order.
            var notaEletronicaXML = Session.QueryOver<NotaFiscalEletronicaXML>(() => notaEletronicaXMLAlias)
                .Where(() => notaEletronicaXMLAlias.Codigo == codigo)
                .Where(() => notaEletronicaXMLAlias.TipoOperacao == 1)
                .Where(() => notaEletronicaXMLAlias.TipoXml == 1 || notaEletronicaXMLAlias.TipoXml == 2)
                .List<NotaFiscalEletronicaXML>().FirstOrDefault();

            // The first matching row is the one transformed.
            return notaEletronicaXML != null ? notaEletronicaXML.Transform<NotaFiscalEletronicaXMLContract>() : null;
        }
    }
}
