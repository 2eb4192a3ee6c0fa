/*
 * Holds a fiscal message with a code, name, type and usage, and builds a display label from the
 * code and name on each read.
 */
using GalraRo.Repositorios.Fiscal;
using GalraRo.Repositorios;
using Newtonsoft.Json;
using GalraRo.Fiscal;
using GalraRo.Spring.Data;


namespace GalraRo.Entidades.Fiscal
{
    public class MensagemFiscal : DomainBaseNoRules<MensagemFiscal, IMensagemFiscalRepository>
    {
        #region - Propriedades -
        
        public virtual string Codigo { get; set; }

        public virtual string Nome { get; set; }

        public virtual string NomeFormatado
        {
            get
            {
                // With Codigo "12" and Nome "Isento" this returns "12 - Isento"; a null part
                // becomes empty text, so a null Codigo gives " - Isento".
                return Codigo + " - " + Nome;
            }
        }

        public virtual TipoMensagemFiscal Tipo { get; set; }
        
        public virtual UtilizacaoMensagemFiscal Utilizacao { get; set; }

        #endregion
    }
}
