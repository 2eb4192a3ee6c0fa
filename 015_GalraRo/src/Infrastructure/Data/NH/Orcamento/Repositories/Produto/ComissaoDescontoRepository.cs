using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Produto;
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data.NHibernate;
using System.Linq;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Produto
{
       /// <summary>
       /// Comissão desconto repositório.
       /// </summary>
       class ComissaoDescontoRepository : RepositoryBase<ComissaoDesconto>, IComissaoDescontoRepository
       {
              /// <summary>
              /// Buscar comissão desconto.
              /// </summary>
              /// <param name="descontoItem">Desconto item.</param>
              /// <returns>Comissão desconto.</returns>
              public ComissaoDesconto BuscarComissaoDesconto(double descontoItem)
              {
                     // Finds the band whose inclusive range contains the discount. Overlapping
                     // bands make SingleOrDefault throw; a value in no band gives null.
                     return this.Session.QueryOver<ComissaoDesconto>()
                         .Where(p => p.percdescontoinicial <= descontoItem && descontoItem <= p.percdescontofinal)
                         .SingleOrDefault();
              }

              /// <summary>
              /// Cliente trabalha com comissão desconto?
              /// </summary>
              /// <returns>Verdadeiro se trabalha com comissão desconto.</returns>
              public bool ClienteTrabalhaComComissaoDesconto()
              {
                     // True as soon as any commission band is registered.
                     return this.Session.QueryOver<ComissaoDesconto>().RowCount() > 0;
              }
       }
}
