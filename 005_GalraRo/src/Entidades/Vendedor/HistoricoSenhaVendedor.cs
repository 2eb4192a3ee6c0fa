/*
 * Records one password change of a seller, with its date and the stored password text;
 * Vendedor.AdicionarHistorico creates these entries and adds them to the seller's history list.
 */
using System;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Vendedor
{
    public class HistoricoSenhaVendedor : DomainBaseRepository<HistoricoSenhaVendedor, IHistoricoSenhaVendedorRepository>
    {
        private Vendedor _vendedor;

        protected HistoricoSenhaVendedor() { }

        public HistoricoSenhaVendedor(Vendedor vendedor)
        {
            Vendedor = vendedor;
        }

        public virtual DateTime DataTroca { get; set; }
        public virtual int Id { get; set; }
        public virtual string SenhaVendedor { get; set; }
        public virtual Vendedor Vendedor { get; set; }
    }
}
