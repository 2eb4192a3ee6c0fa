/*
 * Exposes salesperson operations over WCF: password change, authentication and several lookups.
 * The lookups call the Vendedor entity's static Repository and convert the entities to
 * VendedorContract with TransformList, returning null whenever the repository returns null. Obter
 * is the exception: it passes the repository's list through unchanged. Only the password change
 * and the two name searches carry transaction attributes, and only the searches are marked
 * read-only.
 */
using GalraRo.Core;
using GalraRo.Core.Logging;
using GalraRo.Core.Security.Credentials;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Spring.Data;
using GalraRo.Vendedor.Contratos;
using GalraRo.Regras.Vendedor;
using GalraRo.Entidades.Vendedor;
using System.Collections.Generic;
using Spring.Transaction.Interceptor;
using System.Data;
using GalraRo.Vendedor.Servicos;

namespace GalraRo.Vendedor.Servicos
{
    [System.ServiceModel.ServiceBehavior(AddressFilterMode = System.ServiceModel.AddressFilterMode.Any, InstanceContextMode = System.ServiceModel.InstanceContextMode.PerCall)]
    public class VendedorService : IVendedorService
    {
        #region Public Methods

        [Transaction(IsolationLevel.ReadUncommitted)]
        public void AlterarSenha(string senhaAtual, string novaSenha)
        {
            // The salesperson is found from the current password alone, then the new password is
            // applied to that entity inside the transaction.
            var vendedor = GalraRo.Entidades.Vendedor.Vendedor.ObterPorSenha(senhaAtual);
            vendedor.AlterarSenha(novaSenha);
        }

        public VendedorContract Autenticar(VendedorContract vendedor, UserCredential usuarioLogado)
        {
            // Authentication goes through the entity's Rules with the submitted contract and the
            // logged-in credential. VerificarValidadeSenha then runs on the result before any
            // contract is built, so anything it throws means no data is returned.
            var v = Entidades.Vendedor.Vendedor.Rules.Autenticar(vendedor, usuarioLogado); // autentica
            v.VerificarValidadeSenha();

            // The contract is filled field by field rather than through Transform. Filial and
            // OidFilial fall back to null and 0 when the entity has no Filial.
            return new VendedorContract
            {
                Codigo = v.Codigo,
                CodigoPessoa = v.CodigoPessoa,
                CodigoFilial = v.CodigoFilial,
                Filial = v.Filial?.Nome,
                OidFilial = v.Filial?.Oid ?? 0,
                Nome = v.Nome,
                SenhaVendedor = v.SenhaVendedor,
                UltimoPedido = v.UltimoPedido,
                FilialUltimoPedido = v.FilialUltimoPedido,
                GerenciaOutrosVendedores = v.GerenciaOutrosVendedores,
                OidUsuarioAssociado = v.OidUsuarioAssociado,
                PossuiPermissaoFuncionalidade = v.PossuiPermissaoFuncionalidade,
            };
        }

        /// <summary>
        /// Defaults are no filial, relaciona null and trazerInativo false. The repository's result
        /// is already of contract type, so no transformation happens here.
        /// </summary>
        public IList<VendedorContract> Obter(string codigoFilial = null,
                                             bool? relaciona = null,
                                             bool? trazerInativo = false)
        {
            var v = Entidades.Vendedor.Vendedor.Repository.Obter(codigoFilial, relaciona, trazerInativo);

            return v;
        }

        public IList<VendedorContract> ListarPorFilial(string codigoFilial)
        {
            var vendedores = Entidades.Vendedor.Vendedor.Repository.ListarPorFilial(codigoFilial);
            var contratos = vendedores?.TransformList<VendedorContract>();

            return contratos;
        }

        public System.Collections.Generic.IList<VendedorContract> ListarSubordinadosVendedor(string codigoVendedor)
        {
            // A fresh logger and stopwatch time each call. A is logged right after start, B after
            // the repository query and C after conversion, each passing the elapsed milliseconds
            // to GetHumanReadableTime._. The gap between A and B therefore covers the query, and
            // the gap between B and C covers the conversion.
            var logger = new LogMU("VendedorService");
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            logger.Debug("A: " + GetHumanReadableTime._(sw.ElapsedMilliseconds));

            var vendedores = Entidades.Vendedor.Vendedor.Repository.ListarSubordinadosVendedor(codigoVendedor);
            logger.Debug("B: " + GetHumanReadableTime._(sw.ElapsedMilliseconds));

            var contratos = vendedores?.TransformList<VendedorContract>();
            logger.Debug("C: " + GetHumanReadableTime._(sw.ElapsedMilliseconds));

            return contratos;
        }

        public IList<VendedorContract> ListarSubordinadosVendedorPorFilial(string codigoVendedor, string codigoFilial)
        {
            // Both the salesperson code and the filial code go straight to the repository; no
            // filtering is done in this method.
            var vendedores = Entidades.Vendedor.Vendedor.Repository.ListarSubordinadosVendedorPorFilial(codigoVendedor, codigoFilial);
            var contratos = vendedores?.TransformList<VendedorContract>();

            return contratos;
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<VendedorContract> ListarPorNome(string nome)
        {
            var vendedores = Entidades.Vendedor.Vendedor.Repository.ListarPorNome(nome);
            var contratos = vendedores?.TransformList<VendedorContract>();

            return contratos;
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<VendedorContract> ListarPorNomePessoa(string nome)
        {
            var vendedores = Entidades.Vendedor.Vendedor.Repository.ListarPorNomePessoa(nome);
            var contratos = vendedores?.TransformList<VendedorContract>();

            return contratos;
        }

        public IList<VendedorContract> ListarVendedoresRelacionados()
        {
            // Takes no filter, so which salespeople are returned is settled entirely by the
            // repository query.
            var vendedores = Entidades.Vendedor.Vendedor.Repository.ListarVendedoresRelacionados();
            var contratos = vendedores?.TransformList<VendedorContract>();

            return contratos;
        }

        #endregion Public Methods
    }
}
