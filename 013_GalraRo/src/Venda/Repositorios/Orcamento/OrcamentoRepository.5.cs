#region Namespaces

using GalraRo.Domain.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;

#endregion

namespace GalraRo.Venda.Repositorios.Orcamento
{
    /// <summary>
    /// Classe...: OrcamentoRepository.cs
    /// Objetivo.: Classe de Controle para as operaÁıes relacionadas ‡ implementaÁ„o de IOrcamentoRepository.
    /// </summary>
    public partial class OrcamentoRepository : RepositoryBase, IOrcamentoRepository
    {
    }
}
