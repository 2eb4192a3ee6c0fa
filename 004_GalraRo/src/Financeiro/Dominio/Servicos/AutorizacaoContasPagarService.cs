/*
 * Exposes the accounts-payable authorization operations as a WCF service. Each method builds a
 * filter or reads parameters, then delegates to static repository or rules accessors reached
 * through the DomainBase and DomainBaseRepository generics. Query methods map entities to
 * contracts with Transform, while ValidarConfiguracao checks the logged-in user and the system
 * parameters that the authorization flow depends on. InserirAcompanhamento writes a follow-up and
 * then reuses ConsultarAcompanhamentoNota to return its first page. The class has no fields, and
 * the per-call instance mode means nothing survives between requests; shared state lives only in
 * the repositories and parameters.
 */
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Seguranca;
using GalraRo.Financeiro.Comum.Contratos.AutorizacaoContasPagar;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Dominio.Entidades;
using GalraRo.Financeiro.Dominio.Entidades.AutorizacaoContasPagar;
using GalraRo.Financeiro.Dominio.MotorRegras;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Financeiro.Servicos.Spec;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Seguranca;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Security;
using GalraRo.Spring.Data;
using Spring.Transaction;
using Spring.Transaction.Interceptor;

namespace GalraRo.Financeiro.Dominio.Servicos
{
	/// <summary>
	/// Serviço AutorizacaoContasPagarService
	/// </summary> 
	[ServiceBehavior(
		AddressFilterMode=AddressFilterMode.Any, 
		InstanceContextMode=InstanceContextMode.PerCall
	)]
	public class AutorizacaoContasPagarService : IAutorizacaoContasPagarService
	{
        #region methods
        /// <summary>
        /// Consultar as notas não autorizadas
        /// </summary>
        public PageMessage<AutorizacaoNotaDeCompraContract> ConsultarNotaNaoAutorizada(DateTime? dataInicial, DateTime? dataFinal, int codigoFornecedor, int oidFilial, int pagina, int tamanhoPagina)
        {
            // The page number and size pass through unchanged, and either due-date bound may be
            // null.
            var contract = new AutorizacaoNotaCompraFiltroContract
            {
                OidFornecedor = codigoFornecedor,
                OidFilial = oidFilial,
                VencimentoInicial = dataInicial,
                VencimentoFinal = dataFinal,
                NumeroPagina = pagina,
                TamanhoPagina = tamanhoPagina
            };

            var resultado = DomainBaseRepository<AutorizacaoNotaDeCompra, IAutorizacaoNotaDeCompraRepository>.Repository.ObterListaNotaCompraNaoAprovada(contract);
            // An empty page is never returned; callers get RegisterNotFoundException instead and
            // must treat it as "no pending notes".
            if (!resultado.HasEntities) throw new RegisterNotFoundException();

            return resultado;
        }

        /// <summary>
        /// Validar Configuração
        /// </summary>
        public void ValidarConfiguracao()
        {
            // The user id comes from the credential data under the key "OidUsuario", and the
            // per-user parameter lookups further down use this same id.
            var oidUser = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");
            if (oidUser <= 0 || oidUser == 7)
                throw new DomainLayerException("Não foi possível obter usuário logado.");

            // This constant is passed as-is to ValidarValorNumericoConfigurado, which is only
            // called when the cost-center parameter is "S".
            const int TPD_PARAMETRO_FUNCIONARIO_A_PAGAR_POR_CC = 37537;
            var funcionarioCC = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterFuncionarioAssociado(oidUser);
            if (funcionarioCC <= 7)
                throw new DomainLayerException("Não existe funcionário associado ao usuário.");

            if (!(Parametro.Obter<int>("PAPEL_NA_APROVACAO_DO_DOCUMENTO_DE_ORIGEM_A_PAGAR") > 7))
                throw new DomainLayerException("Parâmetro \"Papel na aprovação do Documento de Origem A Pagar\" não está configurado.");

            // The comparison is an exact, case-sensitive match on "S", so any other value,
            // including lowercase, skips the cost-center check.
            if (Parametro.Obter("EXIGIR_AUTORIZACAO_DE_PAGAMENTO_POR_CENTRO_DE_CUSTO") == "S")
            {
                if (!DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ValidarValorNumericoConfigurado(TPD_PARAMETRO_FUNCIONARIO_A_PAGAR_POR_CC, funcionarioCC))
                    throw new DomainLayerException("Funcionário associado ao usuário logado não está associado a nenhuma conta de plano gerencial através do dado adicional \"Funcionário Responsável para autorização do Contas a Pagar por Centro de Custo\"");
            }

            // Both values start at zero, and double.TryParse also leaves zero when the parameter
            // is missing or not numeric, so an unreadable maximum fails the check that follows.
            var valorMaximo = 0.0;
            var valorMinimo = 0.0;
            double.TryParse(
                DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametroIndividual("VALOR_MAXIMO_PERMITIDO_PARA_AUTORIZAR_CONTA_A_PAGAR", oidUser), out valorMaximo
            );
            double.TryParse(
                DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametroIndividual("VALOR_MINIMO_PERMITIDO_PARA_AUTORIZAR_CONTA_A_PAGAR", oidUser), out valorMinimo
            );

            if (valorMaximo <= 0)
                throw new DomainLayerException("Parâmetro \"Valor máximo permitido para autorizar e vistar conta a pagar\" não está configurado.");

            // A minimum of zero or less counts as unset. For example, a maximum of 5000 with a
            // minimum of 6000 throws, while a minimum of 0 passes.
            if (valorMinimo > 0 && valorMinimo > valorMaximo)
                throw new DomainLayerException("Parâmetro \"Valor mínimo permitido para autorizar e vistar conta a pagar\" não pode estar configurado com valor maior que o valor do parâmetro \"Valor máximo permitido para autorizar e vistar conta a pagar\".");

            // The checks run in a fixed order and the first failure throws, so the message reports
            // only the first missing piece of configuration.
            if (!DomainBaseRepository<AutorizacaoNotaDeCompra, IAutorizacaoNotaDeCompraRepository>.Repository.ValidarTabelaAlcada())
                throw new DomainLayerException("Alçada não está configurada.");

            const int TPD_PARAMETRO_NA_OBTENCAO_DE_CENTRO_DE_CUSTO = 37536;
            if (!DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.VerificarExisteTpoIntegracao(TPD_PARAMETRO_NA_OBTENCAO_DE_CENTRO_DE_CUSTO))
                throw new DomainLayerException("Não existe nenhum TpO com integração \"Exigir autorização de pagamento por Centro de Custos?\".");
        }

        /// <summary>
        /// Lista dos fornecedores da nota
        /// </summary>
        public PageMessage<FornecedorContract> ConsultarFornecedoresNota()
        {
            var fornecedores = DomainBaseRepository<AutorizacaoNotaDeCompra, IAutorizacaoNotaDeCompraRepository>.Repository.ObterListaFornecedoresNotaCompraNaoAprovada();
            // A null repository result yields null rather than an empty page.
            return fornecedores?.Transform<PageMessage<FornecedorContract>>();
        }

        public PageMessage<DuplicataContract> ConsultarDuplicataNota(int idNotaFiscal)
        {
            var listaDuplicatas = DomainBaseRepository<AutorizacaoNotaDeCompra, IAutorizacaoNotaDeCompraRepository>.Repository.ListarDuplicatas(idNotaFiscal);
            // This method has no null guard, unlike the neighbouring query methods.
            var duplicatas = listaDuplicatas.Transform<PageMessage<DuplicataContract>>();
            return duplicatas;
        }

        /// <summary>
        /// Visualizar Imagem da Nota
        /// </summary>
        public byte[] ConsultarImagemNota(int idNotaFiscal)
        {
            // The image bytes from the repository are returned exactly as received.
            return DomainBase<NotaFiscal, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>.Repository.ConsultarImagemNota(idNotaFiscal);
        }

        /// <summary>
        /// Consultar Acompanhamentos da nota fiscal
        /// </summary>
        public PageMessage<AcompanhamentoNotaContract> ConsultarAcompanhamentoNota(int idNotaFiscal, int pagina, int tamanhoPagina)
        {
            // The nota fiscal id is passed in OidItem, which tells the follow-up listing which
            // item to return.
            var contract = new PesquisarAcompanhamentoContract
            {
                OidItem = idNotaFiscal,
                NumeroPagina = pagina,
                TamanhoPagina = tamanhoPagina
            };

            var listaAcompanhamentos = DomainBaseRepository<Acompanhamento, IAcompanhamentoRepository>.Repository.Listar(contract);
            return listaAcompanhamentos?.Transform<PageMessage<AcompanhamentoNotaContract>>();
        }

        /// <summary>
        /// Consultar Lista de Notas para e-mail de alerta
        /// </summary>
        public PageMessage<NotaFiscalAlertaContract> ConsultarNotaEnvioAlerta()
        {
            var listaNotas = DomainBase<AcompanhamentoNota, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>.Repository.ConsultarNotaEnvioAlerta();
            return listaNotas?.Transform<PageMessage<NotaFiscalAlertaContract>>();
        }

        public ConfiguracaoEmailContract ConsultarConfiguracaoEmail()
        {
            var config = DomainBase<ConfiguracaoEmail, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>.Repository.ConsultarConfiguracaoEmail();
            return config?.Transform<ConfiguracaoEmailContract>();
        }

        /// <summary>
        /// Inserir Acompanhamento
        /// </summary>
        public PageMessage<AcompanhamentoNotaContract> InserirAcompanhamento(int idNotaFiscal, string observacao)
        {
            // Only null or empty text is rejected, so an observation made only of whitespace is
            // accepted.
            if (string.IsNullOrEmpty(observacao))
                throw new DomainLayerException("O campo \"Observação\" é obrigatório.");

            // The entry is always recorded with the e-mail alert follow-up type, whichever caller
            // reaches this method.
            DomainBaseRepository<Acompanhamento, IAcompanhamentoRepository>.Repository.Gravar(TipoAcompanhamento.ENVIADO_ALERTA_POR_EMAIL_PELA_FALTA_DE_AUTORIZACAO_CP, idNotaFiscal, observacao);

            // After recording, the first page of up to 10 follow-ups is reloaded so the caller
            // sees the new entry.
            return ConsultarAcompanhamentoNota(idNotaFiscal, 1, 10);
        }

        /// <summary>
        /// Inserir Acompanhamento
        /// </summary>
        public void InserirAcompanhamentoServico(int idNotaFiscal, string observacao)
        {
            // No validation is done here; all checks and the write are left to the rules object.
            DomainBase<AcompanhamentoNota, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>.Rules.InserirAcompanhamentoServico(idNotaFiscal, observacao);
        }

        /// <summary>
        /// Autorizar Pagamento da Duplicata
        /// </summary>
        public string AutorizarPagamentoDuplicata(int idNotaFiscal, int quantVistosNecessarios, int quantAprovacaoNecessarios)
        {
            // The boolean returned here decides only whether the extra "autorizada" line is added
            // to the message.
            var autorizada = DomainBaseRepository<AutorizacaoNotaDeCompra, IAutorizacaoNotaDeCompraRepository>.Repository.RegistarVistoAutorizacao(idNotaFiscal, quantVistosNecessarios, quantAprovacaoNecessarios);
            // The verb depends only on whether the role parameter equals this fixed code; the
            // message uses br tags, so it is meant to be shown as HTML.
            var papelAprovacao = Parametro.Obter<int>("PAPEL_NA_APROVACAO_DO_DOCUMENTO_DE_ORIGEM_A_PAGAR") == 38398 ? "vistada" : "aprovada";
            var mensagem = "Nota de Compra " + papelAprovacao + " com sucesso.";

            if (autorizada)
                mensagem += "<br><br>Nota de Compra foi autorizada!";

            return mensagem;
        }

        /// <summary>
        /// Enviar E-mail se regras estiverem configuradas
        /// </summary>
        [global::Spring.Transaction.Interceptor.TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        public void EnviarAlertaNotas()
        {
            // The Spring transaction attribute runs the whole alert send at ReadUncommitted
            // isolation, so rows written by other transactions that have not yet committed can be
            // read.
            DomainBase<NotaFiscalAlerta, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>.Rules.EnviarAlerta();
        }

        #endregion
	}
}
