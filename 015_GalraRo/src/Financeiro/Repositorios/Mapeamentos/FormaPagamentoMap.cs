/*
 * Maps FormaPagamento onto FORMADEPAGAR_R, reading the OID key and NOME.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;

namespace GalraRo.Financeiro.Repositorios.Mapeamentos
{
    public class FormaPagamentoMap : ClassMap<FormaPagamento>
    {
        public FormaPagamentoMap()
        {
            Table("FORMADEPAGAR_R");

            Id(m => m.Codigo, "OID");
            Map(m => m.Nome, "NOME");
        }
    }
}
