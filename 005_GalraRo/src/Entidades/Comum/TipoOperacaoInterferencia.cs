/*
 * TipoOperacaoInterferencia holds one Valor for a pair of operation type and integration. The pair
 * is stored both as referenced objects and as the raw ids OidTpo and OidTpoIntegracao. Nothing
 * here links the ids to the references, so each must be set separately.
 */
using GalraRo.Core;
using GalraRo.Entidades.Produto;
using GalraRo.Core.Exceptions;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Classe responsável pela tabela de tpo_interferencia
    /// </summary>
    public class TipoOperacaoInterferencia
    {
        #region Construtores


        #endregion
        #region Propriedades

        public virtual TipoOperacaoIntegracao Integracao { get; set; }
        public virtual int Oid { get; set; }
        public virtual TipoOperacao TipoOperacao { get; set; }
        public virtual string Valor { get; set; }
        public virtual int OidTpo { get; set; }
        public virtual int OidTpoIntegracao { get; set; }
        #endregion
        #region Métodos

        #endregion
		
	}
}
