/*
 * Persisted row with lowercase-named fields: an order number, an item, a release type, a codsen
 * string and an atualizadoem time. It has no behaviour, and nothing here assigns oid.
 */
using System;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Venda.Orcamento
{
    public class ControleLiberacao : DomainBaseRepository<ControleLiberacao, IControleLiberacaoRepository>
    {
        public virtual int oid { get; set; }
        public virtual int rNumPed { get; set; }
        public virtual int rItem { get; set; }
        public virtual int rTipoLiberacao { get; set; }
        public virtual string codsen { get; set; }
        public virtual DateTime atualizadoem { get; set; }
    }
}
