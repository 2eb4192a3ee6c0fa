/*
 * Persisted permission tying a SenhaLiberacao to a Categoria with a string Valor, keyed by Id.
 */
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
    public class PermissaoSenhaVenda : DomainBaseRepository<PermissaoSenhaVenda, IPermissaoSenhaVendaRepository>
    {
        public virtual int Id { get; set; }
        public virtual SenhaLiberacao SenhaLiberacao { get; set; }
        public virtual Categoria Categoria { get; set; }
        public virtual string Valor { get; set; }

    }
}
