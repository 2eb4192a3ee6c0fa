/*
 * Lists professionals through the InvokeContext2 API: it creates a session instance of
 * ProfissionalLista, then calls ObterListaDeProfissionais on it by name with the name filter,
 * returning the requested page.
 */
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Repositorios.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    public class ProfissionalRepositoryFenixWrapper : RepositoryBase, IProfissionalRepository
    {
        #region "Constantes"

        private const string ProfissionalClasse = "Profissional";
        private const string ProfissionalListaClasse = "ProfissionalLista";

        #endregion

        #region Métodos de IProfissionalRepository

        public PageMessage<Profissional> Listar(FiltrosListarProfissionaisContract filtros)
        {
            using (InvokeContext2 ctx = InvokeContext2.GetForCurrentUser())
            {
                // The instance must exist before the call below, since that call targets this
                // object.
                var obj = ctx.CreateSessionInstance(ProfissionalListaClasse, true, true, true)._(true, true);
                // The name is passed as the single argument array element; page size and number
                // come from filtros, and the method name is checked only at runtime.
                return ctx.CallInstanceMethodGetPageMessage<Profissional>(obj, "ObterListaDeProfissionais", new object[] { filtros.Nome }, null, filtros.TamanhoPagina, filtros.NumeroPagina, true, true, false, true, true)._(true, true);
            }
        }

        #endregion
    }
}
