using GalraRo.Core;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Seguranca;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Empresa
{
    /// <summary>
    /// The name in ObjectMap is the key used to resolve this contract at runtime, so renaming it
    /// breaks every lookup that uses the old name.
    /// </summary>
    [ObjectMap("FilialRepository")]
    public interface IFilialRepository
    {
        /// <summary>
        /// ListarFiliais lists branches with no access filter of its own. Use
        /// ListarFiliaisAutorizadas when the list must be limited by the user's permissions.
        /// </summary>
        IList<Filial> ListarFiliais();
        /// <summary>
        /// The branch is looked up by its string code. ObterPorOid takes the numeric oid instead,
        /// so check which key the caller actually holds.
        /// </summary>
        Filial Obter(string codigoFilial);
        /// <summary>
        /// Obtem a filial da prioridade do usuario informado
        /// </summary>
        /// <param name="usuario">Usuario a ser pesquisado</param>
        /// <returns>Entidade da filial prioritária</returns>
        Filial ObterFilialPrioritariaUsuario(Usuario usuario);

        /// <summary>
        /// Metodo responsável por listar as filiais que o usuario tem permissão.
        /// </summary>
        /// <param name="filtrarEmpresa">Caso seja informado como true, deve trazer também as customizações da filial por empresa.</param>
        /// <returns>Listagem de filiais</returns>
        IList<Filial> ListarFiliaisAutorizadas(bool filtrarEmpresa = true, bool somenteFiliaisOrcamento = false);
        
        /// <summary>
        /// Obtém lista de filiais utilizados para ordem de compra
        /// </summary>
        /// <returns>Lista de entidades de Filial</returns>
        /// <param name="usuarioId">Id do usuario autenticado na tela de ordem de compra</param>
        IEnumerable<Filial> ObterFiliaisParaOrdemDeCompra(int usuarioId);

        /// <summary>
        /// Obtem uma filial pelo oid informado
        /// </summary>
        /// <param name="oidFilial">Oid da filial</param>
        /// <returns>Retorna a filial</returns>
        Filial ObterPorOid(int oidFilial);

        /// <summary>
        /// Verifica se o oid da filial informado existe
        /// </summary>
        /// <param name="oidFilial">oid da filial</param>
        /// <returns>True se existir, False se não existir</returns>
        bool VerificarOidFilialExiste(int oidFilial);        

        /// <summary>
        /// Metodo responsável por listar as todas filiais que existem, independente se usuario logado possui autorização
        /// </summary>
        /// <returns>Listagem de filiais</returns>
        IList<Filial> ListarTodasFiliais();
    }
}
