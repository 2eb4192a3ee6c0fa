/*
 * Address classification exposing only a name, tagged through Map with the path Categoria.Nome.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public partial class ClassificacaoEnderecoIntegracaoContract
    {
        [Map("Categoria.Nome")]
        public string Nome { get; set; }
    }
}
