using GalraRo.Comum.Contratos;
using System;
using System.Runtime.Serialization;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// FiltrosListarClassesContract
    /// </summary>
    [DataContract]
    public class FiltrosListarClassesContract : PesquisaPadraoWMSContract 
    {
        #region Properties

        /// <summary>
        /// Código Referência da Classe
        /// </summary>
        [DataMember]
        public string Codigo { get; set; }

        /// <summary>
        /// Descrição da Classe
        /// </summary>
        [DataMember]
        public string Descricao { get; set; }

        /// <summary>
        /// Analítico
        /// </summary>
        [DataMember]
        public Boolean? Analitico { get; set; }

        /// <summary>
        /// Data que configura a ultima atualização
        /// </summary>
        [DataMember]
        public DateTime? AtualizadoAPartirDe { get; set; }

        #endregion
    }
}
