/*
 * Logs one antecipação processing step. SaveOrUpdate fills defaults before saving and flushing
 * through the base class: an unset DataProcessamento gets the current time, and each of the four
 * Oid references that is null or below 7 becomes 7.
 */
using System;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    public class LogAntecipacao : Spring.Data.DomainBaseRepository<LogAntecipacao, GalraRo.Integracao.Repositorios.ILogAntecipacaoRepository>
    {
        public virtual int Id { get; set; }
        public virtual int? OidEmpresa { get; set; }
        public virtual int? OidFornecedor { get; set; }
        public virtual int? OidContaAPagar { get; set; }
        public virtual int? OidFornecedorAntecipacao { get; set; }
        public virtual decimal? DescontoAntecipacao { get; set; }
        public virtual byte? CapitalProprio { get; set; }
        public virtual DateTime DataProcessamento { get; set; }
        public virtual string Historico { get; set; }

        public override void SaveOrUpdate()
        {
            if (DataProcessamento == DateTime.MinValue)
                DataProcessamento = DateTime.Now;

            // For example, an OidEmpresa of null or 3 becomes 7 while 12 is kept.
            // DescontoAntecipacao and CapitalProprio are left as given.
            if (OidEmpresa == null || OidEmpresa < 7)
                OidEmpresa = 7;

            if (OidFornecedor == null || OidFornecedor < 7)
                OidFornecedor = 7;

            if (OidContaAPagar == null || OidContaAPagar < 7)
                OidContaAPagar = 7;

            if (OidFornecedorAntecipacao == null || OidFornecedorAntecipacao < 7)
                OidFornecedorAntecipacao = 7;

            base.SaveOrUpdate();
            base.Flush();
        }
    }
}
