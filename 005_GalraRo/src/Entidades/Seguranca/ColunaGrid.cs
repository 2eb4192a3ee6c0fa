/*
 * Column of a Grid; Grid.AtualizarColunas creates these and matches them by Nome, not by Codigo.
 */
namespace GalraRo.Entidades.Seguranca
{
    public class ColunaGrid
    {
        protected ColunaGrid()
        {
        }

        public ColunaGrid(Grid grid, string nome)
        {
            Grid = grid;
            Nome = nome;
        }

        public virtual int Codigo { get; set; }

        public virtual Grid Grid { get; set; }

        public virtual string Nome { get; set; }
    }
}
