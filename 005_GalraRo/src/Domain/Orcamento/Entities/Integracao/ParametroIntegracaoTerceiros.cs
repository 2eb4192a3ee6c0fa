using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    /// <summary>
    /// Entidade de controle de cada paramtro por integrador
    /// </summary>
    public class ParametroIntegracaoTerceiros : DomainBaseRepository<ParametroIntegracaoTerceiros, IParametroIntegracaoTerceirosRepository>
    {
        #region Propriedades

        /// <summary>
        /// Código único para identificação
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// Código único para identificar quem está integrando com a API
        /// </summary>
        public virtual int OidIntegrador { get; set; }

        /// <summary>
        /// Nome para ser exibido 
        /// </summary>
        public virtual string Nome { get; set; }

        /// <summary>
        /// Nome para Refletion, maiusculo e sem espaço entre os caracteres
        /// </summary>
        public virtual string NomeInterno { get; set; }

        /// <summary>
        /// Tipo de dado do parâmetro a ser enviado/recebido na Integração
        /// [int, string]
        /// </summary>
        public virtual string Tipo { get; set; }

        /// <summary>
        /// Código de identificação da tabela que será utilizada para consulta
        /// </summary>
        public virtual int OidListaDeObjetos { get; set; }

        /// <summary>
        /// Valor de MU que será utilizado na integração
        /// </summary>
        public virtual string InformacaoMU { get; set; }
        #endregion
    }
}
