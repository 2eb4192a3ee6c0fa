/*
 * Holds, for one user code and one grid column, two flags: whether the column is permitted and
 * whether it is selected, persisted through the repository-backed base type.
 */
using JetBrains.Annotations;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Seguranca
{
    public class UsuarioColunaGrid : DomainBaseRepository<UsuarioColunaGrid, IUsuarioColunaGridRepository>
    {
        protected UsuarioColunaGrid()
        {
        }

        /// <summary>
        /// Sets only the user and column, so Permitido and Selecionada stay false until assigned.
        /// </summary>
        public UsuarioColunaGrid(int codigoUsuario, ColunaGrid coluna)
        {
            CodigoUsuario = codigoUsuario;
            Coluna = coluna;
        }

        public virtual int CodigoUsuario { get; [UsedImplicitly] set; }

        public virtual ColunaGrid Coluna { get; [UsedImplicitly] set; }

        public virtual bool Permitido { get; set; }

        public virtual bool Selecionada { get; set; }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

}
