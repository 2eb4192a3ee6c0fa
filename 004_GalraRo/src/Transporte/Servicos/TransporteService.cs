/*
 * Lists ConhecimentoTransporte records for a numeroOrcamento and maps them to contracts, inside a
 * read-only Spring transaction at ReadUncommitted isolation.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Transporte;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Contrato = GalraRo.Transporte.Contratos;

namespace GalraRo.Transporte.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class TransporteService : ITransporteService
    {
        [global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<Contrato.ConhecimentoTransporte.ConhecimentoTransporteContract> ListarConhecimentoTransportePorOrcamento(int numeroOrcamento)
        {
            IList<ConhecimentoTransporte> conhecimentosTransportes = DomainBaseNoRules<ConhecimentoTransporte, ITransporteRepository>.Repository.ListarConhecimentoTransportePorOrcamento(numeroOrcamento);

            // A null or empty result throws RegisterNotFoundException, which is not caught here.
            // Callers therefore get either a non-empty list or that exception, never an empty
            // list.
            if (conhecimentosTransportes == null || conhecimentosTransportes.Count == 0)
                throw new RegisterNotFoundException();

            // Each entity is mapped to ConhecimentoTransporteContract with TransformList.
            return conhecimentosTransportes.TransformList<Contrato.ConhecimentoTransporte.ConhecimentoTransporteContract>();
        }
    }
}
