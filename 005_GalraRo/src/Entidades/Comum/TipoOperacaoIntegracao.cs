namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Classe responsável pela tabela de tpo_integracao
    /// </summary>
    public class TipoOperacaoIntegracao
    {
        #region Construtores


        #endregion
        #region Propriedades

        /// <summary>
        /// NomeInterno names an integration that operation types can be tied to through
        /// TipoOperacaoInterferencia.
        /// </summary>
        public virtual string NomeInterno { get; set; } 
		public virtual int Oid { get; set; } 

        #endregion
        #region Métodos

        #endregion
		
	}
}
