using System;

namespace GalraRo.Entidades.Comum
{
    public class AnexoEmail
    {
        #region Propriedades
        /// <summary>
        /// Indica se o anexo será enviado ou não no email.
        /// </summary>
        public bool Anexado { get; set; }
        /// <summary>
        /// Bytes que representam o anexo.
        /// </summary>
        public Byte[] Arquivo { get; set; }
        /// <summary>
        /// Indica o nome do arquivo/anexo.
        /// </summary>
        public string NomeArquivo { get; set; }
        /// <summary>
        /// Indica se o anexo é o principal.
        /// </summary>
        public bool Principal { get; set; }
        /// <summary>
        /// Endereço para download do anexo.
        /// </summary>
        public string UrlDownload { get; set; }

        #endregion
    }
}
