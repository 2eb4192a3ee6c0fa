/*
 * ControleExclusividade records that one row of a named table is held by an application session,
 * together with the logged-in user, the station name and the start time. The full constructor
 * fills all of these fields. Equality and hashing use only OidTabela and NomeTabela, so two
 * records for the same row match whatever session, user or station made them.
 */
using GalraRo.Spring.Data;
using GalraRo.Repositorios.Comum;
using GalraRo.Entidades.Seguranca;
using GalraRo.Entidades.Empresa;
using System;

namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Entidade ControleExclusividade.
    /// </summary>
    public class ControleExclusividade : DomainBaseRepository<ControleExclusividade, IControleExclusividadeRepository>
    {
        #region Construtores
        public ControleExclusividade() { }

        public ControleExclusividade(string oidTabela, string nomeTabela, int sessaoAplicativo, string nomeEstacao)
        {
            OidTabela = oidTabela;
            NomeTabela = nomeTabela;
            // Documento starts as a copy of oidTabela. The user comes from the repository's
            // logged-in user, not from a parameter.
            Documento = oidTabela;
            SessaoAplicativo = sessaoAplicativo;
            Usuario = GalraRo.Entidades.Seguranca.Usuario.Repository.ObterUsuarioLogado();
            NomeEstacao = nomeEstacao;
            DtInicio = DateTime.Now;
        }
        #endregion


        #region Propriedades
        public virtual string OidTabela { get; set; }

        public virtual string NomeTabela { get; set; }

        public virtual string Documento { get; set; }

        public virtual int SessaoAplicativo { get; set; }

        public virtual GalraRo.Entidades.Seguranca.Usuario Usuario { get; set; }

        public virtual string NomeEstacao { get; set; }

        public virtual DateTime DtInicio { get; set; }
        #endregion

        #region Métodos
        public override bool Equals(object obj)
        {
            var that = obj as ControleExclusividade;
            if (that == null) return false;
            if (ReferenceEquals(this, that)) return true;

            return this.OidTabela == that.OidTabela
                && this.NomeTabela == that.NomeTabela;
        }

        public override int GetHashCode()
        {
            int hash = this.GetType().GetHashCode();
            // OidTabela and NomeTabela must be non-null here, because string.GetHashCode on null
            // throws. The multiplication binds before the ^.
            hash = hash * 31 ^ this.OidTabela.GetHashCode();
            hash = hash * 31 ^ this.NomeTabela.GetHashCode();

            return hash;
        }
        #endregion
    }
}
