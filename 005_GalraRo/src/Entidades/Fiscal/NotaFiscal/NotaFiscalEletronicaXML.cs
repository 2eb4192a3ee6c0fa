/*
 * Persists the XML content of an electronic invoice, identified by its SEFAZ key, together with
 * the file name, date and numeric type fields.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Repositorios.Fiscal.NotaFiscal;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Fiscal.NotaFiscal
{
    /// <summary>
    /// Classe que armazena o XML da NFe.
    /// </summary>
    public class NotaFiscalEletronicaXML : DomainBaseRepository<NotaFiscalEletronicaXML, INotaFiscalEletronicaXMLRepository>
    {
        public virtual int Codigo { get; set; }
        public virtual int? TipoOperacao { get; set; }
        public virtual string ChaveSefaz { get; set; }
        public virtual System.DateTime? Data { get; set; }
        public virtual string NomeArquivo { get; set; }
        /// <summary>
        /// Stores the whole XML document as one string.
        /// </summary>
        public virtual string ConteudoXML { get; set; }
        public virtual int? TipoXml { get; set; }
    }
}
