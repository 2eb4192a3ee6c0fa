/*
 * Lists professionals, filtered by name and paged, by creating a Fenix context on the
 * ProfissionalLista class and calling ObterListaDeProfissionais dynamically on it.
 */
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Repositorios.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    public class ProfissionalRepository : RepositoryBase, IProfissionalRepository
    {
        #region "Constantes"

        private const string ProfissionalClasse = "Profissional";
        private const string ProfissionalListaClasse = "ProfissionalLista";

        #endregion

        #region Métodos de IProfissionalRepository

        public PageMessage<Profissional> Listar(FiltrosListarProfissionaisContract filtros)
        {
            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(), ProfissionalListaClasse, false))
            {
                // The name filter is the only argument; the method is resolved at runtime, and the
                // context is disposed after the page is built.
                return ctx.List<Profissional>((o, c) => ((dynamic)o).ObterListaDeProfissionais(filtros.Nome), filtros.TamanhoPagina, filtros.NumeroPagina);                 
            }
        }
        #endregion
    }
}
