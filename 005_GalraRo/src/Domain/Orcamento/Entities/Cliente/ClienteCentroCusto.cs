/*
 * Persistent cost-centre record tied to a client through OidCliente, with Ramal and Solicitante as
 * plain text. Equals and GetHashCode use the pair of centre name and client id, not
 * IdClienteCentroCusto. Two unsaved copies with the same name and client therefore count as one in
 * sets and dictionaries.
 */
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Cliente
{
    public class ClienteCentroCusto : DomainBaseRepository<ClienteCentroCusto, IClienteCentroCustoRepository>
    {
        #region Propriedades

        public virtual string NomeCentroCusto { get; set; }
        public virtual int? OidCliente { get; set; }
        public virtual int IdClienteCentroCusto { get; set; }
        public virtual string Ramal { get; set; }
        public virtual string Solicitante { get; set; }

        /// <summary>
        /// Compares NomeCentroCusto with ordinal, case-sensitive string equality and OidCliente as
        /// a nullable int, so a null OidCliente matches only another null. A null argument, or an
        /// object that is not a ClienteCentroCusto, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var centroCusto = obj as ClienteCentroCusto;
            if (centroCusto == null) return false;

            if (this.NomeCentroCusto == centroCusto.NomeCentroCusto && this.OidCliente == centroCusto.OidCliente)
                return true;

            return false;
        }

        /// <summary>
        /// Hashes the same two fields Equals uses, so equal objects get equal hashes. A null name
        /// adds 0, and a null OidCliente also adds 0 through Nullable's hash. Each step multiplies
        /// the running value by 397 before the XOR, so the order of the fields matters.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = GetType().GetHashCode();
            hash = (hash * 397) ^ (NomeCentroCusto != null ? NomeCentroCusto.GetHashCode() : 0);
            hash = (hash * 397) ^ OidCliente.GetHashCode();

            return hash;
        }
        #endregion

        #region Métodos Síncronos
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
