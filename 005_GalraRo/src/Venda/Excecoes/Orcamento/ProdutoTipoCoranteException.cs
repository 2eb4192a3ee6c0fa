/*
 * Domain error: colorant-type products cannot be marked or unmarked for cancellation; the base
 * product must be used instead.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ProdutoTipoCoranteException : DomainLayerException
    {
        #region Constructor

        public ProdutoTipoCoranteException()
            : base("Não é permitido marcar ou desmarcar para cancelamento um produto do tipo corante. Faça essa operação no produto do tipo base.")
        {
        }

        #endregion
    }
}
