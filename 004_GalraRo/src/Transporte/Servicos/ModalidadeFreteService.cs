/*
 * Lists freight modalities from the repository and maps each entity to a ModalidadeFreteContract,
 * with no input and no validation.
 */
using GalraRo.Core;
using GalraRo.Entidades.Transporte;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Transporte.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ModalidadeFreteService : IModalidadeFreteService
    {
        public IList<ModalidadeFreteContract> ListarModalidadesFrete()
        {
            IList<ModalidadeFrete> modalidadesFrete = DomainBaseNoRules<ModalidadeFrete, IModalidadeFreteRepository>.Repository.ListarModalidadesFrete();
            // A null list from the repository is returned as null rather than as an empty list,
            // unlike TransporteService, which throws when nothing is found.
            return (modalidadesFrete != null) ? modalidadesFrete.TransformList<ModalidadeFreteContract>() : null;
        }
    }
}
