/*
 * Persisted reason record with a string Codigo and a Nome.
 */
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
    public class Motivo : DomainBaseRepository<Motivo, IMotivoRepository>
    {
        public virtual string Codigo { get; set; }
        public virtual string Nome { get; set; }
    }
}
