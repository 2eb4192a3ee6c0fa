/*
 * Grid entity that holds a named column list and each user's column choices. AtualizarColunas adds
 * new columns by name, and AtualizarColunasUsuario stores a user's selections.
 * ListarColunasUsuario returns every column, each flagged as permitted and as selected. When the
 * user has a superior, permission comes from ObterColunasHierarquiaUsuario, which walks up the
 * chain of superiors and drops columns that an ancestor with saved selections did not select.
 */
using GalraRo.Repositorios.Seguranca;
using GalraRo.Seguranca.Contratos;
using GalraRo.Spring.Data;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Entidades.Seguranca
{
    public class Grid : DomainBaseRepository<Grid, IGridRepository>
    {
        protected Grid()
        {
        }

        public Grid(string modulo, string nome)
        {
            Modulo = modulo;
            Nome = nome;
        }

        public virtual int Codigo { get; set; }

        public virtual IList<ColunaGrid> Colunas { get; set; }

        public virtual IList<UsuarioGrid> UsuarioGrids { get; set; }

        public virtual string Modulo { get; set; }

        public virtual string Nome { get; set; }


        /// <summary>
        /// Only adds columns whose Nome is absent. Existing columns, and columns missing from the
        /// input, are left untouched, and then the grid is saved.
        /// </summary>
        public virtual void AtualizarColunas(IList<ColunaGridContract> colunas)
        {
            if (colunas == null || !colunas.Any()) return;
            Colunas = Colunas ?? new List<ColunaGrid>();
            foreach (var colunaContract in colunas)
            {
                var coluna = Colunas.FirstOrDefault(c => c.Nome == colunaContract.Nome);
                if (coluna != null)
                {
                    continue;
                }

                coluna = new ColunaGrid(this, colunaContract.Nome);
                Colunas.Add(coluna);
            }

            SaveOrUpdate();
        }

        /// <summary>
        /// Writes only when a UsuarioGrid already exists for idGrid and the user; this instance's
        /// own fields are not used.
        /// </summary>
        public virtual void GravarTamanhoFonte(int oidUsuario, byte tamanho, int idGrid)
        {
            var usuarioGrid = UsuarioGrid.Repository.Obter(idGrid, oidUsuario);

            if (usuarioGrid != null)
            {
                usuarioGrid.TamanhoFonte = tamanho;
                UsuarioGrid.Repository.SaveOrUpdate(usuarioGrid);
                UsuarioGrid.Repository.Flush();
            }
        }

        public virtual void AtualizarColunasUsuario(int codigoUsuario, IList<ColunaGridContract> colunas)
        {
            if (colunas == null || !colunas.Any()) return;

            foreach (var colunaContract in colunas)
            {
                // Names not found in Colunas are skipped. Colunas must be non-null here, unlike in
                // AtualizarColunas.
                var coluna = Colunas.FirstOrDefault(c => c.Nome == colunaContract.Nome);
                if (coluna == null)
                {
                    continue;
                }

                var colunaUsuario = UsuarioColunaGrid.Repository.ObterColuna(codigoUsuario, coluna.Codigo) ??
                                    new UsuarioColunaGrid(codigoUsuario, coluna);

                colunaUsuario.Selecionada = colunaContract.Selecionada;

                colunaUsuario.SaveOrUpdate();
            }
        }

        public virtual IList<UsuarioColunaGrid> ListarColunasUsuario(int codigoUsuario, out byte tamanhoFonte)
        {
            // Defaults to 13, and any stored size below 5 also becomes 13. For example, a stored 3
            // gives 13 and a stored 10 gives 10.
            tamanhoFonte = 13;

            var usuario = Usuario.Repository.Get(codigoUsuario);

            if (usuario == null) return null;

            // A user without a superior is permitted every grid column; otherwise only the columns
            // left after filtering through the superiors are permitted.
            var colunas = usuario.PossuiUsuarioSuperior
                ? ObterColunasHierarquiaUsuario(usuario.UsuarioSuperior.Codigo)
                : Colunas;

            if (colunas == null || !colunas.Any()) return null;

            var colunasUsuario = UsuarioColunaGrid.Repository.ListarColunas(codigoUsuario, Codigo);

            if (UsuarioGrids != null && UsuarioGrids.Count > 0)
            {
                var usuarioGrid = UsuarioGrids.Where(x => x.Usuario.Codigo == codigoUsuario).FirstOrDefault();
                if (usuarioGrid != null)
                    tamanhoFonte = usuarioGrid.TamanhoFonte;
            }

            if (tamanhoFonte < 5) tamanhoFonte = 13;

            // Every grid column is returned, not just the permitted ones. Permitido marks
            // membership in colunas, and Selecionada comes from the user's saved row, or false
            // when there is none. These objects are built for output and are not saved.
            return Colunas
                .Select(c =>
                {
                    var colunaUsuario = new UsuarioColunaGrid(codigoUsuario, c)
                    {
                        Permitido = colunas.Any(col => col.Codigo == c.Codigo),
                        Selecionada = colunasUsuario.FirstOrDefault(col => col.Coluna.Codigo == c.Codigo)?.Selecionada ?? false
                    };

                    return colunaUsuario;
                }).ToList();
        }

        /// <summary>
        /// Copies Colunas on the first call and passes the list down through the recursion. A user
        /// with no saved selections filters nothing. Recursion stops at a missing user or at a user
        /// without a superior.
        /// </summary>
        public virtual List<ColunaGrid> ObterColunasHierarquiaUsuario(int codigoUsuario, List<ColunaGrid> colunas = null)
        {
            if (colunas == null)
            {
                colunas = new List<ColunaGrid>();
                colunas.AddRange(Colunas);
            }

            var usuario = Usuario.Repository.Get(codigoUsuario);

            if (usuario == null) return colunas;

            var colunasUsuario = UsuarioColunaGrid.Repository.ListarColunas(codigoUsuario, Codigo);

            if (colunasUsuario == null || !colunasUsuario.Any())
            {
                if (usuario.PossuiUsuarioSuperior)
                    colunas = ObterColunasHierarquiaUsuario(usuario.UsuarioSuperior.Codigo, colunas);

                return colunas;
            }

            // Runs backwards so that Remove does not shift indexes still to be visited. Example:
            // with columns A, B and C, and saved rows of A selected and B unselected, only A
            // remains.
            for (var i = (colunas.Count - 1); i >= 0; i--)
            {
                var coluna = colunas[i];

                if ((colunasUsuario == null ||
                     colunasUsuario.All(c => c.Coluna.Codigo != coluna.Codigo))
                    ||
                    !(colunasUsuario.FirstOrDefault(c => c.Coluna.Codigo == coluna.Codigo)?.Selecionada ?? false))
                    colunas.Remove(coluna);
            }

            if (usuario.PossuiUsuarioSuperior)
                colunas = ObterColunasHierarquiaUsuario(usuario.UsuarioSuperior.Codigo, colunas);
            return colunas;
        }
    }
}
