/*
 * Defines Item access: a lookup by string code, name and code reads by oid, a timestamp update, an
 * identifier lookup and a database-name read. It also has a bool-returning adjustment keyed by a
 * source-document oid.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("ItemRepository")]
    public interface IItemRepository : IRepositoryBase<Item>
    {
        Item ObterPorCodigoItem(string codigoItem);
        string ObterNome(int oidItem);
        string ObterCodigo(int oidItem);
        void AtualizarAtualizadoEm(int oidAtualizar);
        string ObterPessoaJaCadastradaPeloIdentificador(string identificador);
        bool AjustarSituacaoPrevisaoContaPagar(int oidDocDeOrigem);
        string ObterBancoDeDados();
    }
}
