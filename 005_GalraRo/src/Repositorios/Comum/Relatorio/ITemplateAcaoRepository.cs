/*
 * Defines report template action access, adding a void update of the default action from a
 * TemplateAcao; its ObjectMap key differs from the interface name.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum.Relatorio;

namespace GalraRo.Repositorios.Comum.Relatorio
{
    [ObjectMap("TemplateAcaoRelatorioRepository")]
    public interface ITemplateAcaoRepository : IRepositoryBase<TemplateAcao>
    {
        void AtualizarPadraoAcao(TemplateAcao templateAcao);
    }
}
