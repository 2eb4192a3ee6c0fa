/*
 * Persisted authorization linking a Pessoa to an Item, with integer approver and canceller fields;
 * the public constructor assigns the person and a fresh OID.
 */
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
    public class ItemAutorizado : DomainBaseRepository<ItemAutorizado, IItemAutorizadoRepository>
    {
        protected ItemAutorizado() { }
        
        /// <summary>
        /// Cria um item autorizado para a pessoa informada
        /// </summary>
        /// <param name="pessoa">Pessoa autorizada</param>
        public ItemAutorizado(Pessoa pessoa)
        {
            this.Pessoa = pessoa;
            // The OID is requested under this type's name, so each new instance gets its key at
            // construction.
            this.Codigo = (int)ControlaOID.Repository.ObterNovoOID(this.GetType().Name);      
        }

        public virtual int Codigo { get; set; }
        public virtual Pessoa Pessoa { get; set; }
        public virtual Item Item { get; set; }  
        public virtual int AprovadoPor { get; set; }
        public virtual int CanceladoPor { get; set; }        
    }
}
