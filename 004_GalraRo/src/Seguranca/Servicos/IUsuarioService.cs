/*
 * Declares the WCF contract for users. It covers authentication by password or token, logoff,
 * application session tokens, permission checks, user and group listings, user editing, and
 * per-user grid and menu preferences. Every operation declares GenericFaultException as its fault.
 * Some operations take a token string, several of them together with the caller's ip, while others
 * are keyed by an integer user or session code. The contract adds no session mode and no call
 * order, so pairing steps such as authenticating before validating a token is left to callers.
 */
using GalraRo.Core;
using GalraRo.Core.Security;
using GalraRo.Core.Security.Credentials;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Seguranca.Contratos;
using System.Collections.Generic;
using System.ServiceModel;
using GalraRo.Domain.Orcamento.Contracts.Usuario;

namespace GalraRo.Seguranca.Servicos
{
    [ServiceContract]
    [ObjectMap("UsuarioService")]
    public interface IUsuarioService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GridContract AtualizarGridUsuario(int codigoUsuario, string modulo, string nomeGrid, IList<ColunaGridContract> colunas);

        /// <summary>
        /// The default idSessaoRemota = 0 applies only to direct C# callers of the interface.
        /// Optional values are not carried into WCF metadata, so generated clients must send every
        /// parameter.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        UserCredential Autenticar(string usuario, string senha, string estacao, string ip, int idSessaoRemota = 0);

        /// <summary>
        /// This variant takes an AutenticarContract and the caller's ip and returns a
        /// TokenUsuarioContract, where Autenticar returns a UserCredential.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        TokenUsuarioContract AutenticarGerarToken(AutenticarContract autenticar, string ip);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void FazerLogoffUsuario(UserCredential credential);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<UsuarioContract> Listar(string nome, int pagina, int tamanhoPagina);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<UsuarioContract> ListarGruposPrincipais();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<UsuarioContract> ListarGruposUsuario(int codigoUsuario);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        List<PermissaoContract> ListarPermissoes(string modulo, int codigoUsuario);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        UsuarioAutenticadoContract Obter();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        UsuarioEdicaoContract ObterEdicao(int codigoUsuario);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GridContract ObterGridUsuario(int codigoUsuario, string modulo, string nomeGrid);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        UsuarioContract ObterUsuarioPorToken(string token);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ObterSessaoAplicativoPorToken(string token);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        UsuarioEdicaoContract Salvar(UsuarioEdicaoContract usuarioContract);

        /// <summary>
        /// The nullable bool lets the reply carry null as well as true and false. The
        /// validarAncestral default of true, like the other defaults here, holds only for direct C#
        /// callers.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool? UsuarioPermitidoFuncionalidadeAcao(int codigoUsuario, string siglaFuncionalidade, string siglaAcao, bool validarAncestral = true);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ValidarSenhaUsuario(string login, string senha);

        /// <summary>
        /// ValidarToken and ValidarTokenIntegracao have identical signatures and both return a
        /// UserCredential. WCF tells them apart only by operation name, so renaming either breaks
        /// existing clients.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        UserCredential ValidarToken(string token, string ip);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        UserCredential ValidarTokenIntegracao(string token, string ip);

        /// <summary>
        /// VendedorAuthorizeAttribute is a plain bool parameter despite its name. Its default of
        /// true and acao's default of null apply only to direct C# callers.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool Permitido(int codigoUsuario, string siglaFuncionalidade, string acao = null, bool VendedorAuthorizeAttribute = true);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ValidarSessaoAplicativoAtiva(string token);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ValidarSessaoAplicativo(string token);

        /// <summary>
        /// RenovarSessaoAplicativo and ExpirarSessaoAplicativo take an integer session code, while
        /// ValidarSessaoAplicativo, ValidarSessaoAplicativoAtiva and RemoverSessaoAplicativo take
        /// the token string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool RenovarSessaoAplicativo(int SessaoAplicativo);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ExcluirSessaoAplicativoAtivasExpiradas();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool RemoverSessaoAplicativo(string token);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void BarraLateralFixada(int codigoUsuario, bool fixada);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void DefinirCoresGrid(int codigoUsuario, string corFundo, string corTexto);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void MenuTotalFixado(int codigoUsuario, bool fixado);

        /// <summary>
        /// TamanhoFonteGrid takes a numeric grid id, while ObterTamanhoFonteGrid looks up the size
        /// by grid name and module. The size travels as a byte, so it is limited to 0 through 255.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void TamanhoFonteGrid(int oidUsuario, byte tamanho, int idGrid);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        byte ObterTamanhoFonteGrid(int oidUsuario, string nomeGrid, string modulo);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void MenuInicialFavorito(int codigoUsuario, string menu);

        /// <summary>
        /// Returns nothing, unlike ExcluirSessaoAplicativoAtivasExpiradas, which reports its
        /// outcome as a bool.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void ExcluirSessaoAplicativoRestAtivasExpiradas();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DadosFilialUsuarioContract ObterDadosFilialPorTokenUsuario(string token);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void ExpirarSessaoAplicativo(int sessaoAplicativo);
    }
}
