/*
 * Utilizacao records a Quantidade of an item used, with the unit, the used object and the item
 * given as raw int ids rather than references. Oid has a protected setter, so outside code can
 * only read it.
 */
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Classe responsável pela tabela de utilizacao
    /// </summary>
    public class Utilizacao : DomainBaseRepository<Utilizacao, IUtilizacaoRepository>
    {
        #region Construtores


        #endregion
        #region Propriedades

        public virtual int Oid { get; protected set; }

        public virtual int OidUnidade { get; set; }
        
        public virtual int OidUtilizado { get; set; } 

        public virtual int OidItem { get; set; }
        
        public virtual double Quantidade { get; set; }
        #endregion
        #region Métodos

        #endregion
		
	}
}
