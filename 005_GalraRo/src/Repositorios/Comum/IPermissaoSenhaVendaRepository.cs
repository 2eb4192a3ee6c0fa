/*
 * Defines sales-password permission access: a bool check of a password against a list of internal
 * names, and a Categoria list for given permission names.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("PermissaoSenhaVendaRepository")]
    public interface IPermissaoSenhaVendaRepository : IRepositoryBase<PermissaoSenhaVenda>
    {
        bool VerificarPermissao(string senha, List<string> nomeInterno);
        IList<Categoria> Listar(List<string> permissoes);
    }
}
