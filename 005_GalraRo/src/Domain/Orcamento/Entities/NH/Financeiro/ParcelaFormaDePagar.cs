/*
 * Persisted entity with a TipoDeParcela, four integer reference ids and nullable float day,
 * percentage and order values. SaveOrUpdate gives a new row its Oid from ControlaOID, then calls
 * the base save and Flush.
 */
using GalraRo.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro;

namespace GalraRo.Domain.Orcamento.Entities.NH.Financeiro
{
    public class ParcelaFormaDePagar : DomainBaseRepository<ParcelaFormaDePagar, IParcelaFormaDePagarRepository>
    {
        public virtual int Oid { get; protected set; }

        public virtual TipoDeParcela Tipo { get; set; }

        public virtual int OidDataBase { get; set; }

        public virtual int OidDeslocamento { get; set; }

        public virtual int OidTipoDeDias { get; set; }

        public virtual int OidFormaDePagar { get; set; }

        public virtual float? Dias { get; set; }

        public virtual float? Percentual { get; set; }

        public virtual float? Ordem { get; set; }

        public override void SaveOrUpdate()
        {
            // Oid zero means the row has never been saved. The new id is requested under the
            // runtime type name. Because the setter is protected, outside code can only get an Oid
            // set through this path.
            if (Oid == 0)
                Oid = ControlaOID.Repository.ObterNovoOID(GetType().Name);

            base.SaveOrUpdate();
            base.Flush();
        }
    }
}
