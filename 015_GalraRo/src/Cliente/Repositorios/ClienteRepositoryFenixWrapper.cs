/*
 * Declares, as private constants of a client repository built on RepositoryBase and
 * IClienteRepository, fixed class-name strings that are visible to every part of this partial
 * class and compiled in wherever they are used.
 */
using GalraRo.Data;
using GalraRo.Entidades.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Utils;
using NHibernate;
using NHibernate.Criterion;
using Spring.Data.Common;
using Spring.Objects.Factory.Attributes;
using Spring.Transaction.Interceptor;
using GalraRo.Spring.Data;

namespace GalraRo.Cliente.Repositorios
{
    public partial class ClienteRepositoryFenixWrapper : RepositoryBase<Entidades.Cliente.Cliente>, IClienteRepository
    {
        /// <summary>
        /// Each value is fixed at compile time and can't be reassigned at run time.
        /// </summary>
        private const string ConsultarClientesClasse = "ctrClassPesquisarClientes";
        private const string ConsultarDocumentosClasse = "ctrClassConsultarContaAReceber";
        private const string ConsultarFichaCreditoClasse = "ctrClassConsultarFichaCredito";
        private const string ConsultarCreditosClasse = "ctrClassConsultarCreditosCliente";
        private const string ConsultarAcompanhar = "ctrClassConsultarAcompanhamento";
        /// <summary>
        /// These three are bare names, without the ctrClass prefix that the five above share.
        /// </summary>
        private const string SegmentoClasse = "Segmento";
        private const string ClienteClasse = "Cliente";
        private const string RepresentanteClasse = "Representante";
    }
}
