/*
 * Maps NotaFiscalEletronicaXML onto NOTA_ELETRONICA_XML, storing the key, file name, date and XML
 * content in each row.
 */
using FluentNHibernate.Conventions.Helpers;
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Fiscal.NotaFiscal;

namespace GalraRo.Fiscal.Repositorios.Mapeamentos.NotaFiscal
{
    public class NotaFiscalEletronicaXMLMap : ClassMap<NotaFiscalEletronicaXML>
    {
        public NotaFiscalEletronicaXMLMap()
        {
            Table("NOTA_ELETRONICA_XML");
            // NHibernate never generates this key, so Codigo must be set before saving.
            Id(m => m.Codigo, "NUMORD").GeneratedBy.Assigned();

            Map(m => m.TipoOperacao, "TIPO_OPERACAO");
            Map(m => m.ChaveSefaz, "CHAVE_SEF");
            Map(m => m.Data, "DATA");
            Map(m => m.NomeArquivo, "NOME_ARQUIVO");
            Map(m => m.ConteudoXML, "ARQ_XML");
            Map(m => m.TipoXml, "TIPOXML");
        }
    }
}
