/*
 * Reads average-term rows: one query checks whether any exist, the other picks the row whose value
 * range contains a sale value.
 */
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    using GalraRo.Entidades.Venda.Orcamento;

    public class VendaPrazoMedioRepository : RepositoryBase<VendaPrazoMedio>, IVendaPrazoMedioRepository
    {

        public bool ExisteVendaPrazoMedio()
        {
            VendaPrazoMedio vendaPrazoMedioAlias = null;
            return Session.QueryOver(() => vendaPrazoMedioAlias).RowCount() > 0;
        }

        public VendaPrazoMedio ObterVendaPrazoMedio(double valor)
        {
            VendaPrazoMedio vendaPrazoMedioAlias = null;
            // Both bounds are inclusive, e.g. 50 matches 0–50. When no range contains the value,
            // the result is null.
            return Session.QueryOver(() => vendaPrazoMedioAlias)
                          .Where(() => valor >= vendaPrazoMedioAlias.ValorVendaInicial)
                          .Where(() => valor <= vendaPrazoMedioAlias.ValorVendaFinal)
                          .SingleOrDefault();
        }
    }
}
