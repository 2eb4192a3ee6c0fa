using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class ElmahErrorMap : ClassMap<ElmahError>
    {
        public ElmahErrorMap()
        {
            // Maps the ELMAH error table using its own column names. The read-write cache keeps
            // loaded errors across sessions.
            Table("ELMAH_Error");

            LazyLoad();
            Cache.ReadWrite();
            DynamicUpdate();

            // Sequence is the key. ErrorId is stored only as an ordinary column.
            Id(m => m.Sequencia, "Sequence");
            Map(m => m.Id, "ErrorId");
            Map(m => m.Aplicacao, "Application");
            Map(m => m.Servidor, "Host");
            Map(m => m.Tipo, "Type");
            Map(m => m.Origem, "Source");
            Map(m => m.Mensagem, "Message");
            // User is a reserved word, so the column name is quoted; backticks let NHibernate quote it per dialect.
            Map(m => m.Usuario, "`User`");
            Map(m => m.Status, "StatusCode");
            Map(m => m.ValorDataHora, "TimeUtc");
            Map(m => m.Xml, "AllXml");
        }
    }
}
