using System;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Seguranca
{
    /// <summary>
    /// Records whether one user, known by a numeric code, may perform one action on one
    /// functionality.
    /// </summary>
    public class UsuarioFuncionalidadeAcao : DomainBaseRepository<UsuarioFuncionalidadeAcao, IUsuarioFuncionalidadeAcaoRepository>
	{ 
        /// <summary>
        /// Leaves every property at its default, and only this class or a subclass can call it.
        /// </summary>
        protected UsuarioFuncionalidadeAcao()
        {
                
        }

        public UsuarioFuncionalidadeAcao(int codigoUsuario, Funcionalidade funcionalidade, Acao acao)
        {
            CodigoUsuario = codigoUsuario;
            Funcionalidade = funcionalidade;
            Acao = acao;
        }

        public virtual Acao Acao { get; set; }
        public virtual int CodigoUsuario { get; set; }
        public virtual Funcionalidade Funcionalidade { get; set; }
        /// <summary>
        /// The public constructor never sets Permitido, so a new instance starts with it null.
        /// </summary>
        public virtual bool? Permitido { get; set; }

        /// <summary>
        /// Equals and GetHashCode only defer to the base class, so equality does not compare the
        /// user, functionality and action.
        /// </summary>
        public override bool Equals(Object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
