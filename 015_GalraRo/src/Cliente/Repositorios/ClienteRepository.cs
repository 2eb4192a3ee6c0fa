/*
 * Adds private string constants to ClienteRepository, a RepositoryBase over the Cliente entity
 * that also implements IClienteRepository.
 */
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Cliente.Repositorios
{
    public partial class ClienteRepository : RepositoryBase<GalraRo.Entidades.Cliente.Cliente>, GalraRo.Repositorios.Cliente.IClienteRepository
    {
        /// <summary>
        /// These four values share the ctrClass prefix; as private consts they are fixed at compile
        /// time.
        /// </summary>
        const string ConsultarClientesClasse = "ctrClassPesquisarClientes";
        const string ConsultarDocumentosClasse = "ctrClassConsultarContaAReceber";
        const string ConsultarFichaCreditoClasse = "ctrClassConsultarFichaCredito";
        const string ConsultarCreditosClasse = "ctrClassConsultarCreditosCliente";

        /// <summary>
        /// These three names carry no ctrClass prefix.
        /// </summary>
        const string SegmentoClasse = "Segmento";
        const string ClienteClasse = "Cliente";
        const string RepresentanteClasse = "Representante";
    }
}
