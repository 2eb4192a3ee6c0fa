/*
 * Returns document types for a given type id by passing the call straight to the TipoDeDocumento
 * repository, which already yields contracts, so no mapping or error handling happens here.
 */
using GalraRo.Core.Logging;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Servicos;
using System.ServiceModel;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;

namespace GalraRo.Application.Orcamento.Services.Financeiro
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class TipoDeDocumentoService : ITipoDeDocumentoService
    {
        #region ITipoDeDocumentoService Members
        /// <summary>
        /// somenteUtilizadoNaVenda defaults to true; because it is nullable, a caller can still
        /// pass null, and the repository receives it unchanged.
        /// </summary>
        public IList<TipoDocumentoContract> Obter(int oidTipo, bool? somenteUtilizadoNaVenda = true)
        {
            return TipoDeDocumento.Repository.Obter(oidTipo, somenteUtilizadoNaVenda);
        }
        #endregion
    }
}
