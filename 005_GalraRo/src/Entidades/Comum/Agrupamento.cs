/*
 * Grouping entry that ties an item to a group number and a role number with a numeric value,
 * stored through its repository.
 */
using Newtonsoft.Json;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Data;

namespace GalraRo.Entidades.Comum
{
    public class Agrupamento : DomainBaseRepository<Agrupamento, IAgrupamentoRepository>
    {
        #region Propriedades
        public virtual int Codigo { get; set; }
        public virtual int Grupo { get; set; }
        public virtual Item Item { get; set; }
        public virtual int Papel { get; set; }
        public virtual double Valor { get; set; }

        #endregion
    }
}
