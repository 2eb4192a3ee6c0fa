/*
 * Maps Atendimento to the HISTATECAD table with Fluent NHibernate. ID is the key, and scalar
 * columns hold the contact, dates, read flag, phone and text. Five many-to-one references are
 * loaded lazily, each by its own select.
 */
using GalraRo.Entidades.Cliente.Atendimento;
using FluentNHibernate.Mapping;

namespace GalraRo.Cliente.Repositorios.Mapeamentos.Atendimento
{
    public class AtendimentoMap : ClassMap<Entidades.Cliente.Atendimento.Atendimento>
    {
        public AtendimentoMap()
        {
            Table("HISTATECAD");

            Id(m => m.Codigo, "ID");
            Map(m => m.Contato, "CONTATO");
            Map(m => m.Data, "DTATIV");
            Map(m => m.DataProximoContato, "DTCONTATO");
            Map(m => m.Lido, "LIDO");
            Map(m => m.Telefone, "TELEFONE");
            Map(m => m.Texto, "TEXTO");

            // NotFound.Ignore on CODATIV and MOTIVO makes a code with no matching row load as
            // null. Cliente, Pedido and Vendedor lack it, so a dangling code in those columns
            // raises an error when NHibernate loads the reference.
            References(m => m.Atividade, "CODATIV").NotFound.Ignore().LazyLoad().Fetch.Select();
            References(m => m.Cliente, "CODCLIE").LazyLoad().Fetch.Select();
            References(m => m.Motivo, "MOTIVO").NotFound.Ignore().LazyLoad().Fetch.Select();
            References(m => m.Pedido, "NUMPED").LazyLoad().Fetch.Select();
            References(m => m.Vendedor, "CODVEND").LazyLoad().Fetch.Select();
        }
    }
}
