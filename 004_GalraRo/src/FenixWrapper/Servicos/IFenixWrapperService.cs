using System.ServiceModel;

namespace GalraRo.FenixWrapper.Servicos
{
    using GalraRo.Core;

    /// <summary>
    /// Contrato para os serviços de FecharSessao.
    /// </summary>
    [ServiceContract]
    [ObjectMap("FenixWrapperService")]
    public interface IFenixWrapperService
    {
        /// <summary>
        /// Fecha todas as sessões que estão expiradas e ainda continuam marcadas 
        /// como sendo ativas.
        /// </summary>
        void FinalizarFenixWrappersSessoesExpiradas();
    }
}
