/*
 * Reads a salesperson's password-change history through NHibernate: it finds the latest change by
 * date and checks whether a password already appears in that history.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Vendedor;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Core.Security.Cryptography;
using NHibernate.Criterion;
using System.Linq;

namespace GalraRo.Vendedor.Repositorios
{
    public class HistoricoSenhaVendedorRepository : RepositoryBase<HistoricoSenhaVendedor>, IHistoricoSenhaVendedorRepository
    {
        public HistoricoSenhaVendedor ObterUltimaAlteracao(string codigoVendedor)
        {
            // Sorting by change date descending and keeping one row returns the newest change, or
            // null when there is none.
            return Session.QueryOver<HistoricoSenhaVendedor>()
                .Where(q => q.Vendedor.Codigo == codigoVendedor)
                .OrderBy(q => q.DataTroca).Desc
                .Take(1).SingleOrDefault();
        }

        public bool SenhaJaUtilizada(string codigoVendedor, string senha)
        {
            // The history is searched only when this parameter check is false. When it is true,
            // reuse is allowed and the method answers false without querying.
            if (Parametro.Igual("PERMITE_INFORMAR_SENHA_UTILIZADA_TROCA_SENHA_VENDEDOR", "S", false) == false)
            {
                int qtdeRegistros = Session.QueryOver<HistoricoSenhaVendedor>()
                .Where(q => q.Vendedor.Codigo == codigoVendedor)
                .Where(q => q.SenhaVendedor == MUCryptor.Crypt(senha, 11))
                .Select(Projections.RowCount()).SingleOrDefault<int>();

                return qtdeRegistros > 0;
            }
            else
                return false;
        }
    }
}
