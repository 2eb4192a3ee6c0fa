/*
 * Serves security metadata over WCF: modules, their functionalities and the actions of a
 * functionality, converting entities to contracts through TransformList and Transform. Read
 * methods run in read-only ReadUncommitted transactions and usually return null rather than an
 * empty list when nothing is found. Per-user permissions are read by merging a functionality's
 * registered actions with the user's UsuarioFuncionalidadeAcao rows, and are written back through
 * the Funcionalidade entity loaded by Funcionalidade.Obter.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Seguranca;
using Spring.Transaction.Interceptor;
using System.Data;
using GalraRo.Seguranca.Contratos;
using GalraRo.Spring.Data;

namespace GalraRo.Seguranca.Servicos
{
    [System.ServiceModel.ServiceBehavior(AddressFilterMode = System.ServiceModel.AddressFilterMode.Any, InstanceContextMode = System.ServiceModel.InstanceContextMode.PerCall)]
    public class ModuloService : IModuloService
    {
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<ModuloBasicoContract> Listar()
        {
            var lstModulo = DomainBaseNoRules<Modulo, IModuloRepository>.Repository.Listar();

            // A null or empty repository result yields null, not an empty list, so callers must
            // test for null.
            var retorno = lstModulo is {Count: > 0} ? lstModulo.TransformList<ModuloBasicoContract>() : null;

            return retorno;
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<AcaoContract> ListarAcoesFuncionalidadeUsuario(int codigoUsuario, int codigoFuncionalidade)
        {
            var _funcionalidade = Funcionalidade.Obter(codigoFuncionalidade);
            // Registered actions become contracts only when AcoesCadastro has items; otherwise the
            // method ends up returning null.
            var _acoesFuncionalidade = _funcionalidade.AcoesCadastro != null && _funcionalidade.AcoesCadastro.Any() ? _funcionalidade.AcoesCadastro.TransformList<AcaoContract>() : null;
            var usuarioFuncionalidades = DomainBaseRepository<UsuarioFuncionalidadeAcao, IUsuarioFuncionalidadeAcaoRepository>.Repository.Listar(codigoUsuario);

            // If the user has no rows, or there are no actions, the actions keep whatever
            // Permitido the transformation gave them.
            if (usuarioFuncionalidades is { Count: > 0 } && _acoesFuncionalidade is { Count: > 0 })
                foreach (var acao in _acoesFuncionalidade)
                {
                    // Rows are matched on both functionality and action code, so rows for other
                    // functionalities are ignored; with actions 1 and 2 and a row only for action
                    // 1, action 2 gets Permitido null.
                    var afa = usuarioFuncionalidades.FirstOrDefault(a => a.Funcionalidade.Codigo == codigoFuncionalidade && a.Acao.Codigo == acao.Codigo);
                    acao.Permitido = afa?.Permitido;
                }

            return _acoesFuncionalidade;
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<AcaoContract> ListarAcoesPorFuncionalidade(int codigoFuncionalidade)
        {
            var funcionalidade = Funcionalidade.Obter(codigoFuncionalidade);
            // Reads Acoes, not AcoesCadastro as the user method does; the result is null when the
            // entity has no Acoes.
            var acoes = funcionalidade.Acoes?.TransformList<AcaoContract>();

            return acoes;
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<FuncionalidadeContract> ListarFuncionalidades(int codigoModulo)
        {
            var modulo = DomainBaseNoRules<Modulo, IModuloRepository>.Repository.Get(codigoModulo);
            var funcionalidades = modulo?.Funcionalidades;
            // Functionalities are sorted by Descricao before conversion; an unknown module code
            // gives null.
            var contrato = funcionalidades?.OrderBy(f => f.Descricao).TransformList<FuncionalidadeContract>();

            return contrato;
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public FuncionalidadeContract ObterFuncionalidade(int codigoFuncionalidade)
        {
            var funcionalidade = DomainBaseNoRules<Funcionalidade, IFuncionalidadeRepository>.Repository.Get(codigoFuncionalidade);
            var contrato = funcionalidade?.Transform<FuncionalidadeContract>();

            return contrato;
        }

        /// <summary>
        /// Not read-only, so the change made by AdicionarPermissaoAcoes on the loaded entity runs
        /// inside this writable transaction.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public void SalvarPermissoesAcoesFuncionalidade(int codigoUsuario, int codigoFuncionalidade, IList<AcaoContract> acoes)
        {
            var funcionalidade = Funcionalidade.Obter(codigoFuncionalidade);

            funcionalidade.AdicionarPermissaoAcoes(codigoUsuario, acoes);
        }
    }
}
