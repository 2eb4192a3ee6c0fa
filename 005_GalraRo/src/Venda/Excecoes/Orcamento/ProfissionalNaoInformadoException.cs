/*
 * Domain error raised with a fixed message asking for the internal or external professional.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ProfissionalNaoInformadoException : DomainLayerException
    {
        #region Constructor

        public ProfissionalNaoInformadoException()
            : base("Informe o profissional INTERNO/EXTERNO")
        {

        }

        #endregion
    }
}
