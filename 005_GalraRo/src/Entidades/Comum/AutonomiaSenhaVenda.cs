/*
 * Persisted record for sale-password autonomy, keyed by a string Codigo, holding a credit-limit
 * increase percentage and a maximum credit-limit value.
 */
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
    public class AutonomiaSenhaVenda : DomainBaseRepository<AutonomiaSenhaVenda, IAutonomiaSenhaVendaRepository>
    {
        public virtual string Codigo { get; set; }
        public virtual double PercentualAcrescimoLimiteCredito { get; set; }
        public virtual double ValorMaximoLimiteCredito { get; set; }

    }
}
