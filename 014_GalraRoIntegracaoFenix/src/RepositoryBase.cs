/*
 * An empty base class with only a public parameterless constructor and no state.
 */
namespace GalraRo.Integracao.Fenix
{
    public class RepositoryBase
    {
        public RepositoryBase()
        {
        }
    }
}
