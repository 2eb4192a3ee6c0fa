/*
 * Domain error: observations for tinting-system products may be entered only on the base product.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ObservacaoInformadaItemTipoCoranteException : DomainLayerException
    {
        #region Constructor

        public ObservacaoInformadaItemTipoCoranteException()
            : base("A observação dos produtos do sistema tintométrico deve ser informada apenas na base.")
        {
        }

        #endregion
    }
}
