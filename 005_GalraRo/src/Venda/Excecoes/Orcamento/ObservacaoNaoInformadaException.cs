/*
 * Domain error: an observation is missing for one or more marked products; the message starts with
 * a space.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ObservacaoNaoInformadaException : DomainLayerException
    {
        #region Constructor

        public ObservacaoNaoInformadaException()
            : base(" A observação não foi informada para algum(ns) produto(s) marcado(s)." )
        {
        }

        #endregion
    }
}
