/*
 * Transport document repository that finds documents through the orders referenced by their items.
 */
using System.Collections.Generic;             
using GalraRo.Entidades.Transporte;     
using GalraRo.Repositorios.Transporte;  
using GalraRo.Spring.Data.NHibernate;   
using NHibernate;
using System.Linq;
using System.Linq.Expressions;
using NHibernate.Transform;

namespace GalraRo.Transporte.Repositorios
{
    public class TransporteRepository : RepositoryBase<ConhecimentoTransporte>, ITransporteRepository
    {
        public IList<ConhecimentoTransporte> ListarConhecimentoTransportePorOrcamento(int numeroOrcamento)
        {
            ConhecimentoTransporte conhecimentoTransporteAlias = null;
            ItemConhecimentoTransporte itemConhecimentoTransporteAlias = null;

            return Session.QueryOver(() => conhecimentoTransporteAlias)
            .Left.JoinAlias(() => conhecimentoTransporteAlias.ItemConhecimentoTransporte, () => itemConhecimentoTransporteAlias)
                .Where(() => itemConhecimentoTransporteAlias.Pedido.Numero == numeroOrcamento)
            .TransformUsing(new DistinctRootEntityResultTransformer())
            .List();
        }
    }
}
