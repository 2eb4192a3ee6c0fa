/*
 * Declares branch queries for budgets, not built on IRepositoryBase. It lists distribution centres
 * among given authorized branches, all branches or budget branches, and authorized branches by
 * user and company or by flags. It also fetches single branches, the user's priority branch, and
 * pickup or transfer branches.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Repositorios.Empresa
{
    [ObjectMap("FilialOrcamentoRepository")]
    public interface IFilialOrcamentoRepository
    {
        IList<FilialOrcamento> ListarCentrosDistribuicao(List<int> filiaisAutorizadas);
        IList<FilialOrcamento> ListarFiliais();
        /// <summary>
        /// filialPesquisa defaults to an empty string here and in the other methods that take it.
        /// </summary>
        IList<FilialOrcamento> ListarFiliaisOrcamento(string filialPesquisa = "");
        IList<FilialOrcamento> ListarFiliaisAutorizadas(int oidUsuario, int oidEmpresa);
        /// <summary>
        /// filtrarEmpresa defaults to true and somenteFiliaisOrcamento to false; this overload
        /// takes no user or company oids.
        /// </summary>
        IList<FilialOrcamento> ListarFiliaisAutorizadas(bool filtrarEmpresa = true, bool somenteFiliaisOrcamento = false, string filialPesquisa = "");
        /// <summary>
        /// ObterFilial accepts a nullable oid or a string code, and Obter also takes a string code.
        /// </summary>
        FilialOrcamento ObterFilial(int? oidFilial);
        FilialOrcamento ObterFilial(string codigoFilial);
        FilialOrcamento Obter(string codigoFilial);
        FilialOrcamento ObterFilialPrioritariaUsuario(GalraRo.Entidades.Seguranca.Usuario usuario);
        /// <summary>
        /// codigoFilialIgnorar and filialPesquisa both default to empty strings.
        /// </summary>
        IList<FilialOrcamento> ListarFiliaisRetiradaTransferencia(string codigoFilialOrcamento, string codigoFilialIgnorar = "", string filialPesquisa = "");
    }
}
