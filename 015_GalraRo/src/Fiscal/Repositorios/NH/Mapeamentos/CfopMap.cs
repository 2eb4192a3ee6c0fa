/*
 * Maps Cfop onto CADACFOCAD, with CFO as the key and DESCCFO holding the description.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Fiscal;

namespace GalraRo.Fiscal.Repositorios.NH.Mapeamentos
{
    public class CfopMap : ClassMap<Cfop>
    {
        public CfopMap()
        {
            Table("CADACFOCAD");

            Id(m => m.Codigo, "CFO");

            Map(m => m.Descricao, "DESCCFO");
        }
    }
}
